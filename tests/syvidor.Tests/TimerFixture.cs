using R3;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace syvidor.Tests
{
    /// <summary>
    /// Starts the timer stand-in on a link of its own, points the FTDI wrapper stand-in at it and
    /// puts R3Intf.Instance online, as the main window does on load. Output holds what the stand-in
    /// printed, the text of the external displays among it.
    /// </summary>
    public class TimerFixture : IDisposable
    {
        private readonly Process device;
        private readonly string link = Path.Combine(Path.GetTempPath(), "r3test-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Output = new List<string>();

        public TimerFixture()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "R3Device.exe");
            device = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + link + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            });
            device.OutputDataReceived += (sender, e) => { lock (Output) Output.Add(e.Data); };
            device.BeginOutputReadLine();
            for (int i = 0; i < 100 && !File.Exists(link); i++)
                Thread.Sleep(100);
            Environment.SetEnvironmentVariable("R3_PORT", link);
            R3Intf.Instance.comms.isOnline = true;
        }

        public void Dispose()
        {
            R3Intf.Instance.comms.isOnline = false;
            device.Kill();
            File.Delete(link);
        }
    }

    [CollectionDefinition("timer")]
    public class TimerCollection : ICollectionFixture<TimerFixture>
    {
    }
}
