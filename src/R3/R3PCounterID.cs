/*
 * Gives the two counters, CounterG and CounterH, the numeric values 0 and 1.
 */
namespace R3 {
    public enum R3PCounterID {
        
        CounterG = 0,
        
        CounterH = 1,
    }
}
