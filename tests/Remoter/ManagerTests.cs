using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Oxygen.Tests.Engine.Start;
using OxygenProxy.Models;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using OxygenRemoter;
using OxygenRemoter.Controls;
using OxygenRemoter.Controls.GPIOPanels;
using Xunit;

namespace Oxygen.Tests.Remoter
{
    /// <summary>
    /// A real engine (1000D) on loopback with its stand-ins, as the README starts them: the bridge
    /// and surface stand-in, the engine, the web API stand-in. The engine's remote-surface server
    /// (:26000) and the web API (:5000) have fixed ports.
    /// </summary>
    public class EngineFixture : IDisposable
    {
        /// <summary>
        /// A new temporary folder per fixture holds the engine's settings, snapshots, templates and
        /// logs, so runs do not share saved state; Dispose deletes it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "remoter-engine-" + Guid.NewGuid().ToString("N"));

        public Process Bridge { get; private set; }

        public Process Engine { get; private set; }

        public Process WebApi { get; private set; }

        /// <summary>
        /// If any start throws, Dispose kills whatever had already started before the exception
        /// goes on, because the caller gets no instance it could dispose.
        /// </summary>
        public EngineFixture()
        {
            try
            {
                StartAll();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private void StartAll()
        {
            Directory.CreateDirectory(folder);
            Bridge = Start("MixerInterface.exe", "product=1000D");
            Engine = Start("OxygenEngine.exe", "product=1000D settings=" + Path.Combine(folder, "settings") + " snapshots=" + Path.Combine(folder, "snapshots") +
                " templates=" + Path.Combine(folder, "templates") + " logs=" + Path.Combine(folder, "logs"));
            WebApi = Start("WebApi.exe", string.Empty);

            // Ready when the remote-surface server listens and the web API logs a Remoter in.
            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 250 ms for up to 60 s. A login is attempted only once port 26000 accepts
            // a connection, and both checks must pass in the same round.
            while (!Listening(26000) || !CanConnect())
            {
                if (sw.ElapsedMilliseconds > 60000) throw new TimeoutException("The engine did not start");
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// A true result means the web API answered the admin login with an empty password and
        /// accepted it; the reply itself is discarded.
        /// </summary>
        private static bool CanConnect()
        {
            OxygenProxy.Models.MessageResponse reply;
            string body = "{\"Data\":{\"Username\":\"admin\",\"Password\":\"\"}}";
            return new WebRequestAPI("127.0.0.1", 2000).Send("Login", "POST", body, out reply);
        }

        /// <summary>
        /// A plain TCP connect. A refused connection throws SocketException and reads as not
        /// listening, and the client is closed at once.
        /// </summary>
        private static bool Listening(int port)
        {
            try
            {
                using (TcpClient c = new TcpClient())
                {
                    c.Connect("127.0.0.1", port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Standard input is redirected so that tests can type commands to the bridge. Standard
        /// output is read asynchronously into an empty handler so that the child never blocks on a
        /// full pipe. The working directory is the test output folder, where the executables are
        /// looked up.
        /// </summary>
        private static Process Start(string exe, string args)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo psi = new ProcessStartInfo(mono ? "mono" : path, (mono ? "\"" + path + "\" " : string.Empty) + args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            Process p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            return p;
        }

        /// <summary>
        /// Processes stop in reverse start order, and any that never started are skipped. Errors
        /// are swallowed so that one failure does not stop the others from being killed or the
        /// folder from being deleted.
        /// </summary>
        public void Dispose()
        {
            foreach (Process p in new[] { WebApi, Engine, Bridge })
            {
                if (p == null) continue;
                try { if (!p.HasExited) p.Kill(); }
                catch { }
                p.Dispose();
            }
            try { Directory.Delete(folder, true); }
            catch { }
        }
    }

    /// <summary>
    /// The engine's fixed ports (26000, 5000, 25002/25003, 30000...) are bound by other tests too:
    /// these run alone.
    /// </summary>
    [CollectionDefinition("Remoter engine", DisableParallelization = true)]
    public class RemoterEngineCollection
    {
    }

    [Collection("Remoter engine")]
    public class ManagerTests : IClassFixture<EngineFixture>
    {
        private readonly EngineFixture engine;

        public ManagerTests(EngineFixture engine)
        {
            this.engine = engine;
        }

        /// <summary>
        /// Takes level reports in arrival order and drops those for other channels or levels until
        /// one for channel lies within 0.5 dB of db. It gives up only when no report arrives for 10
        /// s, so the timeout restarts with every report.
        /// </summary>
        private static bool WaitFor(BlockingCollection<Tuple<int, double>> levels, int channel, double db)
        {
            Tuple<int, double> level;
            while (levels.TryTake(out level, 10000))
            {
                if (level.Item1 == channel && Math.Abs(level.Item2 - db) < 0.5) return true;
            }
            return false;
        }

        [Fact]
        public void ConnectsWithTheMixersPasswordAndFadersMoveBothWays()
        {
            // A second Manager shows that a change made by remoter reaches other connected
            // remotes, not just the sender.
            using (Manager remoter = new Manager())
            using (Manager other = new Manager())
            {
                string message;
                Assert.True(remoter.Connect("127.0.0.1", "admin", string.Empty, out message), message);
                Assert.True(other.Connect("127.0.0.1", "admin", string.Empty, out message), message);
                Assert.True(remoter.IsConnected);

                BlockingCollection<Tuple<int, double>> seenByRemoter = new BlockingCollection<Tuple<int, double>>();
                BlockingCollection<Tuple<int, double>> seenByOther = new BlockingCollection<Tuple<int, double>>();
                remoter.Client.FaderLevelChange += (i, db) => seenByRemoter.Add(Tuple.Create(i, db));
                other.Client.FaderLevelChange += (i, db) => seenByOther.Add(Tuple.Create(i, db));

                // A fader moved on the mixer's surface moves the Remoter's strip.
                engine.Bridge.StandardInput.WriteLine("fader 2 -10");
                Assert.True(WaitFor(seenByRemoter, 2, -10), "surface fader not shown");

                // A fader moved on the Remoter moves the channel on the mixer, which every remote shows.
                remoter.FaderLevelChanged(3, -20);
                Assert.True(WaitFor(seenByOther, 3, -20), "remote fader not applied");
            }
        }

        [Fact]
        public void AFaderOfALocalMidiSurfaceMovesTheMixersChannel()
        {
            // Reuses a plugged "MIDI Mix" device if there is one, since the surface is bound by
            // that exact name.
            VirtualMidi.VirtualMidiDevice midiMix = VirtualMidi.VirtualMidiDevices.Find("MIDI Mix") ?? VirtualMidi.VirtualMidiDevices.Plug("MIDI Mix");
            using (Manager remoter = new Manager())
            using (Manager other = new Manager())
            {
                string message;
                Assert.True(remoter.Connect("127.0.0.1", "admin", string.Empty, out message), message);
                Assert.True(other.Connect("127.0.0.1", "admin", string.Empty, out message), message);
                BlockingCollection<Tuple<int, double>> seen = new BlockingCollection<Tuple<int, double>>();
                other.Client.FaderLevelChange += (i, db) => seen.Add(Tuple.Create(i, db));

                // The surface's first strip starts at channel 4; its fader is control 0x13.
                remoter.StartMidiSurfaces(new[] { new MidiSurface() { DeviceName = "MIDI Mix", StartingChannel = 4 } });
                // Control change on MIDI channel 1 (status 0xB0) with value 64, about the middle
                // of the 0–127 range.
                midiMix.Feed(new byte[] { 0xB0, 0x13, 64 });

                // The expected dB comes from the engine's own MIDI-to-gain conversion of 64, and
                // the 0.5 dB tolerance in WaitFor absorbs rounding.
                Assert.True(WaitFor(seen, 4, OxygenEngine.Model.EngineHelper.GetGaindBFromFaderMidiValue(64)), "MIDI fader not applied");
            }
        }

        [Fact]
        public void ALocalMidiSurfaceFollowsTheMixersBusKeysAndFaders()
        {
            // A unique name, so the surface binds to this device and not to one left behind by
            // another test.
            VirtualMidi.VirtualMidiDevice xTouch = VirtualMidi.VirtualMidiDevices.Plug("X-Touch-Ext " + Guid.NewGuid().ToString("N"));
            using (Manager remoter = new Manager())
            {
                string message;
                Assert.True(remoter.Connect("127.0.0.1", "admin", string.Empty, out message), message);
                remoter.StartMidiSurfaces(new[] { new MidiSurface() { DeviceName = xTouch.Name, StartingChannel = 1 } });
                // Messages sent so far, such as the surface's start-up state, are skipped by the
                // checks below, so only replies to the commands count.
                int sent = xTouch.SentMessages.Count;

                // PGM of channel 1 on the mixer's surface lights the PGM key of strip 1 (note 0x10).
                engine.Bridge.StandardInput.WriteLine("pgm 1");
                // 0x90 is a note-on on MIDI channel 1 and velocity 0x7F marks the lit key. The
                // assertion fails if no matching message turns up within 10 s.
                Assert.NotNull(StartPeer.WaitUntil(() => xTouch.SentMessages.Skip(sent).FirstOrDefault(m => m.SequenceEqual(new byte[] { 0x90, 0x10, 0x7F })), 10000));

                // A fader moved on the mixer's surface moves motor fader 5 (control 0x4A).
                engine.Bridge.StandardInput.WriteLine("fader 5 -15");
                // The expected value comes from the engine's dB-to-fader conversion of -15, cast
                // to a MIDI data byte.
                byte level = (byte)OxygenEngine.Model.EngineHelper.GetFaderMidiValueFromdB(-15);
                Assert.NotNull(StartPeer.WaitUntil(() => xTouch.SentMessages.Skip(sent).FirstOrDefault(m => m.SequenceEqual(new byte[] { 0xB0, 0x4A, level })), 10000));
            }
        }

        [Fact]
        public void AMonitoringSourceButtonSelectsTheSourceOnTheMixer()
        {
            using (Manager remoter = new Manager())
            {
                string message;
                Assert.True(remoter.Connect("127.0.0.1", "admin", string.Empty, out message), message);
                ManualResetEventSlim subLit = new ManualResetEventSlim();
                remoter.Client.ButtonMonitoringStudioOutputChange += (f, c, s) =>
                {
                    // Only the SUB button turning on counts; other studio-output LED changes are
                    // ignored.
                    if (f == OxygenEngine.Plugins.OxygenProtocolOutputFunction3000plusLed.button_sub && s == OxygenEngine.Model.ButtonLedState.on) subLit.Set();
                };

                remoter.MonitoringButton(OxygenRemoter.Common.MixersModel.MixerType.Studio, OxygenEngine.Plugins.OxygenProtocolOutputFunction3000plusButton.button_sub);

                Assert.True(subLit.Wait(10000), "studio SUB not selected");
            }
        }

        [Fact]
        public void AGPIThatTheBridgeReportsLightsTheGPIOPanel()
        {
            using (Manager remoter = new Manager())
            using (O1KGPIOPanel panel = new O1KGPIOPanel())
            {
                // Set before Connect; the assertion after Connect expects the panel's GPIO to be
                // filled in by then.
                remoter.GPIOPanel = panel;
                string message;
                Assert.True(remoter.Connect("127.0.0.1", "admin", string.Empty, out message), message);
                Assert.NotNull(panel.GPIO);
                GPIOLed gpi = (GPIOLed)panel.Controls["gpiTelco"];
                // The LED starts off, so an on state later can only come from the bridge command.
                Assert.False(gpi.LedOn);

                // GPI 1A (word 8 of a 1000D bridge's GPIO status); the window's timer asks again and again.
                engine.Bridge.StandardInput.WriteLine("gpio 8 on");
                try
                {
                    Stopwatch sw = Stopwatch.StartNew();
                    // RefreshGPIO is called here by hand every 250 ms for up to 15 s, in place of
                    // the timer.
                    while (!gpi.LedOn && sw.ElapsedMilliseconds < 15000)
                    {
                        Thread.Sleep(250);
                        remoter.RefreshGPIO();
                    }
                    Assert.True(gpi.LedOn, "GPI not shown");
                }
                finally
                {
                    // The GPI is switched off again even when the test fails, because the bridge
                    // is shared with the other tests of the class.
                    engine.Bridge.StandardInput.WriteLine("gpio 8 off");
                }
            }
        }

        [Fact]
        public void AMacroCommandIsSavedOnTheMixer()
        {
            using (Manager remoter = new Manager())
            {
                string message;
                Assert.True(remoter.Connect("127.0.0.1", "admin", string.Empty, out message), message);

                // A device that the commands can address, added on the mixer as its web pages do.
                NetworkRemoteDevice playout = new NetworkRemoteDevice("Playout", "127.0.0.1", 9000);
                SmartKeyEntityRemoteDevice entity = SmartKeysManager.RemoteDeviceToEntity(playout);
                entity.Guid = string.Empty;
                MessageResponse reply;
                // The request carries the Manager's own API token, so the device is added within
                // the Manager's logged-in session.
                string body = JsonConvert.SerializeObject(new MessageRequestRemoteDevice() { Token = remoter.Api.Token, Data = entity });
                Assert.True(remoter.Api.Send("RemoteDevices", "POST", body, out reply), reply.Message);

                // The device is read back from the mixer, so the command below holds the Guid that
                // the mixer stored.
                IRemoteDevice device = Assert.Single(remoter.GetRemoteDevices(), d => d.Name == "Playout");
                TcpCommand command = new TcpCommand() { Name = "Start", Parameters = "PLAY", Device = device };
                Assert.True(remoter.SaveMacroCommand(new SmartKeyEntityMacro() { Name = "Show" }, command, out message), message);

                // The macro is read back from the mixer, not taken from the local object, so the
                // asserts check what was stored.
                SmartKeyEntityMacro saved = Assert.Single(remoter.GetMacros(), m => m.Name == "Show");
                SmartKeyEntityCommand held = Assert.Single(saved.Commands);
                Assert.Equal("TcpCommand", held.TypeName);
                Assert.Equal(device.Guid, held.DeviceGuid);
                Assert.Equal("PLAY", held.Properties["Parameters"].ToString());
            }
        }

        [Fact]
        public void AWrongPasswordIsRefusedWithTheMixersMessage()
        {
            using (Manager remoter = new Manager())
            {
                string message;
                Assert.False(remoter.Connect("127.0.0.1", "admin", "not-the-password", out message));
                Assert.Contains("Wrong username or password", message);
                // A failed login leaves no Client at all, not a disconnected one.
                Assert.Null(remoter.Client);
            }
        }

        [Fact]
        public void ALinkWithoutAValidTokenIsRefused()
        {
            // A 3 s ConnectTimeout keeps the refused attempt short.
            using (Manager remoter = new Manager() { ConnectTimeout = 3000 })
            {
                string message;
                // Opens the link with -1 as its token, which the engine is expected to refuse.
                Assert.False(remoter.Open("127.0.0.1", -1, out message));
                Assert.False(remoter.IsConnected);
                Assert.Null(remoter.Client);
            }
        }
    }
}
