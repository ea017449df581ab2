using R3;
using System;
using Xunit;

namespace syvidor.Tests
{
    public class ConnectTests
    {
        [Fact]
        public void ConnectWithoutTimerFailsWithTheCodesMessage()
        {
            Environment.SetEnvironmentVariable("R3_PORT", "/nonexistent/r3");
            var comms = new R3Comms();
            var ex = Assert.Throws<Exception>(() => comms.isOnline = true);
            Assert.Equal("No USB device present (R3TIMEKEEPER).", ex.Message);
            Assert.False(comms.isOnline);
        }
    }
}
