/*
 * Integration tests of the menu display. The constructor sets static SystemHelper options and
 * builds the UDP engine link, engine, mixer and surface observer. It then copies the engine's
 * buses into the mixer, adds the fader channels, and last attaches a MenuDisplay to the observer's
 * DisplayManager. Tests press buttons and turn knobs on the observer, then check the menu's
 * current page, the mixer model, or the JSON the menu sent to the renderer socket, which
 * RendererReceived drains. One test routes raw MIDI bytes from a virtual device through a surface
 * object into the same observer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MidiDevices.InterfaceWrapper;
using OxygenEngine;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay;
using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Midi;
using OxygenProxy.Logger;
using OxygenUpdater;
using VirtualMidi;
using Xunit;

namespace Oxygen.Tests.Engine.Display
{
    /// <summary>
    /// The menu display wired as the engine start wires it (1000D engine, mixer, surface observer, display manager)
    /// and driven through the surface observer as the surface drives it: home button, knob turns and presses.
    /// The renderer is a socket on the loopback.
    /// </summary>
    [Collection("Engine")]
    public class MenuDisplayTests : IDisposable
    {
        /// <summary>
        /// Used both for the static SystemHelper channel count and for the fader channels 1 to 6
        /// added to the mixer.
        /// </summary>
        private const int Channels = 6;

        /// <summary>
        /// A temp folder unique to each test instance; it is handed to SystemHelper and to the
        /// menu, and deleted recursively in Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "menu-display-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The menu is built with this socket's port and sends its display updates here; nothing
        /// replies to them.
        /// </summary>
        private readonly UdpClient renderer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        /// <summary>
        /// Its endpoint is given to the engine's UDP link, paired with a freshly probed free port.
        /// </summary>
        private readonly UdpClient bridge = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly OxygenUpdCommunication udp;
        private readonly TaltavioDSPEngine1000D engine;
        private readonly Mixer mixer;
        private readonly SurfaceObserver observer;
        private readonly MenuDisplay menu;

        public MenuDisplayTests()
        {
            Directory.CreateDirectory(this.folder);
            // These statics are process-wide. The Engine collection keeps the tests that set them
            // from running in parallel.
            SystemHelper.MixerVersion.Product = Product.Bridge_AES3_Dante8x8;
            SystemHelper.MixerVersion.ChannelCount = Channels;
            SystemHelper.QmlGUI = true;
            SystemHelper.AdditionalFoldersRootPath = this.folder;

            this.udp = new OxygenUpdCommunication((IPEndPoint)this.bridge.Client.LocalEndPoint, new IPEndPoint(IPAddress.Loopback, FreeUdpPort()));
            this.udp.Start();
            this.engine = new TaltavioDSPEngine1000D(this.udp);
            this.mixer = new Mixer();
            this.observer = new SurfaceObserver(this.mixer);
            // Initialize is handed the observer, so the engine reports to the same object the
            // tests drive.
            this.engine.Initialize(48000, Channels, this.observer, new EngineSettings());
            // The engine's buses are copied into the mixer, keyed by Guid, and for the N-1 buses
            // by name.
            foreach (Bus bus in this.engine.AvailableBuses)
                this.mixer.Buses[bus.Guid] = bus;
            foreach (BusNMinusOne bus in this.engine.AvailableBusesNMinusOne)
                this.mixer.BusesNMinusOne[bus.Name] = bus;
            // Channels are numbered from 1, matching the key the tests use in FaderChannels[1].
            for (int i = 1; i <= Channels; i++)
                this.mixer.AddFaderChannel(i, false);
            this.mixer.InitMonitoring();

            int port = ((IPEndPoint)this.renderer.Client.LocalEndPoint).Port;
            this.menu = new MenuDisplay("127.0.0.1", port, this.folder, DisplayOutput.local_usb, true);
            // The menu is initialized with the mixer only after the mixer holds its buses,
            // channels and monitoring.
            this.observer.DisplayManager = new DisplayManager(new List<IDisplay>() { this.menu });
            this.menu.Initialize(this.mixer);
        }

        public void Dispose()
        {
            // The menu and engine are disposed before the UDP link and mixer they use. The sockets
            // are closed before the folder is deleted.
            this.menu.Dispose();
            this.engine.Dispose();
            this.udp.Dispose();
            this.mixer.Dispose();
            this.renderer.Close();
            this.bridge.Close();
            Directory.Delete(this.folder, true);
        }

        /// <summary>
        /// Binds port 0 on loopback, reads the port the system picked, and frees it at the end of
        /// the using block.
        /// </summary>
        private static int FreeUdpPort()
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        /// <summary>
        /// Two home presses bring the menu from its start page to the main menu root, or to the
        /// access-code page when a code is enabled.
        /// </summary>
        private void OpenMainMenu()
        {
            this.observer.ButtonMenuHomePress();
            this.observer.ButtonMenuHomePress();
        }

        /// <summary>
        /// What the renderer received since the last call, without blanks
        /// </summary>
        private string RendererReceived()
        {
            StringBuilder sb = new StringBuilder();
            // Each Receive blocks at most 300 ms, so the loop below ends with a SocketException
            // once no datagram arrives for that long.
            this.renderer.Client.ReceiveTimeout = 300;
            try
            {
                IPEndPoint from = null;
                while (true)
                    sb.Append(Encoding.UTF8.GetString(this.renderer.Receive(ref from)));
            }
            catch (SocketException)
            {
            }
            // Whitespace is stripped so the JSON can be matched regardless of formatting. Every
            // call also drains the socket, so the next call sees only later updates.
            return new string(sb.ToString().Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        [Fact]
        public void SetPageConfirmsTheChosenSourceAndShowsItWhenReopened()
        {
            // Cleared so the last assert sees only errors logged during this test.
            EngineLogger.LastError = string.Empty;
            this.observer.ButtonSetPress(1);
            SetPage page = Assert.IsAssignableFrom<SetPage>(this.menu.CurrentPage);

            // One knob step moves the source wheel and the press confirms it. The chosen source is
            // what the mixer then holds on channel 1.
            this.observer.KnobRight(1);
            this.observer.KnobPress(1);
            Source chosen = this.mixer.FaderChannels[1].SelectedSourceA;
            Assert.Same(chosen, page.Source);

            this.observer.ButtonMenuEscPress();
            // Drains the updates from the first visit, so the assert below sees only what
            // reopening the page sends.
            this.RendererReceived();
            this.observer.ButtonSetPress(1);
            int index = this.mixer.Sources.IndexOf(chosen);
            // The wheel's saved value is the source's position in mixer.Sources; for example, 2 if
            // the chosen source is third in that list.
            Assert.Contains("\"id\":\"wheel1\",\"property\":\"savedValue\",\"value\":" + index, this.RendererReceived());
            // An error mentioning SetEqEnableLed logged on this path would fail the test.
            Assert.DoesNotContain("SetEqEnableLed", EngineLogger.LastError);
        }

        [Fact]
        public void InputModeWheelIsConfirmedByTheModel()
        {
            this.OpenMainMenu();
            // From the main menu, three presses of knob 1 lead to the input-mode page.
            this.observer.KnobPress(1);
            this.observer.KnobPress(1);
            this.observer.KnobPress(1);
            Assert.IsType<InputModePage1000>(this.menu.CurrentPage);

            this.RendererReceived();
            this.observer.KnobRight(1);
            this.observer.KnobPress(1);
            // One step right and a press set twoMono in the model, and the renderer is told that
            // the confirmed wheel index is 1.
            Assert.Equal(InputModeStereo1_2Mono_2Telco_2Mic.twoMono, this.mixer.AudioSettings.Line1Mode_1k2k);
            Assert.Contains("\"id\":\"wheel1\",\"property\":\"savedValue\",\"value\":1", this.RendererReceived());
        }

        [Fact]
        public void WheelOnSettingsPageChangesTheModelWhenPressed()
        {
            this.OpenMainMenu();
            Assert.IsType<MainMenuRootPage>(this.menu.CurrentPage);

            // Two presses of knob 3 lead from the main menu to the access-code page.
            this.observer.KnobPress(3);
            this.observer.KnobPress(3);
            Assert.IsType<AccessCodePage>(this.menu.CurrentPage);

            // Turning knob 4 already sets min10; the press that follows moves the timeout on to
            // min30.
            this.observer.KnobRight(4);
            Assert.Equal(AccessCodeTimeout.min10, this.mixer.AccessCode.TimeoutMinutes);

            this.observer.KnobPress(4);
            Assert.Equal(AccessCodeTimeout.min30, this.mixer.AccessCode.TimeoutMinutes);

            this.observer.ButtonMenuEscPress();
            // Escape returns to the parent page, checked by its name.
            Assert.Equal("GENERAL SET.", this.menu.CurrentPage.PageName);
        }

        [Fact]
        public void KnobConfirmedValueReachesTheModelWhileThePressOpensTheSlotPage()
        {
            this.OpenMainMenu();
            this.observer.KnobPress(3);
            this.observer.KnobPress(4);
            Assert.IsType<LightAndDisplayPage>(this.menu.CurrentPage);

            RangeValue dimmer = this.mixer.ColorSettings.VuMeterDimmer;
            double before = this.mixer.ColorSettings.VuMeterDimmerValue;
            // A step of 0 or less is taken as 1.
            double step = dimmer.Step > 0 ? dimmer.Step : 1;
            // The direction keeps the step inside the range. With value 100, step 1 and maximum
            // 100, 101 would exceed the maximum, so the knob turns left and 99 is expected.
            bool up = before + step <= dimmer.MaxValue;
            if (up)
                this.observer.KnobRight(4);
            else
                this.observer.KnobLeft(4);
            // Compared to 6 decimal places, since the values are doubles.
            Assert.Equal(up ? before + step : before - step, this.mixer.ColorSettings.VuMeterDimmerValue, 6);

            // Pressing the same knob opens the energy-saving page; the value has already reached
            // the model.
            this.observer.KnobPress(4);
            Assert.IsType<LightAndDisplayEnergySavingPage>(this.menu.CurrentPage);
        }

        [Fact]
        public void ProtectedPageOpensOnlyWithTheAccessCode()
        {
            // With a code set and enabled, opening the main menu first shows the code input page.
            this.mixer.AccessCode.Code1 = "1200";
            this.mixer.AccessCode.Enable = true;

            this.OpenMainMenu();
            Assert.IsType<AccessCodeInputPage>(this.menu.CurrentPage);

            this.observer.KnobRight(1);
            // After one knob-1 step and a press, the code page is still open.
            this.observer.KnobPress(1);
            Assert.IsType<AccessCodeInputPage>(this.menu.CurrentPage);

            this.observer.KnobRight(2);
            this.observer.KnobRight(2);
            // After two steps on knob 2, the press opens the main menu and the access code counts
            // as not yet timed out.
            this.observer.KnobPress(2);
            Assert.IsType<MainMenuRootPage>(this.menu.CurrentPage);
            Assert.False(this.mixer.AccessCode.IsTimeOutElapsed());
        }

        [Fact]
        public void XTouchCompactTurnsMenuKnob1WithItsSecondTopEncoderOnly()
        {
            // The GUID suffix keeps the virtual device name unique. For this name, the factory has
            // to return the surface class the test casts to.
            VirtualMidiDevice device = VirtualMidiDevices.Plug("X-TOUCH COMPACT " + Guid.NewGuid().ToString("N"));
            using (XTouchCompactSurface surface = (XTouchCompactSurface)MidiSurfaceFactory.CreateMidiSurface(new MidiDeviceData() { Name = device.Name }))
            {
                // Surface input is routed into the same observer that drives the menu.
                surface.Initialize(this.observer);
                this.OpenMainMenu();
                this.observer.KnobPress(1);
                this.observer.KnobPress(1);
                this.observer.KnobPress(1);
                Assert.IsType<InputModePage1000>(this.menu.CurrentPage);

                // top encoder 1 (control 0x12) is no menu knob; top encoder 2 (0x13) turns knob 1 one step, button 2 (note 0x09) presses it
                device.Feed(new byte[] { 0xB0, 0x12, 1 });
                device.Feed(new byte[] { 0xB0, 0x13, 2 });
                device.Feed(new byte[] { 0x90, 0x09, 0x7F });
                // This is the same value that one KnobRight(1) step gives in
                // InputModeWheelIsConfirmedByTheModel.
                Assert.Equal(InputModeStereo1_2Mono_2Telco_2Mic.twoMono, this.mixer.AudioSettings.Line1Mode_1k2k);
            }
        }
    }
}
