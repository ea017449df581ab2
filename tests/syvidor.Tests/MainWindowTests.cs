/*
 * Drives the main window against the shared timer, calling followRun by hand after each timer
 * action. The tests check how a live run enters the results list, grows with its splits and
 * finishes, with its automatic copy to the clipboard. The last test fills the list by hand and
 * checks the copy button and the format and auto copy menus. These also change the saved settings
 * in Settings.Default.
 */
using R3;
using syvidor.Properties;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace syvidor.Tests
{
    [Collection("timer")]
    public class MainWindowTests
    {
        private readonly R3ProtocolWrapper timer = R3Intf.Instance.ProtocolWrapper;

        [Fact]
        public void LiveRunJoinsTheListFollowsSplitsAndFinishesWithTheWatchedRaceID()
        {
            // WatchRID and AutoCopy are turned on, so the finished run takes the race id the timer
            // holds at the end and is copied at once.
            Settings.Default.WatchRID = true;
            Settings.Default.AutoCopy = true;
            Settings.Default.CopyResultFormat = (int)R3Result.R3ResultClipboardFormat.TimeAndCountersAndSplits;
            timer.Act(new R3PReset(0));
            timer.RaceID = 5;
            using (var form = new frmMain())
            {
                form.followRun();
                // Nothing runs after the reset, so no result is added.
                Assert.Empty(form.lbResults.Items);

                timer.Act(new R3PStart(0));
                form.followRun();
                var live = Assert.IsType<R3Result>(Assert.Single(form.lbResults.Items));
                Assert.Equal(R3ResultState.Running, live.state);
                Assert.Equal(5, live.id);

                timer.Act(new R3PSplit(0) { SplitID = 3 });
                form.followRun();
                Assert.Equal(3, Assert.Single(live.Splits).GateID);

                // Counter index 0 goes to 1 and is recorded at gate 6, so the splits become 3 and
                // 6.
                timer.Act(new R3PAddCounter(0));
                // With WatchRID the result takes the id the timer holds at the finish, 6, not the
                // 5 it started with.
                timer.RaceID = 6;
                timer.Act(new R3PStop(0));
                form.followRun();
                Assert.Equal(R3ResultState.Finished, live.state);
                Assert.Equal(6, live.id);
                Assert.Equal(new[] { 3, 6 }, live.Splits.Select(s => s.GateID));
                Assert.Equal(new[] { 1, 0 }, live.Counters);
                Assert.Equal(timer.TickStop - timer.TickStart, live.totalTime);
                // AutoCopy has already put the finished result on the clipboard in the chosen
                // format.
                Assert.Equal(live.ToClipboardString(R3Result.R3ResultClipboardFormat.TimeAndCountersAndSplits), Clipboard.GetText());

                // A further poll with no new run must not add the finished run a second time.
                form.followRun();
                Assert.Single(form.lbResults.Items);
            }
        }

        [Fact]
        public void ResultsListShowsALiveRunWithEachSplitOnALineUnderIt()
        {
            timer.Act(new R3PReset(0));
            using (var form = new frmMain())
            {
                // Under Mono the list measures its items only once it has a handle.
                var handle = form.lbResults.Handle;
                timer.Act(new R3PStart(0));
                form.followRun();
                // The height of one line, taken from the live run while it has no splits.
                int line = form.lbResults.GetItemHeight(0);

                timer.Act(new R3PSplit(0) { SplitID = 3 });
                form.followRun();
                timer.Act(new R3PSplit(0) { SplitID = 5 });
                form.followRun();
                // The run's own line plus one per split gives 3 lines.
                Assert.Equal(3 * line, form.lbResults.GetItemHeight(0));

                form.lbResults.SelectedIndex = 0;
                timer.Act(new R3PStop(0));
                form.followRun();
                Assert.Equal(R3ResultState.Finished, ((R3Result)form.lbResults.Items[0]).state);
                Assert.Equal(3 * line, form.lbResults.GetItemHeight(0));
                // Finishing the run keeps its height and does not drop the selection.
                Assert.True(form.lbResults.GetSelected(0));
            }
        }

        [Fact]
        public void CopyPutsTheSelectedOrAllResultsInTheChosenFormatOnTheClipboard()
        {
            // dispdec 1 gives one decimal, so the 12345 ms below prints as 12.3.
            var profile = new r3Profile { display = 0, dispdec = 1 };
            var first = new R3Result(1, profile, R3ResultState.Running, System.TimeSpan.Zero, new[] { 2, 3 });
            first.FinishMeasurement(System.TimeSpan.FromMilliseconds(12345), 1);
            var second = new R3Result(2, profile, R3ResultState.Running, System.TimeSpan.Zero, new[] { 4, 5 });
            using (var form = new frmMain())
            {
                form.lbResults.Items.AddRange(new object[] { first, second });
                form.mnuFormat1.PerformClick();
                Assert.Equal(1, Settings.Default.CopyResultFormat);
                Assert.True(form.mnuFormat1.Checked);
                Assert.False(form.mnuFormat0.Checked);

                form.btnCopy.PerformClick();
                // Format 1 gives the time and the counters separated by tabs; an unfinished run
                // prints Running in place of a time. With nothing selected, every result is
                // copied, one per line.
                Assert.Equal("12.3\t2\t3" + System.Environment.NewLine + "Running\t4\t5", Clipboard.GetText());

                form.lbResults.SelectedIndex = 1;
                form.btnCopy.PerformClick();
                // With a selection, only the selected result is copied.
                Assert.Equal("Running\t4\t5", Clipboard.GetText());

                bool autoCopy = Settings.Default.AutoCopy;
                // The menu toggles the setting and its check mark together.
                form.mnuAutoCopy.PerformClick();
                Assert.Equal(!autoCopy, Settings.Default.AutoCopy);
                Assert.Equal(!autoCopy, form.mnuAutoCopy.Checked);
            }
        }
    }
}
