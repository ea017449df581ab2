/*
 * Holds a racer's numeric ID and name, with DisplayName labels for property grids.
 */
namespace syvidor
{
    using System.ComponentModel;


    public class R3Racer
    {
        [DisplayName("Racer ID")]
        public int id { get; set; }
        [DisplayName("Racer Name")]
        public string name { get; set; }

        public override string ToString()
        {
            // Formats the racer as the ID with the name in parentheses, such as "0 (Unknown)" for
            // a default racer.
            return id.ToString() + " (" + name + ")";
        }

        public R3Racer()
        {
            id = 0;
            name = "Unknown";
        }

        public R3Racer(int id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }
}
