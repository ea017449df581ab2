/*
 * Checks, against the shared timer, that the configuration read from the timer's EEPROM image
 * converts to binary and to JSON and back without change, and that the action classes cover every
 * action id and pack their settings into the 32-bit parameter sent with an action. The first test
 * rewrites the timer's image and then writes the original back, so the other tests of the "timer"
 * collection keep the profiles they expect.
 */
using R3;
using System;
using System.Linq;
using Xunit;

namespace syvidor.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, never in parallel. These tests
    /// need that, since they all drive the same timer through R3Intf.Instance.
    /// </summary>
    [Collection("timer")]
    public class ConfigAndActionTests
    {
        private readonly R3ProtocolWrapper timer = R3Intf.Instance.ProtocolWrapper;

        [Fact]
        public void ConfigurationWrittenToTheTimerAndSavedAsJsonReadsBackTheSame()
        {
            var intf = R3Intf.Instance;
            intf.reloadConfig();
            var config = intf.Config;
            Assert.Equal(new[] { false, true }, config.profile.Select(p => p.countdown));
            byte[] image = timer.EEPROMContent;
            // The binary config is shorter than the image, so only that leading part of the image
            // is compared.
            Assert.Equal(image.Take(config.toBinary().Length), config.toBinary());

            // Letters outside ASCII check that the name survives the write to the timer and the
            // reload.
            config.config.name = "CÍL ŠTART";
            config.profile[0].input[0].param = 77;
            timer.EEPROMContent = config.toBinary();
            intf.reloadConfig();
            Assert.Equal("CÍL ŠTART", intf.Config.config.name);
            Assert.Equal(77u, intf.Config.profile[0].input[0].param);

            // Saving as JSON and opening it again must give the same binary, byte for byte.
            var opened = new r3EEPROMContent(intf.Config.toJson());
            Assert.Equal(intf.Config.toBinary(), opened.toBinary());

            // The original image goes back before the failing case.
            timer.EEPROMContent = image;
            var ex = Assert.Throws<Exception>(() => new r3EEPROMContent(new byte[4096]));
            Assert.Equal("Config CFG_MAGIC is not correct.", ex.Message);
        }

        [Fact]
        public void EditorListsEveryActionAndTheChosenOneIsSent()
        {
            var actions = R3PActionUITypeEditor.FindAllDerivedTypes<R3PAction>()
                .Select(t => (R3PAction)Activator.CreateInstance(t, (uint)0)).ToList();
            // Reflection finds each R3PAction subclass and builds it with a zero parameter;
            // together they must hold the ids 1 to 12, once each.
            Assert.Equal(Enumerable.Range(1, 12), actions.Select(a => a.actionID).OrderBy(i => i));

            var startStop = actions.OfType<R3PStartStop>().Single();
            // Reset leaves the timer Ready, so the first start-stop starts a run and the second
            // one stops it.
            timer.Act(new R3PReset(0));
            timer.Act(startStop);
            Assert.Equal(R3PState.Running, timer.Status.State);
            timer.Act(startStop);
            Assert.Equal(R3PState.Stopped, timer.Status.State);
        }

        [Fact]
        public void ActionParametersPackTheirFields()
        {
            var tenSeconds = TimeSpan.FromSeconds(10);
            // Worked: 2561 is 10 << 8 | 1, so ten seconds sits in the second byte and
            // StartOnlyFromReady in bit 0. Next, 17433091 is 0x010A0203: from high byte to low,
            // flag 1, 10 seconds, split 2 and 3 laps. Without start, 655875 is 0x0A0203 and the
            // flag byte is gone.
            Assert.Equal(2561u, new R3PStartStop(0) { StartOnlyFromReady = true, TimeUntilAutoReset = tenSeconds }.getParameter());
            Assert.Equal(17433091u, new R3PSplitsWithStart(0) { IntermediateLapsCount = 3, SplitID = 2, TimeUntilAutoReset = tenSeconds, StartOnlyFromReady = true }.getParameter());
            Assert.Equal(655875u, new R3PSplitsWithoutStart(0) { IntermediateLapsCount = 3, SplitID = 2, TimeUntilAutoReset = tenSeconds }.getParameter());
            // 300 seconds packs to 44, so the stop delay is not stored as plain seconds.
            Assert.Equal(44u, new R3PStop(0) { TimeUntilAutoReset = TimeSpan.FromSeconds(300) }.getParameter());
            Assert.Equal(R3PCounterID.CounterH, new R3PSubstractCounter(3).CounterID);

            // 259 is 0x103; with it RandomTime is off, while a zero parameter turns it on.
            var buzzer = new R3PBuzzerStart(259);
            Assert.False(buzzer.RandomTime);
            Assert.True(buzzer.StartOnlyFromReady);
            Assert.Equal(259u, buzzer.getParameter());
            Assert.True(new R3PBuzzerStart(0).RandomTime);
            // The beep count has to fit in one byte.
            Assert.Throws<ArgumentOutOfRangeException>(() => buzzer.NoOfBeeps = 256);
        }
    }
}
