/*
 * Lists the device's run states and a result's lifecycle states; Saved marks results read back
 * from memory.
 */
namespace syvidor
{
    public enum R3PState
    {
        Ready = 0,
        Running = 1,
        Stopped = 2,
        Blocked = 3
    }
    public enum R3ResultState
    {
        Ready = 0,
        Running = 1,
        Finished = 2,
        Saved = 3
    }


}
