/*
 * ConnectTests points R3_PORT at a path with no device and checks two things: going online fails
 * with the connection code's message, and the connection stays offline. The variable is put back
 * afterwards. DeviceTests, in the shared "timer" collection, read and set values on the connected
 * timer and check that a refused value or a blank request comes back as a protocol error. They
 * also follow one run from start to stop. Each test that changes the profile sets it back to 0.
 */
using R3;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace syvidor.Tests
{
    public class ConnectTests
    {
        [Fact]
        public void ConnectWithoutTimerFailsWithTheCodesMessage()
        {
            // The old value is kept for the finally block; a null value there removes the variable
            // again.
            string port = Environment.GetEnvironmentVariable("R3_PORT");
            Environment.SetEnvironmentVariable("R3_PORT", "/nonexistent/r3");
            try
            {
                var comms = new R3Comms();
                // Setting isOnline is what connects, so the failure is thrown from the property
                // setter.
                var ex = Assert.Throws<Exception>(() => comms.isOnline = true);
                Assert.Equal("No USB device present (R3TIMEKEEPER).", ex.Message);
                Assert.False(comms.isOnline);
            }
            finally
            {
                Environment.SetEnvironmentVariable("R3_PORT", port);
            }
        }
    }

    [Collection("timer")]
    public class DeviceTests
    {
        private readonly R3ProtocolWrapper timer = R3Intf.Instance.ProtocolWrapper;

        [Fact]
        public void ConnectsAndReadsTheTimersValues()
        {
            Assert.True(R3Intf.Instance.comms.isOnline);
            Assert.Equal("R3", timer.Device);
            Assert.True(timer.Tick > TimeSpan.Zero);
            Assert.Equal(timer.Profile, timer.ProfileInfo.ProfileID);
            Assert.Equal(4, timer.Status.CellsState.Length);
            // Profile 1 has one wired and one wireless input. The wired one reports no battery,
            // shown as "---", and the wireless one a full battery, 100 percent.
            timer.Profile = 1;
            Assert.Equal(new[] { "Wired ---", "Wireless 100" }, timer.InputStatus.Select(s => s.inputKind + " " + s.batPercent));
            // The profile goes back to 0, which the other tests expect.
            timer.Profile = 0;
        }

        [Fact]
        public void SetValueIsAnsweredBack()
        {
            timer.RaceID = 42;
            Assert.Equal(42, timer.RaceID);
            timer.Profile = 1;
            Assert.Equal("Countdown", timer.ProfileName);
            Assert.True(timer.ProfileInfo.Flags.isCountDown);
            timer.Profile = 0;
        }

        [Fact]
        public async Task RefusedValueThrowsTheProtocolError()
        {
            // Only profiles 0 and 1 exist, so 9 is refused, and the error answer is thrown as an
            // exception.
            var ex = Assert.Throws<Exception>(() => timer.Profile = 9);
            Assert.StartsWith("R3 Protocol Error", ex.Message);
            // The blank request is sent on another task with five seconds allowed. An answer that
            // never comes then fails the test instead of hanging it.
            var blank = Task.Run(() => Assert.Throws<Exception>(() => R3Intf.Instance.comms.Send("")));
            Assert.Same(blank, await Task.WhenAny(blank, Task.Delay(5000)));
            Assert.StartsWith("R3 Protocol Error", (await blank).Message);
            // The refused value left the profile unchanged, and the exchange is still in step
            // after the blank line.
            Assert.Equal(0, timer.Profile);
        }

        [Fact]
        public void RunStartedSplitAndStoppedIsReadBack()
        {
            timer.Act(new R3PReset(0));
            timer.Act(new R3PStart(0));
            Assert.Equal(R3PState.Running, timer.Status.State);
            timer.Act(new R3PSplit(0) { SplitID = 2 });
            // Steps counter index 1, which the timer records as a split at gate 7.
            timer.Act(new R3PAddCounter(1));
            timer.Act(new R3PStop(0));

            var status = timer.Status;
            Assert.Equal(R3PState.Stopped, status.State);
            Assert.Equal(new[] { 0, 1 }, status.Counters);
            var gates = timer.Gates;
            Assert.Equal(new[] { 2, 7 }, gates.ConvertAll(g => g.GateID));
            Assert.Equal("Inc Counter 2", gates[1].getGateDescription());
            // The split came before the stop, so its time from the start cannot reach past the
            // stop tick.
            Assert.True(timer.TickStop >= timer.TickStart + gates[1].ResultTime);
        }
    }
}
