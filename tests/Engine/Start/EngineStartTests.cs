/*
 * Starts the whole engine through Program.Start against a loopback peer that acts as bridge and
 * display. The tests then drive it with surface events and check the packets and display messages
 * it sends back. StartedEngine owns one start: it gets ProgramSettings from the peer for a product
 * family and data root, lets a test adjust them, starts the program and waits for the engine to
 * load. EngineStartTests start their own engines, SurfaceJobTests share one 3000D engine as a
 * class fixture and reset channel 1 first, and RemoteClientTests use a bare mixer and observer.
 */
using System;
using System.IO;
using System.Threading;
using System.Linq;
using OxygenEngine;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Surface;
using OxygenProxy.Common;
using OxygenProxy.Models.SmartKeys;
using QuaraTo;
using Xunit;

namespace Oxygen.Tests.Engine.Start
{
    /// <summary>
    /// An engine started as Program.Main starts it, against a loopback bridge and renderers.
    /// </summary>
    public class StartedEngine : IDisposable
    {
        /// <summary>
        /// The default start uses the 3000D family in a new temporary root.
        /// </summary>
        public StartedEngine() : this("3000D", NewRoot())
        {
        }

        /// <summary>
        /// The family and config are handed to StartPeer, which builds the settings. configure runs
        /// after that and before Program.Start, so it can change anything the start reads.
        /// </summary>
        internal StartedEngine(string family, string root, Action<ProgramSettings> configure = null, int config = 0)
        {
            // surfaces left registered by earlier tests of the process would receive this engine's calls
            SurfaceManager.Instance.Surfaces.Clear();
            this.Root = root;
            this.Peer = new StartPeer(family, config);
            ProgramSettings settings = this.Peer.Settings(family, root);
            configure?.Invoke(settings);
            this.Settings = settings;
            this.Program = OxygenEngine.Program.Start(settings);
            // The lambda yields a value only once EngineLoaded is true, and the assertion fails
            // the construction if none arrives within 10000 ms.
            Assert.NotNull(StartPeer.WaitUntil(() => this.Program.Engine.EngineLoaded ? "loaded" : null, 10000));
        }

        public string Root { get; private set; }

        public StartPeer Peer { get; private set; }

        public Program Program { get; private set; }

        public ProgramSettings Settings { get; private set; }

        public Mixer Mixer => this.Program.Mixer;

        public SurfaceObserver Observer => this.Program.Observer;

        /// <summary>
        /// Each call gives a new folder; passing the same root to two starts is how the restart
        /// tests check what was saved.
        /// </summary>
        public static string NewRoot()
        {
            return Path.Combine(Path.GetTempPath(), "oxygen-start-" + Guid.NewGuid().ToString("N"));
        }

        public Source Source(string name)
        {
            // Single throws when no source, or more than one source, has that name.
            return this.Mixer.Sources.Single(s => s.Name == name);
        }

        /// <summary>
        /// Channel 1 off, fed by MIC 1, routed to PGM only, fader at -10 dB
        /// </summary>
        public FaderChannel ResetChannel1()
        {
            FaderChannel fc = this.Mixer.FaderChannels[1];
            fc.Start = false;
            fc.ChB = false;
            fc.SelectedSourceA = this.Source("MIC 1");
            // Every bus except the one whose Guid is PGM is disabled, which drops routing left
            // behind by earlier tests on a shared engine.
            foreach (Bus bus in this.Mixer.Buses.Values)
                fc.SetBusEnable(bus, bus.Guid == "PGM");
            // The level is set through the observer, as a fader move on a surface would set it,
            // rather than by writing Gain directly.
            this.Observer.FaderLevelChange(1, -10);
            // Discards the peer traffic caused by the reset, so tests only see what their own
            // actions send.
            this.Peer.Clear();
            return fc;
        }

        public void Dispose()
        {
            // Disposes the program before the peer it talks to.
            this.Program.Dispose();
            this.Peer.Dispose();
        }
    }

    [Collection("Engine")]
    public class EngineStartTests
    {

