/*
 * Exercises FaderChannel through the shared ModelSetup fixture, whose engine records the last gain
 * sent for each bus and source pair. LastBusGain returns null when nothing was ever sent for a
 * pair. Each test sets source, bus and gain, then checks which gains reach the engine as Start,
 * ChB, Pfl and bus assignment change.
 */
using OxygenEngine.Model;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    [Collection(EngineModelCollection.Name)]
    public class FaderChannelTests : ModelSetup
    {
        [Fact]
        public void ChannelsPlayingOneSourceOnABusSendTheirSummedGain()
        {
            FaderChannel ch1 = this.Channel(1), ch2 = this.Channel(2);
            foreach (FaderChannel ch in new[] { ch1, ch2 })
            {
                ch.SelectedSourceA = this.Mic1;
                ch.SetBusEnable(this.Pgm, true);
                ch.Gain = -6;
            }

            ch1.Start = true;
            Assert.Equal(-6, this.Engine.LastBusGain(this.Pgm, this.Mic1));

            ch2.Start = true;
            // Two channels on the same source and bus are combined by converting through
            // GetAVValueFromdB, adding and converting back, not by adding dB.
            double sum = EngineHelper.GetdBValueFromAVValue(2 * EngineHelper.GetAVValueFromdB(-6));
            Assert.Equal(sum, this.Engine.LastBusGain(this.Pgm, this.Mic1).Value, 6);

            ch2.Gain = EngineHelper.MutedBLevel;
            // With ch2 at the muted level its share drops out, leaving ch1's -6 dB to four
            // decimals.
            Assert.Equal(-6, this.Engine.LastBusGain(this.Pgm, this.Mic1).Value, 4);

            ch2.Start = false;
            ch1.Start = false;
            // Once no channel plays the source, the bus gets an explicit muted level rather than
            // no write.
            Assert.Equal(EngineHelper.MutedBLevel, this.Engine.LastBusGain(this.Pgm, this.Mic1));
        }

        [Fact]
        public void BusAssignmentSwitchesTheChannelOnAndOffTheBus()
        {
            FaderChannel ch = this.Channel(1);
            ch.SelectedSourceA = this.Mic1;
            ch.Gain = -10;
            ch.Start = true;
            // A channel that is on but has no bus enabled sends nothing for PGM.
            Assert.Null(this.Engine.LastBusGain(this.Pgm, this.Mic1));

            ch.SetBusEnable(this.Pgm, true);
            Assert.Equal(-10, this.Engine.LastBusGain(this.Pgm, this.Mic1));
            // IsBusEnable accepts the bus guid as well as the bus itself.
            Assert.True(ch.IsBusEnable("PGM"));
            Assert.Contains("PGM", ch.EnabledBuses_guids);

            ch.SetBusEnable(this.Pgm, false);
            Assert.Equal(EngineHelper.MutedBLevel, this.Engine.LastBusGain(this.Pgm, this.Mic1));
            // Disabling PGM touches no other bus, so SUB still has no write.
            Assert.False(ch.IsBusEnable(this.Pgm));
            Assert.Empty(ch.EnabledBuses_guids);
            Assert.Null(this.Engine.LastBusGain(this.Sub, this.Mic1));
        }

        [Fact]
        public void SwitchingToSourceBMovesTheBusFeedToIt()
        {
            FaderChannel ch = this.Channel(1);
            ch.SelectedSourceA = this.Mic1;
            ch.SelectedSourceB = this.Mic2;
            ch.SetBusEnable(this.Pgm, true);
            ch.Gain = -3;
            ch.Start = true;

            // ChB moves the feed: the old source is muted on the bus and the new one takes the
            // fader gain.
            ch.ChB = true;

            Assert.Same(this.Mic2, ch.ActiveSource);
            Assert.Equal(EngineHelper.MutedBLevel, this.Engine.LastBusGain(this.Pgm, this.Mic1));
            Assert.Equal(-3, this.Engine.LastBusGain(this.Pgm, this.Mic2));
        }

        [Fact]
        public void PflListensBeforeTheFaderAndTheChannelSwitch()
        {
            FaderChannel ch = this.Channel(1);
            ch.SelectedSourceA = this.Mic1;

            ch.Pfl = true;
            // PFL sends at 0 dB even though the channel is off. The control-room speaker follows
            // PFL until it is released, then returns to PGM.
            Assert.Equal(0, this.Engine.LastBusGain(this.Pfl, this.Mic1));
            Assert.Same(this.Pfl, this.CrSpeaker.SelectedSource);

            ch.Pfl = false;
            Assert.Equal(EngineHelper.MutedBLevel, this.Engine.LastBusGain(this.Pfl, this.Mic1));
            Assert.Same(this.Pgm, this.CrSpeaker.SelectedSource);
        }

        [Fact]
        public void SourceOfAnOnChannelCanOnlyBeChangedWhenForced()
        {
            FaderChannel ch = this.Channel(1);
            ch.SelectedSourceA = this.Mic1;
            ch.Start = true;

            // While the channel is on, source A refuses an unforced change. Source B is not the
            // active source and accepts one, and force overrides the refusal.
            Assert.False(ch.SelectedSourceASet(this.Mic2, false));
            Assert.Same(this.Mic1, ch.SelectedSourceA);
            Assert.True(ch.SelectedSourceBSet(this.Mic2, false));

            Assert.True(ch.SelectedSourceASet(this.Empty, true));
            Assert.Same(this.Empty, ch.SelectedSourceA);
        }
    }
}
