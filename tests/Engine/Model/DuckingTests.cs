/*
 * Tests that DuckingController lowers the slave sources while an on-air master is louder than the
 * threshold, and restores them once the master leaves air. The controller works on its own after
 * Initialize. The test therefore sets up the sources first and then polls with WaitFor. It
 * disposes the controller in finally so the controller cannot outlive the test.
 */
using System;
using System.Diagnostics;
using System.Threading;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    [Collection(EngineModelCollection.Name)]
    public class DuckingTests : ModelSetup
    {
        /// <summary>
        /// Polls every 20 ms for up to 4 s and returns the condition's value at the end, so a
        /// success on the last check still counts.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition() && sw.ElapsedMilliseconds < 4000)
                Thread.Sleep(20);
            return condition();
        }

        [Fact]
        public void OnAirMasterOverThresholdDucksTheSlavesAndReleasesThem()
        {
            DuckingGlobalSettings global = this.Mixer.DuckingSettings;
            global.ReleaseSpeed.SavedValue = global.ReleaseSpeed.MaxValue;
            this.Mic1.DuckingSettings.MasterMode = DuckingMasterModeValue.on;
            this.Mic2.DuckingSettings.SlaveMode = DuckingSlaveModeValue.on;
            this.Mic2.ConnectionState = SourceConnectionState.online;
            // Both meter sides are then set 10 dB above the threshold, so the master exceeds it
            // whichever side is read.
            this.Mic1.OnAir = true;
            this.Mic1.VuMeterPostGain.LevelL = global.Threshold.SavedValue + 10;
            this.Mic1.VuMeterPostGain.LevelR = global.Threshold.SavedValue + 10;

            var controller = new DuckingController(global);
            controller.Initialize(this.Mixer);
            try
            {
                Assert.True(WaitFor(() => this.Mic2.GainDuckingValue == global.DuckingValue.SavedValue));
                Assert.Equal(DuckingStatus.ducking_master_active, this.Mic1.DuckingSettings.Status);
                Assert.Equal(DuckingStatus.ducking_slave_active, this.Mic2.DuckingSettings.Status);
                Assert.Equal(0, this.Mic1.GainDuckingValue);
                // The engine receives the slave's fader gain plus the ducking value, while the
                // master's own ducking value stays 0.
                Assert.Contains(this.Engine.SourceGains, g => g.Source == this.Mic2 && g.Gain == this.Mic2.GainValue + global.DuckingValue.SavedValue);

                this.Mic1.OnAir = false;

                Assert.True(WaitFor(() => this.Mic2.GainDuckingValue == 0));
                Assert.Equal(DuckingStatus.idle, this.Mic2.DuckingSettings.Status);
            }
            finally
            {
                controller.Dispose();
            }
        }
    }
}
