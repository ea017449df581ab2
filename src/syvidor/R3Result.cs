/*
 * Holds one timed run: its profile, state, counters and split gates. It also renders the run as a
 * readable text block or as a tab-separated line for the clipboard.
 */
namespace syvidor
{
    using System;
    using System.Linq;

    public class R3Result
    {
        /// <summary>
        /// Order matters: ToClipboardString uses &gt;= TimeAndCounters, so every format from 1 to 3
        /// includes counters.
        /// </summary>
        public enum R3ResultClipboardFormat
        {
            OnlyTime = 0,
            TimeAndCounters = 1,
            TimeAndCountersAndSplits = 2,
            TimeAndCountersAndSplitsInclCounterSplits = 3,
            Native = 4
        }




        public r3Profile usedProfile;
        public R3ResultState state;
        public int id;

        public TimeSpan startTime;

        public TimeSpan totalTime;

        public int[] Counters;

        public R3PGate[] Splits;

        public override string ToString()
        {
            // Time is omitted while Running; after it come the counters joined by "/", then each
            // split on its own indented line.
            return "[" + id.ToString() + "] " + state.ToString() + " " + (state != R3ResultState.Running ? R3.R3Intf.tsToString(totalTime, usedProfile) : "") + " " + string.Join("/", Counters.Select(x=>x.ToString())) + Environment.NewLine + string.Join(Environment.NewLine, Splits.Select(x=>"   "+ x.ToString(usedProfile)));
        }

        public void FinishMeasurement(TimeSpan _totalTime, int updatedRaceId)
        {
            totalTime = _totalTime;
            id = updatedRaceId;
            state = R3ResultState.Finished;
        }

        public R3Result(int _id, r3Profile _usedProfile, R3ResultState newState, TimeSpan _startTime, int[] _Counters)
        {
            Counters = _Counters;
            usedProfile = _usedProfile;
            id = _id;
            state = newState;
            startTime = _startTime;
            Splits = new R3PGate[0];
        }

        /// <summary>
        /// Counters is left null here until the caller fills it, as the saved-results readout does.
        /// </summary>
        public R3Result()
        {
            Splits = new R3PGate[0];
            startTime = new TimeSpan();
            totalTime = new TimeSpan();
            usedProfile = new r3Profile();
        }

        internal string ToClipboardString(R3ResultClipboardFormat formatIndex)
        {
            // Native returns the multi-line ToString text; every other format builds one
            // tab-separated line.
            if (formatIndex == R3ResultClipboardFormat.Native)
                return ToString() + Environment.NewLine;


            var retString = state != R3ResultState.Running ? R3.R3Intf.tsToString(totalTime, usedProfile) : "Running";

            if (formatIndex >= R3ResultClipboardFormat.TimeAndCounters)
            {
                retString += "\t" + Counters[0].ToString();
                retString += "\t" + Counters[1].ToString();
            }


            // Splits whose gate description contains "Counter" are left out here but kept in
            // format 3.
            if (formatIndex == R3ResultClipboardFormat.TimeAndCountersAndSplits)
                retString += "\t" + string.Join("\t", Splits.Where(x => !x.getGateDescription().Contains("Counter")).Select(x => x.ToString(usedProfile)));

            if (formatIndex == R3ResultClipboardFormat.TimeAndCountersAndSplitsInclCounterSplits)
                retString += "\t" + string.Join("\t", Splits.Select(x => x.ToString(usedProfile)));

            // Trim removes the trailing tab left when no splits were joined, for example
            // "12.34\t5\t0\t" becomes "12.34\t5\t0".
            return retString.Trim();
        }
    }


}
