/*
 * Reads saved runs back from the timer and exports results to Excel. The run helper records one
 * run with a race id, a split and a counter step. The download helper starts the readout one or
 * more times and waits on a countdown until every start has raised either its ready event or its
 * error event. The export tests open the written workbook with ClosedXML and check the race id,
 * the times and the split columns; each lane gets columns of its own.
 */
using ClosedXML.Excel;
using R3;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace syvidor.Tests
{
    [Collection("timer")]
    public class ResultsTests
    {
        private readonly R3ProtocolWrapper timer = R3Intf.Instance.ProtocolWrapper;

        // Runs the readout as the Download button does, started the given number of times, and waits
        // for the event of each start: each start but the last cancels the one before.
        private List<R3Result> download(int starts = 1)
        {
            List<R3Result> results = null;
            var errors = new List<string>();
            // One signal per start: either the results of the last start, or a Cancelled error for
            // each start it replaced.
            var done = new CountdownEvent(starts);
            R3ProtocolWrapper.SavedTSReady ready = r => { results = r; done.Signal(); };
            R3ProtocolWrapper.SavedTSDownloadError failed = m => { lock (errors) errors.Add(m); done.Signal(); };
            timer.SavedTimestampsReady += ready;
            timer.SavedTimestampsDownloadError += failed;
            var context = SynchronizationContext.Current;
            // The test thread blocks in Wait while the events arrive. So the readout is started
            // with no synchronization context, and the old context is restored in finally.
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                for (int i = 0; i < starts; i++)
                    timer.startReadoutSavedTimestamps();
                // The wait is bounded, so a readout that never reports fails the test instead of
                // hanging it.
                Assert.True(done.Wait(30000));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                // The handlers are removed so that a later download does not signal this
                // countdown.
                timer.SavedTimestampsReady -= ready;
                timer.SavedTimestampsDownloadError -= failed;
            }
            // Each start but the last ends in exactly one Cancelled error.
            Assert.Equal(Enumerable.Repeat("Cancelled", starts - 1), errors);
            return results;
        }

        private void run(int raceId, int gate)
        {
            timer.Act(new R3PReset(0));
            timer.RaceID = raceId;
            timer.Act(new R3PStart(0));
            timer.Act(new R3PSplit(0) { SplitID = gate });
            // Steps counter index 1, which is recorded at gate 7.
            timer.Act(new R3PAddCounter(1));
            // A short pause keeps the stop tick after the start tick.
            Thread.Sleep(20);
            timer.Act(new R3PStop(0));
        }

        [Fact]
        public void DownloadReadsEverySavedRunAndClearEmptiesTheMemory()
        {
            timer.clearResultsMemory();
            // After clearing, the readout gives an empty list.
            Assert.Empty(download());

            run(11, 2);
            run(12, 4);
            var results = download();
            Assert.Equal(new[] { 11, 12 }, results.Select(r => r.id));
            var last = results[1];
            Assert.Equal(R3ResultState.Saved, last.state);
            // A saved run is framed by gate 240 at the start and 241 at the finish, around its
            // split at gate 4 and the counter's gate 7.
            Assert.Equal(new[] { 240, 4, 7, 241 }, last.Splits.Select(s => s.GateID));
            Assert.Equal(255, last.Splits[1].InputID);
            // TickStart and TickStop still hold the last run, race 12.
            Assert.Equal(timer.TickStop - timer.TickStart, last.totalTime);
            Assert.Equal(new[] { 0, 1 }, last.Counters);
            Assert.Equal(timer.ProfileName, last.usedProfile.name);
            Assert.StartsWith("[12] Saved ", last.ToString());
            // With two starts the first is cancelled, and the second still reads both runs.
            Assert.Equal(2, download(2).Count);

            timer.clearResultsMemory();
            Assert.Empty(download());
        }

        // A time cell reads back as a date on Excel's day zero.
        internal static TimeSpan time(IXLCell cell)
        {
            // Excel stores a time as a date, so subtracting day zero leaves the span.
            return cell.GetDateTime() - DateTime.FromOADate(0);
        }

        [Fact]
        public void ExportWritesEveryResultWithItsTimes()
        {
            timer.clearResultsMemory();
            run(21, 3);
            var results = download();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            R3Export.SaveToExcel(results, file);

            using (var workbook = new XLWorkbook(file))
            {
                var sheet = workbook.Worksheet("R3 Results");
                // Row 5 holds the headers and row 6 the first result: the race id is in column 2
                // and the total time in column 3.
                Assert.Equal("21", sheet.Cell(6, 2).GetString());
                Assert.Equal(results[0].totalTime, time(sheet.Cell(6, 3)));
                var headers = sheet.Row(5).CellsUsed().Select(c => c.GetString()).ToList();
                // Splits[0] is the start frame, so Splits[1] is the split at gate 3; its column
                // must lie after the six fixed ones.
                int column = headers.IndexOf("Split D (0) [1]") + 1;
                Assert.True(column > 6);
                Assert.Equal(results[0].Splits[1].ResultTime, time(sheet.Cell(6, column)));
                Assert.Contains("R3 Unit: " + R3Intf.Instance.Config.config.name, sheet.Cell(3, 1).GetString());
            }
            File.Delete(file);
        }

        [Fact]
        public void ExportKeepsSplitsOfEveryLaneInTheirOwnColumns()
        {
            var result = new R3Result(31, new r3Profile(), R3ResultState.Running, TimeSpan.Zero, new[] { 0, 0 });
            // Each gate string holds the time in ms, the gate and the lane; the second and third
            // splits share lane 1.
            result.Splits = new[] { new R3PGate("1000,3,0"), new R3PGate("1500,3,1"), new R3PGate("2000,3,1") };
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            R3Export.SaveToExcel(new List<R3Result> { result }, file);

            using (var workbook = new XLWorkbook(file))
            {
                var sheet = workbook.Worksheet("R3 Results");
                var headers = sheet.Row(5).CellsUsed().Select(c => c.GetString()).ToList();
                // The number in parentheses follows the lane, and the one in brackets counts the
                // splits within that lane. So lane 1's two splits get columns 8 and 9, after the
                // six fixed columns and lane 0's column 7.
                Assert.Equal(new[] { "Split D (0) [1]", "Split D (1) [1]", "Split D (1) [2]" }, headers.Skip(6));
                Assert.Equal(TimeSpan.FromMilliseconds(1500), time(sheet.Cell(6, 8)));
                Assert.Equal(TimeSpan.FromMilliseconds(2000), time(sheet.Cell(6, 9)));
            }
            File.Delete(file);
        }
    }
}
