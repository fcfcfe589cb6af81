/*
 * Tests saving and loading fader channel snapshots. The constructor sets channel 1 to MIC1 and
 * MIC2 with the B side active, routed to PGM at -5 dB and switched on, and saves it as snapshot 1
 * in ModelSetup's temporary folder. It then changes every saved property, so each test can tell
 * whether a load restored it.
 */
using OxygenEngine.Model;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    [Collection(EngineModelCollection.Name)]
    public class SnapshotTests : ModelSetup
    {
        public SnapshotTests()
        {
            this.Mixer.SnapshotSettings.BusAssignment = true;
            this.Mixer.SnapshotSettings.ChannelOnOff = true;

            FaderChannel ch = this.Channel(1);
            ch.SelectedSourceA = this.Mic1;
            ch.SelectedSourceB = this.Mic2;
            ch.ChB = true;
            ch.SetBusEnable(this.Pgm, true);
            ch.Gain = -5;
            ch.Start = true;
            this.Mixer.SaveSnapshotFaderChannels(1);

            ch.Start = false;
            ch.ChB = false;
            ch.SelectedSourceA = this.Empty;
            ch.SetBusEnable(this.Pgm, false);
            ch.SetBusEnable(this.Sub, true);
        }

        [Fact]
        public void SnapshotReadBackFromItsFileRestoresSourcesBusesAndSwitch()
        {
            // Emptying the in-memory snapshot first means the restored values can only come from
            // the file the constructor wrote.
            this.Mixer.Snapshots.FaderChannelSnapShots[1].Clear();
            this.Mixer.Snapshots.LoadFaderChannelSnapshots();

            this.Mixer.LoadSnapshotFaderChannels(1, true, this.Mixer);

            FaderChannel ch = this.Channel(1);
            Assert.Same(this.Mic1, ch.SelectedSourceA);
            Assert.Same(this.Mic2, ch.SelectedSourceB);
            Assert.True(ch.ChB);
            Assert.True(ch.IsBusEnable(this.Pgm));
            Assert.False(ch.IsBusEnable(this.Sub));
            Assert.True(ch.Start);
            // The B side is active, so PGM is routed from MIC2 at the saved -5 dB.
            Assert.Equal(-5, this.Engine.LastBusGain(this.Pgm, this.Mic2));
            Assert.Equal(1, this.Mixer.Snapshots.LastLoadedFaderChannelSnapshotIndex);
        }

        [Fact]
        public void SnapshotReachingAnOnChannelWaitsUntilTheChannelIsSwitchedOff()
        {
            // With on/off left out of snapshots, a load onto a channel that is on is deferred: the
            // channel only reports snapshot_ready until it is switched off, and then the values
            // are applied.
            this.Mixer.SnapshotSettings.ChannelOnOff = false;
            FaderChannel ch = this.Channel(1);
            ch.Start = true;

            this.Mixer.LoadSnapshotFaderChannels(1, false, this.Mixer);

            Assert.Same(this.Empty, ch.SelectedSourceA);
            Assert.Equal(FaderChannelState.snapshot_ready, ch.State);

            ch.Start = false;

            Assert.Same(this.Mic1, ch.SelectedSourceA);
            Assert.True(ch.ChB);
            Assert.True(ch.IsBusEnable(this.Pgm));
            Assert.False(ch.IsBusEnable(this.Sub));
            Assert.Equal(FaderChannelState.off, ch.State);
        }

        [Fact]
        public void DisabledSnapshotsLeaveTheChannelsAlone()
        {
            // With snapshots disabled the load does nothing, so the values set after saving
            // remain.
            this.Mixer.SnapshotSettings.Enable = false;

            this.Mixer.LoadSnapshotFaderChannels(1, true, this.Mixer);

            Assert.Same(this.Empty, this.Channel(1).SelectedSourceA);
            Assert.True(this.Channel(1).IsBusEnable(this.Sub));
        }
    }
}
