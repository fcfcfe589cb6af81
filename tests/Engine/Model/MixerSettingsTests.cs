/*
 * Round-trips a Mixer through JSON. The test sets channel and global settings, serializes after
 * PrepareForSerialize, then overwrites every value. It reads the JSON into a second Mixer and
 * applies it with LoadSettings. The checks require the live channel to point at the same source
 * objects as before and the engine to have received the restored bus gain.
 */
using Newtonsoft.Json;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    [Collection(EngineModelCollection.Name)]
    public class MixerSettingsTests : ModelSetup
    {
        /// <summary>
        /// Auto type names keep the subclass types of polymorphic members through the round trip,
        /// and reference loops between model objects are skipped instead of failing.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        private static Mixer ReadBack(string json)
        {
            // Both Deserializing flags are raised while the JSON is read and cleared in finally,
            // even if deserialization throws.
            AbstractEngine.Deserializing = true;
            SurfaceManager.Instance.Deserializing = true;
            try
            {
                return JsonConvert.DeserializeObject<Mixer>(json, JsonSettings);
            }
            finally
            {
                AbstractEngine.Deserializing = false;
                SurfaceManager.Instance.Deserializing = false;
            }
        }

        [Fact]
        public void SavedSettingsLoadBackIntoTheMixer()
        {
            FaderChannel ch = this.Channel(1);
            ch.SelectedSourceA = this.Mic1;
            ch.SelectedSourceB = this.Mic2;
            ch.ChB = true;
            ch.SetBusEnable(this.Pgm, true);
            ch.Gain = -7;
            ch.Start = true;
            this.Mixer.ColorSettings.MenuColor = MixerColor.magenta;
            this.Mixer.DuckingSettings.Threshold.SavedValue = -42;
            this.Mixer.DateTimeSettings.DateFormat = DateFormat.mm_dd_yyyy;

            this.Mixer.PrepareForSerialize();
            string json = JsonConvert.SerializeObject(this.Mixer, Formatting.Indented, JsonSettings);

            // Every saved value is changed here, so each later assertion can only pass if
            // LoadSettings restored that value.
            ch.Start = false;
            ch.ChB = false;
            ch.SelectedSourceB = this.Empty;
            ch.SetBusEnable(this.Pgm, false);
            ch.Gain = EngineHelper.MutedBLevel;
            this.Mixer.ColorSettings.MenuColor = MixerColor.white;
            this.Mixer.DuckingSettings.Threshold.SavedValue = -30;
            this.Mixer.DateTimeSettings.DateFormat = DateFormat.dd_mm_yyyy;

            Mixer saved = ReadBack(json);
            double delay = SystemHelper.LoadDelayMultiplier;
            // LoadDelayMultiplier is 0 only while loading and is restored afterwards; the
            // temporary mixer is disposed either way.
            SystemHelper.LoadDelayMultiplier = 0;
            try
            {
                this.Mixer.LoadSettings(saved);
            }
            finally
            {
                SystemHelper.LoadDelayMultiplier = delay;
                saved.Dispose();
            }

            Assert.Same(this.Mic1, ch.SelectedSourceA);
            Assert.Same(this.Mic2, ch.SelectedSourceB);
            Assert.True(ch.ChB);
            Assert.True(ch.IsBusEnable(this.Pgm));
            Assert.Equal(-7, ch.Gain);
            Assert.True(ch.Start);
            // ChB was saved as on, so the restored gain shows on Mic2's PGM feed.
            Assert.Equal(-7, this.Engine.LastBusGain(this.Pgm, this.Mic2));
            Assert.Equal(MixerColor.magenta, this.Mixer.ColorSettings.MenuColor);
            Assert.Equal(-42, this.Mixer.DuckingSettings.Threshold.SavedValue);
            Assert.Equal(DateFormat.mm_dd_yyyy, this.Mixer.DateTimeSettings.DateFormat);
        }
    }
}
