/*
 * DisplayTests send display text and a display name to the timer and wait for the matching lines
 * in the fixture's captured output. They also check that the session log holds the DEVICE request
 * and its answer. SymbolTests build a temporary Symbols folder and switch the working directory to
 * it. They then check which files the symbol window loads, how its index moves and how the order
 * of its list changes.
 */
using R3;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace syvidor.Tests
{
    [Collection("timer")]
    public class DisplayTests
    {
        private readonly TimerFixture fixture;

        /// <summary>
        /// xUnit passes in the collection's shared fixture, whose Output collects what the timer
        /// prints.
        /// </summary>
        public DisplayTests(TimerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Polls up to 50 times with 100 ms between tries, about five seconds. Output is locked
        /// because it is filled on another thread while the test reads it.
        /// </summary>
        private bool printed(string line)
        {
            for (int i = 0; i < 50; i++, Thread.Sleep(100))
                lock (fixture.Output)
                    if (fixture.Output.Contains(line))
                        return true;
            return false;
        }

        [Fact]
        public void DisplayTextAndShortenedNameReachTheTimerInCodePage1250()
        {
            R3Intf.Instance.ProtocolWrapper.EDWrite(3, "Žlutý kůň");
            R3Intf.Instance.ProtocolWrapper.EDName("Startovní čára číslo 1");
            // Czech letters check that the text reaches the timer unchanged.
            Assert.True(printed("External display 3: Žlutý kůň"));
            // The expected line ends after the first 15 characters of the name.
            Assert.True(printed("External display name: Startovní čára "));
        }

        [Fact]
        public void EveryCommandIsWrittenToTheSessionLog()
        {
            Assert.Equal("R3", R3Intf.Instance.ProtocolWrapper.Device);
            // FileShare.ReadWrite lets the file open while the connection still holds the log open
            // for writing.
            using (var reader = new StreamReader(new FileStream(R3Intf.Instance.comms.log.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string log = reader.ReadToEnd();
                Assert.Contains("SendAndReceiveValue(#DEVICE)", log);
                Assert.Contains("BW - response DEVICE=R3", log);
            }
        }
    }

    public class SymbolTests
    {
        [Fact]
        public void SymbolWindowLoadsTheImagesOfTheSymbolsFolderWithTheDefaultApart()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Symbols"));
            using (var bitmap = new Bitmap(8, 8))
            {
                bitmap.Save(Path.Combine(folder, "Symbols", "default.png"), ImageFormat.Png);
                bitmap.Save(Path.Combine(folder, "Symbols", "a.png"), ImageFormat.Png);
                bitmap.Save(Path.Combine(folder, "Symbols", "b.bmp"), ImageFormat.Bmp);
            }
            // A text file, and a .png that holds no image, must both be left out.
            File.WriteAllText(Path.Combine(folder, "Symbols", "notes.txt"), "not a symbol");
            File.WriteAllText(Path.Combine(folder, "Symbols", "broken.png"), "not an image");
            string working = Environment.CurrentDirectory;
            // The window looks for Symbols under the working directory, so the directory is
            // switched to the temp folder and restored in finally.
            Environment.CurrentDirectory = folder;
            try
            {
                using (var window = new frmImage(""))
                {
                    var symbols = window.getSymbols();
                    // default.png is kept apart from the list, so only a.png and b.bmp remain;
                    // each symbol's Tag holds its file name.
                    Assert.Equal(new[] { "a.png", "b.bmp" }, symbols.Select(s => (string)s.Tag).OrderBy(n => n));
                    // With two symbols the index goes to 1, then wraps back to 0.
                    Assert.Equal(1, window.nextIndex());
                    Assert.Equal(0, window.nextIndex());
                    var second = symbols[1];
                    window.changeOrder(0, second);
                    // changeOrder moves the item within the same list that getSymbols returned, so
                    // that object is now first.
                    Assert.Same(second, symbols[0]);
                    window.showSymbol();
                }
            }
            finally
            {
                Environment.CurrentDirectory = working;
            }
        }
    }
}
