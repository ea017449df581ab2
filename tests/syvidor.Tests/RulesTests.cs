/*
 * Checks two things with xUnit facts: how R3Intf.tsToString renders one TimeSpan under each
 * r3Profile display mode and decimal count, and how R3Result's clipboard formats nest, each richer
 * format adding tab-separated fields to the one before.
 */
using R3;
using System;
using Xunit;

namespace syvidor.Tests
{
    public class RulesTests
    {
        [Fact]
        public void TimesShowInTheProfilesDisplayModeAndDecimals()
        {
            // 75250 ms is 75.25 s, so each mode below shows the same time, with the fraction given
            // to dispdec places.
            var time = TimeSpan.FromMilliseconds(75250);
            Assert.Equal("75", R3Intf.tsToString(time, new r3Profile { display = 0 }));
            Assert.Equal("1:15.2", R3Intf.tsToString(time, new r3Profile { display = 1, dispdec = 1 }));
            Assert.Equal("1:15.25", R3Intf.tsToString(time, new r3Profile { display = 3, dispdec = 2 }));
            Assert.Equal("0:01:15.250", R3Intf.tsToString(time, new r3Profile { display = 2, dispdec = 3 }));
            // 3725 s is over an hour, so mode 3 adds an hour field and countdown adds the CD
            // prefix; dispdec is left unset and no fraction appears.
            Assert.Equal("CD 1:02:05", R3Intf.tsToString(TimeSpan.FromSeconds(3725), new r3Profile { display = 3, countdown = true }));
        }

        [Fact]
        public void ClipboardFormatsBuildOnEachOther()
        {
            var result = new R3Result(4, new r3Profile { display = 0, dispdec = 1 }, R3ResultState.Running, TimeSpan.Zero, new[] { 1, 2 });
            result.Splits = new[] { new R3PGate("1500,2,0"), new R3PGate("2500,6,0") };
            // Finishing at 3000 ms gives the 3.0 total, with one decimal from dispdec 1.
            result.FinishMeasurement(TimeSpan.FromMilliseconds(3000), 4);

            Assert.Equal("3.0", result.ToClipboardString(R3Result.R3ResultClipboardFormat.OnlyTime));
            Assert.Equal("3.0\t1\t2\t[1.5] Gate C Lane 0", result.ToClipboardString(R3Result.R3ResultClipboardFormat.TimeAndCountersAndSplits));
            // Only this format keeps the second split, so the two formats above leave it out.
            Assert.Equal("3.0\t1\t2\t[1.5] Gate C Lane 0\t[2.5] Inc Counter 1", result.ToClipboardString(R3Result.R3ResultClipboardFormat.TimeAndCountersAndSplitsInclCounterSplits));
            // Native is the result's own ToString followed by a line break.
            Assert.Equal(result.ToString() + Environment.NewLine, result.ToClipboardString(R3Result.R3ResultClipboardFormat.Native));
        }
    }
}
