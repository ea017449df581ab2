/*
 * Parses the unit's text readouts into typed objects. Each readout is split on commas and
 * semicolons and read by field position. Times arrive in milliseconds and become TimeSpans by
 * multiplying by 10000 ticks. Bit flags in numbers or letters become boolean properties, and
 * expandable converters let a property grid open the nested objects.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web;

namespace syvidor
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class R3PCellsState
    {
        public bool sensorActive { get; set; }
        public bool batteryLow { get; set; }
        public bool noSignal { get; set; }
        public bool atLeastOneOK { get; set; }

        public R3PCellsState(char c)
        {
            // A letter offset from 'A' is a 4-bit mask. For example, 'F' is 5, which sets
            // sensorActive and noSignal.
            int cell = c - 'A';
            this.sensorActive = (cell & 1) > 0;
            this.batteryLow = (cell & 2) > 0;
            this.noSignal = (cell & 4) > 0;
            this.atLeastOneOK = (cell & 8) > 0;
        }

    }

    public class R3PStatus
    {

        public R3PState State { get; }
        public TimeSpan Tick { get; }
        public int Profile { get; }
        public int RaceID { get; }
        public int SplitsChangeEvidence { get; }
        public int ExtDisp { get; }
        public int[] Counters { get;}

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public R3PCellsState[] CellsState { get; set; }

        public R3PStatus(String readout)
        {
            // Field order is tick, state, profile, race ID, splits change evidence, external
            // display, any number of counters, and last a text of at least four cell-state
            // letters.
            var s = readout.Split(new char[] { ',', ';' });
            this.Tick = new TimeSpan((long)UInt64.Parse(s[0]) * 10000);
            this.State = (R3PState)Int32.Parse(s[1]);
            this.Profile = Int32.Parse(s[2]);
            this.RaceID = Int32.Parse(s[3]);
            this.SplitsChangeEvidence = Int32.Parse(s[4]);
            this.ExtDisp = Int32.Parse(s[5]);
            var c = s[s.Length - 1];
            this.CellsState = new R3PCellsState[4];

            for (int i = 0; i < 4; i++)
                this.CellsState[i] = new  R3PCellsState(c[i]);

            // Counters are the fields between index 6 and the last field. For
            // "1500,2,0,7,3,0,4,1;AAAB", the nine fields give counters [4, 1] and a tick of 1.5
            // seconds.
            this.Counters = s.Skip(6).Take(s.Length - 7).Select(x=>Convert.ToInt32(x)).ToArray();
        }
    }

    public class R3PProfileInfo {
        public int ProfileID { get; }
        public TimeSpan TimeLimit { get; }
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public R3PProfileFlags Flags { get; }
        /// <summary>
        /// Fields are profile ID, time limit in milliseconds, and flag bits.
        /// </summary>
        public R3PProfileInfo(String readout)
        {
            var s = readout.Split(new char[] { ',', ';' });
            this.ProfileID =  Int32.Parse(s[0]);
            this.TimeLimit = new TimeSpan((long)UInt64.Parse(s[1]) * 10000);
            this.Flags = new R3PProfileFlags(Int32.Parse(s[2]));
        }
    }

    public class R3PProfileFlags {
        public bool isCountDown { get; set; }
        public bool isCopyOfOriginal { get; set; }
        public bool isFactoryProfile { get; set; }

        /// <summary>
        /// Inverse of the constructor: a count-down factory profile gives 1 + 128 = 129. Bits other
        /// than 1, 64 and 128 are not kept.
        /// </summary>
        public int toInt() {

            return (isCountDown ? 1 : 0) + (isCopyOfOriginal ? 64 : 0) + (isFactoryProfile ? 128 : 0);
        }
        public R3PProfileFlags(int value) {

            this.isCountDown = (value & 1) > 0;
            this.isCopyOfOriginal = (value & 64) > 0;
            this.isFactoryProfile = (value & 128) > 0;
        }
    }
    public class R3PMainUnitPowerStatus
    {
        public bool isCharging { get; }
        public int batPercent { get; }

        /// <summary>
        /// The first field is nonzero while charging; the second field is the battery percentage.
        /// </summary>
        public R3PMainUnitPowerStatus(String readout)
        {
            var s = readout.Split(new char[] { ',', ';' });
            this.isCharging = Int32.Parse(s[0]) > 0;
            this.batPercent = Int32.Parse(s[1]);
        }
    }
    public class R3PGate
    {
        public TimeSpan ResultTime { get; set; }
        public int GateID { get; set; }
        public int LaneID { get; set; }
        public int InputID { get; set; }

        public override String ToString()
        {
            return "[" + ResultTime.ToString() + "] " + getGateDescription();
        }

        public String getGateDescription()
        {
           
            // Only GateID 6 and 7 are increments, and 38 and 39 are decrements.
            if (GateID == 6)
                return "Inc Counter 1";
            if (GateID == 7)
                return "Inc Counter 2";
            if (GateID == 38)
                return "Dec Counter 1";
            if (GateID == 39)
                return "Dec Counter 2";
            // Other IDs become a letter counted from 'A', so GateID 2 gives "Gate C".
            return "Gate " + (char)(65 + GateID) + " Lane " + LaneID;
        }
        internal String ToString(r3Profile usedProfile)
        {
            // Time formatting is left to R3Intf.tsToString with the racer's profile.
            return "[" + R3.R3Intf.tsToString(ResultTime, usedProfile) + "] " + getGateDescription();
        }

        internal string InputIDToString()
        {
            // 192 and 193 are checked first. IDs below 128 are wireless inputs numbered from 1.
            // IDs 128 to 191 are wired inputs numbered from 1, so 130 gives "Wired Input No. 3".
            // 255 is PC or automatic, and any other ID is internal.
            if (this.InputID == 192)
                return "START button";
            if (this.InputID == 193)
                return "STOP button";
            if(this.InputID < 128)
                return "Wireless Photocell / Judge Control Input No. " + (this.InputID + 1);
            if (this.InputID < 192)
                return "Wired Input No. " + (this.InputID + 1 - 128);
            if (this.InputID == 255)
            {
                return "PC control or automated";
            }
            return "Internal input "+this.InputID.ToString();
        }

        /// <summary>
        /// Only time, gate and lane are parsed; InputID keeps its default of 0.
        /// </summary>
        public R3PGate(String readout)
        {
            var s = readout.Split(new char[] { ',', ';' });
            this.ResultTime= new TimeSpan((long)UInt64.Parse(s[0]) * 10000);
            GateID = Int32.Parse(s[1]);
            LaneID = Int32.Parse(s[2]);
        }

        public R3PGate()
        {
        }
    }
    public class R3PInputStatus
    {
        public R3PInputKind inputKind { get; set; }
        public bool isCharging { get; }
        public bool noSignal { get; }
        public bool sensorActive { get; }
        public String batPercent { get; }

        public int actionId { get; }
        public uint actionParametersBlob { get; }

        public int inputId { get;  }
        public override string ToString()
        {
            return "Input " + this.inputId + " - " + this.inputKind;
           
        }
        /// <summary>
        /// The low nibble of p1 is the battery level in tens of percent, so 7 gives "70". Values
        /// above 10, or any wired input, show "---". Bits 0x10, 0x40 and 0x80 are charging, no
        /// signal and sensor active.
        /// </summary>
        public R3PInputStatus(R3PInputKind ik, int p1, int p2, uint p3, int id)
        {
            this.inputKind = ik;
            this.inputId = id;
            if ((p1 & 0x0F) > 10 || ik == R3PInputKind.Wired)
                this.batPercent = "---";
            else
                this.batPercent = ((p1 & 0x0F) * 10).ToString();
            
            this.isCharging = (p1 & 0x10) > 0;
            this.noSignal = (p1 & 0x40) > 0;
            this.sensorActive = (p1 & 0x80) > 0;
            this.actionId = p2;
            this.actionParametersBlob = p3;

        }
    }
}
