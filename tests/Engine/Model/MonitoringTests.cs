/*
 * Checks how the monitoring buses choose their source and what gains they send. The talkback
 * override beats the PFL override, which beats the default source, but only in the speaker modes
 * that honour PFL. Loaded settings, cut attenuation and mode changes are expected to reach the
 * engine double as bus gains. Each test starts from ModelSetup's fresh mixer and reads back the
 * latest recorded gain for a bus and input pair.
 */
using System.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    [Collection(EngineModelCollection.Name)]
    public class MonitoringTests : ModelSetup
    {
        [Fact]
        public void TalkbackWinsOverPflWhichWinsOverTheDefaultSource()
        {
            Assert.Same(this.Pgm, this.CrSpeaker.SelectedSource);

            this.CrSpeaker.OverrideSourcePFL = this.Pfl;
            Assert.Same(this.Pfl, this.CrSpeaker.SelectedSource);

            this.CrSpeaker.OverrideSourceTB = this.TalkBack;
            Assert.Same(this.TalkBack, this.CrSpeaker.SelectedSource);
            // While talkback holds the speaker, the talkback input gets the bus's own gain and the
            // PFL input that was selected before is sent the muted level.
            Assert.Equal(this.CrSpeaker.GainValue, this.Engine.LastBusGain(this.CrSpeaker, this.TalkBack));
            Assert.Equal(EngineHelper.MutedBLevel, this.Engine.LastBusGain(this.CrSpeaker, this.Pfl));

            this.CrSpeaker.OverrideSourceTB = null;
            Assert.Same(this.Pfl, this.CrSpeaker.SelectedSource);

            this.CrSpeaker.OverrideSourcePFL = null;
            Assert.Same(this.Pgm, this.CrSpeaker.SelectedSource);
            // Clearing the last override must mute the PFL input again, not merely change
            // SelectedSource.
            Assert.Equal(EngineHelper.MutedBLevel, this.Engine.LastBusGain(this.CrSpeaker, this.Pfl));
        }

        [Fact]
        public void SpeakerWithoutPflModeIgnoresThePflOverride()
        {
            // In one_sel mode the PFL override has no effect, so the default PGM stays selected.
            this.CrSpeaker.CrSpkMode = SpeakerCrMonitoringMode.one_sel;

            this.CrSpeaker.OverrideSourcePFL = this.Pfl;

            Assert.Same(this.Pgm, this.CrSpeaker.SelectedSource);
        }

        [Fact]
        public void SettingsLoadedTwiceListEachSelectableSourceOnce()
        {
            var saved = new BusMonitoringControlRoomSpk("SPK CRM");

            // Loading the same settings twice must not duplicate entries: the description keys
            // have to match the selectable sources one to one and in order.
            this.CrSpeaker.CopyFrom(saved, this.Mixer.MonitoringControlRoom);
            this.CrSpeaker.CopyFrom(saved, this.Mixer.MonitoringControlRoom);

            Assert.Equal(this.CrSpeaker.SelectableSources.Select(s => s.Guid), this.CrSpeaker.SelectableSourcesDesc.Select(d => d.Key));
        }

        [Fact]
        public void SettingsWithCutOnAttenuateByTheirCutLevel()
        {
            var saved = new BusMonitoringControlRoomSpk("SPK CRM") { CutLevel = CutAttLevel.att_20, Cut = true };

            this.CrSpeaker.CopyFrom(saved, this.Mixer.MonitoringControlRoom);

            // With Cut on and the 20 dB cut level, PGM is routed at the bus gain minus 20; for
            // example, a bus gain of -3 would give -23.
            Assert.Equal(this.CrSpeaker.GainValue - 20, this.Engine.LastBusGain(this.CrSpeaker, this.Pgm));
        }

        [Fact]
        public void StudioSpeakerModePicksItsFixedInput()
        {
            var speaker = new BusMonitoringStudioSpk("SPK STD");
            speaker.AddSelectableSource(this.Pgm);
            speaker.AddSelectableSource(this.Sub);
            // This speaker is built outside ModelSetup, so its mode-to-input map is filled here;
            // choosing sub is expected to select that entry and put the bus in sel mode.
            speaker.InputsDictionary.Add(StudioMonitoringMode.pgm, this.Pgm);
            speaker.InputsDictionary.Add(StudioMonitoringMode.sub, this.Sub);

            speaker.StudioSpksource = StudioSpkMonitoringMode.sub;

            Assert.Same(this.Sub, speaker.SelectedSource);
            Assert.Equal(BusMonitoringMode.sel, speaker.Mode);
        }

        [Fact]
        public void LeavingThePflModesCancelsThePflOfTheChannels()
        {
            FaderChannel ch = this.Channel(1);
            ch.SelectedSourceA = this.Mic1;
            ch.Pfl = true;

            // Changing only the headphone mode must leave channel PFL on; the speaker leaving its
            // PFL mode is what cancels it, and that also mutes MIC1 on the PFL bus.
            this.CrHeadPhones.ModeCrmHdp = BusMonitoringMode.sel;
            Assert.True(ch.Pfl);

            this.CrSpeaker.CrSpkMode = SpeakerCrMonitoringMode.two_sel;

            Assert.False(ch.Pfl);
            Assert.Equal(EngineHelper.MutedBLevel, this.Engine.LastBusGain(this.Pfl, this.Mic1));
        }
    }
}