        [Theory]
        [InlineData("1000D")]
        [InlineData("3000D")]
        [InlineData("3000+")]
        public void Family_LoadsAgainstTheBridge_WritesTheApiDumps(string family)
        {
            // Old dumps are deleted first, so finding them afterwards shows that this start wrote
            // them.
            string dumps = Path.Combine(ProxyHelper.GetTempRootFolder(), "engine");
            foreach (string name in new[] { "dump_api.json", "dump_api_menu.json", "dump_api_rangevalues.json" })
                File.Delete(Path.Combine(dumps, name));

            using (StartedEngine e = new StartedEngine(family, StartedEngine.NewRoot()))
            {
                Assert.Equal(e.Program.Engine.AvailableBuses.Count, e.Mixer.Buses.Count);
                Assert.True(e.Mixer.FaderChannels.Count > 0);
                Assert.All(e.Mixer.FaderChannels.Values, fc => Assert.NotNull(fc.SelectedSourceA));
                Assert.Contains(e.Program.Surfaces, s => s is OxygenEngine.Plugins.Surface.OxygenWebSurface);
                // The one web surface started with the program must be the same object the mixer
                // uses as its web event controller.
                Assert.Same(e.Program.Surfaces.OfType<OxygenEngine.Plugins.Surface.OxygenWebSurface>().Single(), e.Mixer.WebSurfaceEventsController);

                Assert.True(File.Exists(Path.Combine(dumps, "dump_api_menu.json")));
                Assert.True(File.Exists(Path.Combine(dumps, "dump_api_rangevalues.json")));
                // The menu and range dumps must exist at once, while the API dump is polled for up
                // to 10 s.
                Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(dumps, "dump_api.json")), 10000));
            }
        }

        [Fact]
        public void Bridge3000plusDigital_EnablesDanteSources_AndListsDanteInInputOutputMode()
        {
            using (StartedEngine e = new StartedEngine("3000+", StartedEngine.NewRoot(), null, 1))
            {
                Assert.True(e.Program.Engine.AvailableSources.Single(s => s.Guid == "DANTE 1").Enabled);

                // Two Home presses followed by three presses of knob 1 are expected to end on the
                // INPUT/OUTPUT MODE page, with DANTE on its second knob.
                e.Observer.ButtonMenuHomePress();
                e.Observer.ButtonMenuHomePress();
                for (int i = 0; i < 3; i++)
                    e.Observer.KnobPress(1);
                var page = Assert.IsType<OxygenEngine.Plugins.Display.DisplayPages.MainMenuPage>(e.Program.DisplayManager.Menu.CurrentPage);
                Assert.Equal("INPUT/OUTPUT MODE", page.PageName);
                Assert.Equal("DANTE", page.PageKnob2.PageName);
            }
        }

        [Fact]
        public void Bridge1000DUsb_GivesTheUsbModel()
        {
            using (StartedEngine e = new StartedEngine("1000D", StartedEngine.NewRoot(), null, 0))
            {
                // With config 0 the 1000D start is expected to give the USB product, with USB1
                // enabled and DANTE 1 disabled.
                Assert.Equal(OxygenUpdater.Product.Bridge_AES3_USB8x8, SystemHelper.MixerVersion.Product);
                Assert.True(e.Program.Engine.AvailableSources.Single(s => s.Guid == "USB1").Enabled);
                Assert.False(e.Program.Engine.AvailableSources.Single(s => s.Guid == "DANTE 1").Enabled);
            }
        }

        [Theory]
        [InlineData("3000D")]
        [InlineData("3000+")]
        public void Settings_SurviveARestart(string family)
        {
            // Both starts share this root, so the second one has to read back what the first one
            // left there.
            string root = StartedEngine.NewRoot();
            using (StartedEngine e = new StartedEngine(family, root))
            {
                FaderChannel fc = e.ResetChannel1();
                // Sets -12 through the observer and adds SUB to the PGM routing from
                // ResetChannel1; after the restart, both buses and -12 dB must still be there.
                e.Observer.FaderLevelChange(1, -12);
                fc.SetBusEnable(e.Mixer.Buses["SUB"], true);
            }

            using (StartedEngine e = new StartedEngine(family, root))
            {
                FaderChannel fc = e.Mixer.FaderChannels[1];
                Assert.Equal("MIC 1", fc.SelectedSourceA.Name);
                Assert.Equal(-12, fc.Gain);
                Assert.True(fc.IsBusEnable("PGM") && fc.IsBusEnable("SUB"));
            }
        }

        [Fact]
        public void StartedEngine_IsListedByAPulsarReceiver_WithItsProduct()
        {
            // The announcement address is set to loopback before the receiver starts, so the
            // engine's announcement is heard locally; found is filled in by the receiver's event
            // handler.
            PulsarPacket.MultiCastAddress = "127.0.0.1";
            PulsarPacket found = null;
            PulsarReceiver receiver = new PulsarReceiver();
            receiver.NewPulsarArrived += p => found = p;
            receiver.Start(null);
            try
            {
                using (new StartedEngine())
                    Assert.True(SpinWait.SpinUntil(() => found != null, 10000));
            }
            finally
            {
                receiver.Stop();
            }
            // The category check runs after the engine is disposed and the receiver stopped, and
            // uses the first packet the receiver reported.
            Assert.Equal(ProductCategory.oxygen3000, found.Category);
        }

        [Fact]
        public void SmartKeys_OneToEightFromTheFirstStart_KeepTheirModeOverARestart()
        {
            string root = StartedEngine.NewRoot();
            using (StartedEngine e = new StartedEngine("1000D", root))
            {
                // Keys are strings, so they are sorted by their numeric value before being
                // compared with 1 to 8.
                Assert.Equal(Enumerable.Range(1, 8).Select(i => i.ToString()), e.Mixer.SmartKeys.KeySettings.Keys.OrderBy(int.Parse));
                Assert.All(e.Mixer.SmartKeys.KeySettings.Values, k => Assert.False(k.IsErasable));
                // The mode set on key 3 during the first start is what the second start has to
                // show again.
                e.Mixer.SmartKeys.KeySettings["3"].Mode = SmarKeyMode.pushmacro;
            }

            using (StartedEngine e = new StartedEngine("1000D", root))
            {
                Assert.Equal(8, e.Mixer.SmartKeys.KeySettings.Count);
                Assert.Equal(SmarKeyMode.pushmacro, e.Mixer.SmartKeys.KeySettings["3"].Mode);
            }
        }

        [Fact]
        public void BluetoothStreamingInTheStatusWords_BringsTheBtSourceOnline_ItsGainReachesTheDsp()
        {
            using (StartedEngine e = new StartedEngine("1000D", StartedEngine.NewRoot()))
            {
                Source bt = e.Source("BT");
                // The peer hands these status words to the engine; only the three words set here
                // are non-zero.
                int[] words = new int[40];
                words[24] = 0x10;
                words[25] = 0x09;
                words[27] = 0x01;
                e.Peer.GpioWords = words;
                Assert.NotNull(StartPeer.WaitUntil(() => bt.ConnectionState == SourceConnectionState.online ? "online" : null));

                e.Peer.Clear();
                // Toggling between 3 and 4 guarantees a real change, whatever the starting gain.
                bt.GainValue = bt.GainValue == 3 ? 4 : 3;
                double offset = e.Program.Engine.OffsetManager.SourceGainOffsets[bt];
                // The DSP value is the gain plus the engine's offset for this source, in
                // thousandths of a dB and rounded; for example, a gain of 3 with an offset of 1.5
                // would be sent as 4500.
                Assert.NotNull(e.Peer.WaitFor(p => p.Command == 2 && p.Category == (byte)OxygenProtocolCategory.audio_input && p.Data.SequenceEqual(new[] { (int)Math.Round((bt.GainValue + offset) * 1000) })));
            }
        }

        [Fact]
        public void OutputMode_3000plus_TheOutputEnabledSendsItsGain()
        {
            using (StartedEngine e = new StartedEngine("3000+", StartedEngine.NewRoot()))
            {
                e.Peer.Clear();
                // Switching analog output 1 to twoMono is expected to write 0 to audio_output
                // functions 1 and 2.
                e.Mixer.AudioSettings.InputMode.OutAnalog1Mode_3500 = OxygenEngine.Model.Settings.OutputMode3500OutAnalog.twoMono;

                Assert.NotNull(e.Peer.WaitFor(p => p.Command == 2 && p.Category == (byte)OxygenProtocolCategory.audio_output && p.Function == 1 && p.Data.SequenceEqual(new[] { 0 })));
                Assert.NotNull(e.Peer.WaitFor(p => p.Command == 2 && p.Category == (byte)OxygenProtocolCategory.audio_output && p.Function == 2 && p.Data.SequenceEqual(new[] { 0 })));
            }
        }

        [Theory]
        [InlineData("2000D", 8)]
        [InlineData("3000+", 1)]
        public void ChannelBoardsOfTheVersionReply_LightTheChannelLeds_2000DMenuOnTheLastGainKnobs(string family, int channel)
        {
            byte surfaceChannel = (byte)OxygenProtocolCategory.surface_channel;
            using (StartedEngine e = new StartedEngine(family, StartedEngine.NewRoot()))
            {
                e.Peer.Clear();
                // Pressing a channel's PGM button must be answered for the same channel and
                // function with a type 4 packet, the value SurfaceJobTests calls Led.
                e.Peer.Press(surfaceChannel, channel, (int)OxygenProtocolChannelFunction.button_prg);
                Assert.NotNull(e.Peer.WaitFor(p => p.Command == 2 && p.Category == surfaceChannel && p.Index == channel && p.Function == (short)OxygenProtocolChannelFunction.button_prg && p.Type == 4));

                // Only the 2000D case goes on to the menu check.
                if (family != "2000D")
                    return;
                // Channels 9 to 12 each get enc_gain_press as a button event with value 1, then
                // all four get value 2; the display must then switch to the main menu layout.
                for (int ch = 9; ch <= 12; ch++)
                    e.Peer.SendEvent(surfaceChannel, ch, (int)OxygenProtocolChannelFunction.enc_gain_press, 1, 1);
                for (int ch = 9; ch <= 12; ch++)
                    e.Peer.SendEvent(surfaceChannel, ch, (int)OxygenProtocolChannelFunction.enc_gain_press, 1, 2);
                Assert.NotNull(e.Peer.WaitForDisplay(m => m.Contains("SCREEN_LAYOUT") && m.Contains("menu-main")));
            }
        }

        [Fact]
        public void ProgramSettings_ArgumentsOverrideTheFile_UnknownKeyIsRefused()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "# engine", "product = 3000+", "bridge = 127.0.0.1:4000", "channels = 8" });

            // Arguments override keys from the file, so bridge port 4001 beats 4000, while
            // channels keeps the file's 8. The midi list splits on ';', a ':' gives the starting
            // channel, and a device without one starts at 0.
            ProgramSettings s = ProgramSettings.Read(file, new[] { "bridge=127.0.0.1:4001", "midi=X-Touch-Ext:9; MIDI Mix" });
            Assert.Equal(ProgramSettings.Family3000plus, s.Family);
            Assert.Equal(new[] { "X-Touch-Ext/9", "MIDI Mix/0" }, s.MidiDevices.Select(d => d.Name + "/" + d.StartingChannelID));
            Assert.Equal(4001, s.Bridge.Port);
            Assert.Equal(8, s.Channels);
            // With no file and no arguments, channels falls back to 6.
            Assert.Equal(6, ProgramSettings.Read(null, new string[0]).Channels);

            // A key the reader does not know throws ArgumentException.
            Assert.Throws<ArgumentException>(() => ProgramSettings.Read(file, new[] { "port=1" }));
        }
    }

    /// <summary>
    /// The jobs of a running 3000D engine, driven by surface events from the loopback bridge.
    /// </summary>
    [Collection("Engine")]
    public class SurfaceJobTests : IClassFixture<StartedEngine>
    {
        /// <summary>
        /// Values for building and matching packets: the Write command, and the event and packet
        /// types for buttons, sliders, encoders and LEDs.
        /// </summary>
        private const byte Write = 2, Button = 1, Slider = 2, Encoder = 3, Led = 4;
        /// <summary>
        /// The muted level as it goes on the wire, in thousandths of a dB like every other gain in
        /// these tests.
        /// </summary>
        private static readonly int Muted = (int)(EngineHelper.MutedBLevel * 1000);
        private static readonly byte Channel = (byte)OxygenProtocolCategory.surface_channel;

        private readonly StartedEngine e;

        /// <summary>
        /// xUnit passes in the one StartedEngine shared by all tests of this class, so each test
        /// starts from what ResetChannel1 restores and undoes any further changes it makes.
        /// </summary>
        public SurfaceJobTests(StartedEngine engine)
        {
            this.e = engine;
        }

        private static void Seen(object value, string what)
        {
            Assert.True(value != null, what + ": not seen");
        }

        private bool IsAudioWrite(Dsp.WirePacket p, int value)
        {
            // Matches any single-value write in a category from audio_input upward, except 0xF0.
            return p.Command == Write && p.Category >= (byte)OxygenProtocolCategory.audio_input && p.Category != 0xF0 && p.Data.Count == 1 && p.Data[0] == value;
        }

        private bool IsLed(Dsp.WirePacket p, OxygenProtocolChannelFunction function)
        {
            // Matches an LED write for channel 1 and the given function.
            return p.Command == Write && p.Category == Channel && p.Index == 1 && p.Function == (short)function && p.Type == Led;
        }

        [Fact]
        public void FaderMove_SendsTheDspGain()
        {
            FaderChannel fc = this.e.ResetChannel1();
            fc.Start = true;
            this.e.Peer.Clear();

            // A slider event of -20000 on channel 1's fader stands for -20 dB, which must reach
            // the DSP and become the channel gain.
            this.e.Peer.SendEvent(Channel, 1, (int)OxygenProtocolChannelFunction.fader, Slider, -20000);

            Assert.NotNull(this.e.Peer.WaitFor(p => this.IsAudioWrite(p, -20000)));
            Assert.Equal(-20, fc.Gain);
        }

        [Fact]
        public void OnAndBusButtons_ChangeRoutingAndLeds()
        {
            FaderChannel fc = this.e.ResetChannel1();

            // Switching the channel on routes MIC 1 to PGM at the -10 dB set by ResetChannel1.
            this.e.Peer.Press(Channel, 1, (int)OxygenProtocolChannelFunction.button_onstart);
            Seen(this.e.Peer.WaitFor(p => this.IsAudioWrite(p, -10000)), "routing at -10 dB");
            Seen(this.e.Peer.WaitFor(p => this.IsLed(p, OxygenProtocolChannelFunction.button_onstart)), "ON led");
            Assert.True(fc.Start);

            this.e.Peer.Clear();
            this.e.Peer.Press(Channel, 1, (int)OxygenProtocolChannelFunction.button_prg);
            // A second PGM press turns that bus off, so the route drops to the muted level.
            Seen(this.e.Peer.WaitFor(p => this.IsAudioWrite(p, Muted)), "routing muted");
            Seen(this.e.Peer.WaitFor(p => this.IsLed(p, OxygenProtocolChannelFunction.button_prg)), "PGM led");
            Assert.False(fc.IsBusEnable("PGM"));

            this.e.Peer.Clear();
            this.e.Peer.Press(Channel, 1, (int)OxygenProtocolChannelFunction.button_pfl);
            Seen(StartPeer.WaitUntil(() => fc.Pfl ? "pfl" : null), "PFL on");
            Seen(this.e.Peer.WaitFor(p => this.IsLed(p, OxygenProtocolChannelFunction.button_pfl)), "PFL led");
            double offset;
            // PFL is expected at 0 dB plus the PFL bus offset; TryGetValue leaves the offset at 0
            // when none is stored.
            this.e.Program.Engine.OffsetManager.OutGainOffsets.TryGetValue(this.e.Program.Engine.BusPfl, out offset);
            Seen(this.e.Peer.WaitFor(p => this.IsAudioWrite(p, (int)Math.Round(offset * 1000))), "PFL routing at 0 dB");
            // Pressing PFL again switches it back off and leaves the shared engine as it was.
            this.e.Peer.Press(Channel, 1, (int)OxygenProtocolChannelFunction.button_pfl);
            Seen(StartPeer.WaitUntil(() => fc.Pfl ? null : "off"), "PFL off");
        }

        [Fact]
        public void MonitoringButton_SelectsTheControlRoomBus()
        {
            // The control room's SUB button must select SUB on the speaker, and PGM must select it
            // back while PGM stays the default source.
            this.e.Peer.Press((byte)OxygenProtocolCategory.surface_output, (int)OxygenProtocolIndexOutput.control_room, (int)OxygenProtocolOutputFunction.button_sub);
            Assert.NotNull(StartPeer.WaitUntil(() => this.e.Mixer.MonitoringControlRoom.Speaker.SelectedSource?.Name == "SUB" ? "sub" : null));

            this.e.Peer.Press((byte)OxygenProtocolCategory.surface_output, (int)OxygenProtocolIndexOutput.control_room, (int)OxygenProtocolOutputFunction.button_pgm);
            Assert.NotNull(StartPeer.WaitUntil(() => this.e.Mixer.MonitoringControlRoom.Speaker.SelectedSource?.Name == "PGM" ? "pgm" : null));
            Assert.Equal("PGM", this.e.Mixer.MonitoringControlRoom.Speaker.DefaultSource.Name);
        }

        [Fact]
        public void SnapshotSavedThenLoaded_RestoresTheChannels()
        {
            FaderChannel fc = this.e.ResetChannel1();
            this.e.Mixer.SnapshotSettings.FaderLevel = true;
            this.e.Mixer.SnapshotSettings.BusAssignment = true;

            // A press and release with true saves snapshot 3 to FaderChannel03.json in the root's
            // snapshots folder; with false, the pair loads it.
            this.e.Observer.SnapshotButtonPress(3, true);
            this.e.Observer.SnapshotButtonRelease(3, true);
            Assert.True(File.Exists(Path.Combine(this.e.Root, "snapshots", "FaderChannel03.json")));

            fc.SelectedSourceA = this.e.Source("MIC 2");
            fc.SetBusEnable(this.e.Mixer.Buses["PGM"], false);
            // Source, PGM routing and level are changed after the save, and the load must bring
            // back MIC 1, PGM and -10 dB.
            this.e.Observer.FaderLevelChange(1, -30);

            this.e.Observer.SnapshotButtonPress(3, false);
            this.e.Observer.SnapshotButtonRelease(3, false);

            Assert.Equal("MIC 1", fc.SelectedSourceA.Name);
            Assert.True(fc.IsBusEnable("PGM"));
            Assert.Equal(-10, fc.Gain);
        }

        [Fact]
        public void PanChange_SendsTheBusGainsWithTheBalance()
        {
            FaderChannel fc = this.e.ResetChannel1();
            fc.Start = true;
            this.e.Peer.Clear();

            Source mic = this.e.Source("MIC 1");
            // A balance of 0.5 on MIC 1 at -10 dB gives -10.5 dB on one side and -9.5 dB on the
            // other.
            mic.BalPanValue = 0.5;
            try
            {
                Seen(this.e.Peer.WaitFor(p => this.IsAudioWrite(p, -10500)), "left at -10.5 dB");
                Seen(this.e.Peer.WaitFor(p => this.IsAudioWrite(p, -9500)), "right at -9.5 dB");
            }
            finally
            {
                // Centring the balance again keeps later tests on the shared engine unaffected.
                mic.BalPanValue = 0;
            }
        }

        [Fact]
        public void SourceGainChange_TurnsTheRemoteStripKnob()
        {
            FaderChannel fc = this.e.ResetChannel1();
            // the Remoter's link
            var comm = new OxygenWSClientCommunication("127.0.0.1", 1, this.e.Settings.RemoteWsPort);
            var client = new OxygenRemoteSurfaceClient(comm);
            var gains = new System.Collections.Concurrent.ConcurrentQueue<double>();
            client.GainLevelChange += (channel, level) => { if (channel == 1) gains.Enqueue(level); };
            try
            {
                comm.Start();
                client.Initialize();
                // The test waits up to 10 s for the remote client's socket to the engine's remote
                // port to open before it changes any gain.
                Seen(StartPeer.WaitUntil(() => comm.Status == SocketStatus.Open ? "open" : null, 10000), "remote client connected");

                Source mic = fc.ActiveSource;
                // Toggling between 2 and 3 guarantees a change, and the client must then report
                // the new value for strip 1.
                mic.GainValue = mic.GainValue == 2 ? 3 : 2;
                Seen(StartPeer.WaitUntil(() => gains.Contains(mic.GainValue) ? "gain" : null), "strip 1 gain");
            }
            finally
            {
                client.Dispose();
            }
        }

        [Fact]
        public void EqSwitchedOn_LightsTheChannelEqLed()
        {
            Source mic = this.e.ResetChannel1().ActiveSource;
            try
            {
                mic.Eq.EqMode = OxygenEngine.Model.Eq.EqMode.locked_on;
                // locked_on must light channel 1's EQ LED, seen as a non-zero first data value;
                // unlocked is restored afterwards.
                Seen(this.e.Peer.WaitFor(p => this.IsLed(p, OxygenProtocolChannelFunction.button_eq) && p.Data[0] != 0), "EQ led on");
            }
            finally
            {
                mic.Eq.EqMode = OxygenEngine.Model.Eq.EqMode.unlocked;
            }
        }

        [Fact]
        public void AuxPreFaderMode_SendsTheAuxBusAt0dB_PostFaderAtTheFaderGain()
        {
            FaderChannel fc = this.e.ResetChannel1();
            Bus aux1 = this.e.Mixer.Buses["AUX1"];
            fc.SetBusEnable(aux1, true);
            fc.Start = true;
            double offset;
            // A missing offset counts as 0. Pre-fader sends AUX1 at 0 dB plus the offset,
            // post-fader at the fader's -10 dB plus the offset; with offset 0 those are 0 and
            // -10000.
            this.e.Program.Engine.OffsetManager.OutGainOffsets.TryGetValue(aux1, out offset);
            Source mic = fc.ActiveSource;
            try
            {
                this.e.Peer.Clear();
                mic.AUXOutputMode1 = OutputMode.Pre_fader;
                Seen(this.e.Peer.WaitFor(p => this.IsAudioWrite(p, (int)Math.Round(offset * 1000))), "AUX1 at 0 dB");

                this.e.Peer.Clear();
                mic.AUXOutputMode1 = OutputMode.Post_fader;
                Seen(this.e.Peer.WaitFor(p => this.IsAudioWrite(p, (int)Math.Round((offset - 10) * 1000))), "AUX1 at the fader's -10 dB");
            }
            finally
            {
                mic.AUXOutputMode1 = OutputMode.Post_fader;
            }
        }

        [Fact]
        public void OutputGainSetElsewhere_IsShownByTheOpenOutputPage()
        {
            byte other = (byte)OxygenProtocolCategory.surface_other;
            this.e.Peer.Clear();
            // Two presses of navigation button 1 are expected to open the main menu.
            this.e.Peer.Press(other, 0, (int)OxygenProtocolOtherFunction.button_nav_1);
            this.e.Peer.Press(other, 0, (int)OxygenProtocolOtherFunction.button_nav_1);
            Seen(this.e.Peer.WaitForDisplay(m => m.Contains("menu-main")), "main menu");
            string path = "MAIN";
            // Each step presses an encoder and waits for the display path to grow, down to MAIN /
            // AUDIO / OUTPUTS / ANALOG / PGM. The closing quote in the match keeps a longer path
            // from counting as a shorter one.
            foreach (var step in new[] { Tuple.Create(OxygenProtocolOtherFunction.enc_nav1_press, "AUDIO"), Tuple.Create(OxygenProtocolOtherFunction.enc_nav3_press, "OUTPUTS"), Tuple.Create(OxygenProtocolOtherFunction.enc_nav1_press, "ANALOG"), Tuple.Create(OxygenProtocolOtherFunction.enc_nav1_press, "PGM") })
            {
                path += " / " + step.Item2;
                this.e.Peer.Press(other, 0, (int)step.Item1);
                Seen(this.e.Peer.WaitForDisplay(m => m.Contains(path + "\"")), path);
            }

            // the property that the web API sets
            this.e.Mixer.Outputs.First(o => o.Name == "PGM").GainValue = -5;
            // A gain set on the model must refresh the open page, which then shows -5.0 dB on
            // knob3.
            Seen(this.e.Peer.WaitForDisplay(m => m.Contains("knob3") && m.Contains("-5.0 dB")), "gain -5.0 dB on the page");
        }

        [Fact]
        public void HdmiLayoutChosen_IsShownOnTheHdmiOutput()
        {
            OxygenEngine.Model.Settings.DisplaySettings ds = this.e.Mixer.DisplaySettings;
            this.e.Peer.Clear();

            // FindIndex gives -1 when no page has that template; the display must then show the
            // hdmi-home3 layout.
            ds.HdmiHomePageIndex = ds.HdmiHomePages.FindIndex(p => p.TemplateName == "hdmi-home3");

            Assert.NotNull(this.e.Peer.WaitForDisplay(m => m.Contains("SCREEN_LAYOUT") && m.Contains("\"hdmi-home3\"")));
        }

        [Fact]
        public void MenuNavigation_ShowsPages_AndASettingReachesTheModel()
        {
            FaderChannel fc = this.e.ResetChannel1();
            // Channel 1 starts on the empty source, so the change to MIC 1 made through the menu
            // can be seen.
            fc.SelectedSourceA = this.e.Mixer.Sources.OfType<SourceEmpty>().First();
            this.e.Peer.Clear();

            this.e.Peer.Press(Channel, 1, (int)OxygenProtocolChannelFunction.button_set);
            Assert.NotNull(this.e.Peer.WaitForDisplay(m => m.Contains("SCREEN_LAYOUT") && m.Contains("set")));

            // On the SET page, one right step of navigation encoder 1 followed by a press is
            // expected to select MIC 1 for the channel.
            this.e.Peer.SendEvent((byte)OxygenProtocolCategory.surface_other, 0, (int)OxygenProtocolOtherFunction.enc_nav1_rot_r, Encoder, 1);
            this.e.Peer.Press((byte)OxygenProtocolCategory.surface_other, 0, (int)OxygenProtocolOtherFunction.enc_nav1_press);

            Assert.NotNull(StartPeer.WaitUntil(() => fc.SelectedSourceA.Name == "MIC 1" ? "mic" : null));
        }
    }

    /// <summary>
    /// Remote surfaces are accepted by the token of their web API session and can be kicked.
    /// </summary>
    [Collection("Engine")]
    public class RemoteClientTests
    {
        [Fact]
        public void Token_AcceptedInRange_KickedClientIsRefusedOnItsNextPacket()
        {
            using (Mixer mixer = new Mixer())
            using (SurfaceObserver observer = new SurfaceObserver(mixer))
            {
                var ep = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 40000);
                // Indexes -1, 0 and MaxConnections must all be refused by setting Cancel.
                foreach (int refused in new[] { -1, 0, OxygenProxy.WebSocketConnection.MaxConnections })
                {
                    var e = new System.ComponentModel.CancelEventArgs();
                    observer.RemoteSurfaceClientConnecting(ep, refused, e);
                    Assert.True(e.Cancel);
                }

                var accepted = new System.ComponentModel.CancelEventArgs();
                // Index 5 is accepted and recorded with the address of the endpoint it came from.
                observer.RemoteSurfaceClientConnecting(ep, 5, accepted);
                Assert.False(accepted.Cancel);
                Assert.Equal("127.0.0.1", mixer.SystemState.RemoteSurfaceClients.Single(c => c.Index == 5).IpAddress);

                var activity = new System.ComponentModel.CancelEventArgs();
                observer.RemoteSurfaceClientActivity(ep, 5, activity);
                Assert.False(activity.Cancel);

                // Setting RemoveRemoteSurfaceClient to 5 kicks that client, so its next activity
                // is cancelled and the client list ends up empty.
                mixer.SystemState.RemoveRemoteSurfaceClient = 5;
                observer.RemoteSurfaceClientActivity(ep, 5, activity);
                Assert.True(activity.Cancel);
                Assert.Empty(mixer.SystemState.RemoteSurfaceClients);
            }
        }
    }
}
