/*
 * The Remoter's main window: a borderless window with its own title bar (move, connection,
 * brightness, link state, MIDI surfaces, about, minimize, exit), one strip per mixer channel,
 * the Monitor panel and, for a mixer that gives its GPIO state, the GPIO panel under it. It connects
 * through Manager with the login saved in Settings, shows the mixer's state that Manager's client
 * reports, and turns the strips' and the Monitor's presses into Manager's actions. A timer blinks
 * the leds, moves the counters on and asks for the GPIO state every second.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalvoRo;
using GalvoRo.Logger;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Surface;
using OxygenProxy.Models;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using OxygenRemoter.Common.MixersModel;
using OxygenRemoter.Controls;
using OxygenRemoter.Controls.GPIOPanels;
using EngineLedState = OxygenEngine.Model.ButtonLedState;

namespace OxygenRemoter
{
    /// <summary>
    /// Call Initialize before the form is shown: it loads the settings that Connect reads, and it
    /// hooks Connect to Shown when ConnectAtStartup is set.
    /// </summary>
    public class FrmMain : Form
    {
        #region Fields

        private readonly Settings settings = new Settings();
        private readonly Manager manager = new Manager();
        /// <summary>
        /// Keyed by the channel index that the mixer reports. Strip fills it lazily, and it is
        /// emptied on Disconnect or entry by entry through RemoveStrip.
        /// </summary>
        private readonly Dictionary<int, ChannelStrip> strips = new Dictionary<int, ChannelStrip>();
        /// <summary>
        /// Null until the first Connect. It is also the object whose fader list SaveSettings writes
        /// back into the settings.
        /// </summary>
        private MixerConfig mixer = null;
        /// <summary>
        /// Point.Empty means no drag is in progress.
        /// </summary>
        private Point dragStart = Point.Empty;
        /// <summary>
        /// UTC time of the last GPIO request. MinValue makes the first tick after connecting ask at
        /// once.
        /// </summary>
        private DateTime gpioRead = DateTime.MinValue;
        /// <summary>
        /// Records whether the window has been grown for the GPIO panel, so ShowGPIOPanel adds or
        /// removes the panel's height only once.
        /// </summary>
        private bool gpioShown = false;

        private System.Windows.Forms.Panel pnlTop;
        private OxygenControlsLibrary.Controls.Label lblTitle;
        private MixerFormButton btnMove, btnConfig, btnBrightness, btnStream, btnSurfaces, btnAbout, btnMinimize, btnExit;
        private FlowLayoutPanel pnlStrips;
        private Monitor monitor;
        private O1KGPIOPanel gpioPanel;
        private ContextMenuStrip mnuMacros;
        private Timer tmrRefresh;

        #endregion Fields

        #region Constructors

        public FrmMain()
        {
            InitializeComponent();
            // The GPIO panel is created in InitializeComponent, so it can only be handed to
            // manager after that call.
            manager.GPIOPanel = gpioPanel;
            manager.AddLog += (t, l) => LoggerEngine.Instance.AppendLog(l, t);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Loads the settings, places the window and connects when the settings say so.
        /// </summary>
        public bool Initialize()
        {
            settings.Load(ApplicationInfo.Instance.SettingsFile);
            // The saved position is used only when a window of this size at that position would be
            // visible; otherwise the designer's CenterScreen stays.
            if (settings.WindowLocation != Point.Empty && Forms.IsWindowVisible(new Rectangle(settings.WindowLocation, this.Size)))
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = settings.WindowLocation;
            }

            Size area;
            // The width is capped at the working area, e.g. an 1100-pixel window on a
            // 1024-pixel-wide area becomes 1024 wide.
            if (Forms.GetScreenWorkingArea(this, out area) && this.Width > area.Width) this.Width = area.Width;

            // Connecting waits for Shown, so the window and its handle exist for message boxes and
            // for Ui's BeginInvoke.
            if (settings.ConnectAtStartup) this.Shown += (s, e) => Connect();
            return true;
        }

        #endregion Public Methods

        #region Connection

        private void Connect()
        {
            // The old connection is dropped first, so strips and Monitor state from a previous
            // mixer never mix with the new one.
            Disconnect();

            // The saved mixer config is preferred. Otherwise a bare config holding only the saved
            // IP is used, and without an IP nothing happens.
            mixer = settings.GetMixer() ?? new MixerConfig() { IpAddress = settings.MixerIpAddress };
            if (string.IsNullOrEmpty(mixer.IpAddress)) return;

            string message;
            // manager.Connect returns only when done, so the wait cursor covers the time the UI
            // thread is held.
            this.Cursor = Cursors.WaitCursor;
            bool connected = manager.Connect(mixer.IpAddress, mixer.Username, mixer.Password, out message);
            this.Cursor = Cursors.Default;
            if (!connected)
            {
                MessageBox.Show(this, "Connection to " + mixer.IpAddress + " failed: " + message, Program.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            monitor.FullBrightness = mixer.UseFullBrightness;
            btnBrightness.Image = mixer.UseFullBrightness ? OxygenRemoterCore.Properties.Resources.BrighnessOn : OxygenRemoterCore.Properties.Resources.BrighnessOff;
            lblTitle.Text = Program.AppInstance + " - " + (string.IsNullOrEmpty(mixer.Alias) ? mixer.IpAddress : mixer.Alias);
            // The client's events are hooked only after a successful connect. Strips then appear
            // as the client reports channels.
            AttachClient(manager.Client);
            // The GPIO panel is shown right away when the connect has already filled the panel's
            // GPIO state.
            ShowGPIOPanel(gpioPanel.GPIO != null);
            manager.StartMidiSurfaces(settings.SurfaceConfig.MidiSurfaces);
        }

        private void Disconnect()
        {
            manager.Disconnect();
            // Strips are disposed as well as removed, and the dictionary is cleared so that Strip
            // builds fresh ones on the next connect.
            foreach (ChannelStrip strip in strips.Values) strip.Dispose();
            strips.Clear();
            pnlStrips.Controls.Clear();
            monitor.Reset();
            ShowGPIOPanel(false);
            lblTitle.Text = Program.AppInstance;
        }

        /// <summary>
        /// Shows the GPIO panel of a mixer that gives its GPIO state under the Monitor, the window
        /// growing by the panel's height.
        /// </summary>
        private void ShowGPIOPanel(bool show)
        {
            // Repeated calls with the same value are ignored, so the height is never added or
            // removed twice.
            if (gpioShown == show) return;
            gpioShown = show;
            // For example, a 616-high client area and a 100-high panel give 716 when shown and 616
            // again when hidden.
            this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + (show ? gpioPanel.Height : -gpioPanel.Height));
            // The panel is centred under the Monitor and its bottom edge sits on the bottom of the
            // new client area.
            gpioPanel.Location = new Point(monitor.Left + (monitor.Width - gpioPanel.Width) / 2, this.ClientSize.Height - gpioPanel.Height);
            gpioPanel.Visible = show;
        }

        private void Ui(MethodInvoker action)
        {
            // Client events are marshalled to the UI thread. They are dropped while there is no
            // handle or once the form is disposed, and InvalidOperationException covers a handle
            // destroyed between the check and the call.
            if (this.IsDisposed || !this.IsHandleCreated) return;
            try { this.BeginInvoke(action); }
            catch (InvalidOperationException) { }
        }

        private static ButtonLedState LedState(EngineLedState state)
        {
            // blink maps to BlinkSlow, blink_fast to BlinkFast, off to Off, and every other state
            // to On.
            return state == EngineLedState.blink ? ButtonLedState.BlinkSlow : state == EngineLedState.blink_fast ? ButtonLedState.BlinkFast :
                state == EngineLedState.off ? ButtonLedState.Off : ButtonLedState.On;
        }

        private static Color LedColor(Color c, EngineLedState state)
        {
            // An off led is drawn black whatever colour the mixer sends; any other state keeps the
            // colour.
            return state == EngineLedState.off ? Color.FromArgb(0, 0, 0) : c;
        }

        /// <summary>
        /// Shows the mixer's state that the remote-surface client reports.
        /// </summary>
        private void AttachClient(OxygenRemoteSurfaceClient client)
        {
            if (client == null) return;

            // Strip(i) creates the strip the first time a channel is mentioned, so any of these
            // events can add a strip.
            client.ButtonOnStartChange += (i, c, s) => Ui(() => Strip(i).SetLed("ON", c, LedState(s)));
            client.ButtonPFLChange += (i, c, s) => Ui(() => Strip(i).SetLed("PFL", c, LedState(s)));
            client.ButtonPGMChange += (i, c, s) => Ui(() => Strip(i).SetLed("PGM", c, LedState(s)));
            client.ButtonSUBChange += (i, c, s) => Ui(() => Strip(i).SetLed("SUB", c, LedState(s)));
            client.ButtonAUX1Change += (i, c, s) => Ui(() => Strip(i).SetLed("AUX1", c, LedState(s)));
            client.ButtonAUX2Change += (i, c, s) => Ui(() => Strip(i).SetLed("AUX2", c, LedState(s)));
            client.ButtonEQChange += (i, c, s) => Ui(() => Strip(i).SetLed("EQ", c, LedState(s)));
            client.ButtonF1Change += (i, c, s) => Ui(() => Strip(i).SetLed("F1", c, LedState(s)));
            client.ButtonCHbChange += (i, c, s) => Ui(() => Strip(i).SetLed("CHB", c, LedState(s)));
            client.FaderColorChange += (i, c, s) => Ui(() => Strip(i).SetFaderColor(LedColor(c, s)));
            client.FaderLevelChange += (i, db) => Ui(() => Strip(i).SetFaderLevel(db));
            client.GainLevelChange += (i, db) => Ui(() => Strip(i).SetGain(db));
            client.ChannelVumeterChange += (i, l, r) => Ui(() => Strip(i).SetVu(l, r));
            // A refresh request only makes sure the strip exists.
            client.ChannelRefreshRequest += i => Ui(() => Strip(i));
            // Removal runs on the UI thread like the other events, through Ui.
            client.ChannelRemoveRequest += i => Ui(() => RemoveStrip(i));

            client.ButtonMonitoringStudioOutputChange += (f, c, s) => Ui(() => SetMonitoringLed(MixerType.Studio, f, LedColor(c, s), LedState(s)));
            client.ButtonMonitoringControlRoomOutputChange += (f, c, s) => Ui(() => SetMonitoringLed(MixerType.ControlRoom, f, LedColor(c, s), LedState(s)));
            client.MonitoringGainChange += (o, db) => Ui(() => SetMonitoringGain(o, db));
            // A counter for any output other than studio is shown as the control-room counter.
            client.CounterMonitoringStudioOutputChange += (o, running, time) => Ui(() =>
            {
                if (o == OxygenProtocolIndexOutput.studio) { monitor.StudioCounterRunning = running; monitor.StudioCounterTime = time; }
                else { monitor.ControlRoomCounterRunning = running; monitor.ControlRoomCounterTime = time; }
            });
            // The function is turned into a 1-based number: Talkback1 gives 1 and the value one
            // above it gives 2. SetTalkBackLed ignores numbers outside 1 to 4.
            client.ButtonTalkBackChange += (f, c, s) => Ui(() => SetTalkBackLed((int)f - (int)OxygenProtocolOtherFunction.Talkback1 + 1, LedColor(c, s)));
            // The snapshot functions use the same 1-based numbering from Snapshot1, and
            // SetSnapshotLed accepts 1 to 4.
            client.ButtonSnapshotChange += (f, c, s) => Ui(() => SetSnapshotLed((int)f - (int)OxygenProtocolOtherFunction3000plusLed.Snapshot1 + 1, LedColor(c, s)));
            client.ButtonSmartkeyChange += (i, c, s) => Ui(() => monitor.SetSmartKeyColor(i, LedColor(c, s)));
            client.ButtonBluetoothChange += (f, c, s) => Ui(() => monitor.BluetoothColor = LedColor(c, s));
            client.ButtonTelephoneChange += (f, c, s) => Ui(() => monitor.TelephoneColor = LedColor(c, s));
            client.BusVumeterChange += (bus, l, r) => Ui(() => monitor.SetVuMeter(bus, l, r));
        }

        #endregion Connection

        #region Strips

        /// <summary>
        /// The strip of a channel, made (with its saved name and state) when the mixer first
        /// reports the channel.
        /// </summary>
        private ChannelStrip Strip(int index)
        {
            ChannelStrip strip;
            if (strips.TryGetValue(index, out strip)) return strip;

            // The saved fader config for this index is used when there is one. A new one is added
            // to the mixer's list so that SaveSettings keeps it; when mixer or its Faders list is
            // null, the strip still works but its config is not stored.
            FaderConfig config = mixer?.Faders?.FirstOrDefault(f => f.Index == index);
            if (config == null)
            {
                config = new FaderConfig(index);
                mixer?.Faders?.Add(config);
            }

            strip = new ChannelStrip(config);
            strip.ButtonChange += Strip_ButtonChange;
            strip.FaderMoved += (s, db) => manager.FaderLevelChanged(s.Index, db);
            strip.GainMoved += (s, db) => manager.GainValueChanged(s.Index, db);
            // Each change to a strip's config is saved to the settings file at once.
            strip.ConfigChanged += (s, e) => SaveSettings();
            strips[index] = strip;

            pnlStrips.SuspendLayout();
            pnlStrips.Controls.Add(strip);
            // Each strip's position is the number of keys below its index, which sorts the panel
            // by channel. For example, with strips 1 and 3 present, adding 2 gives 1→0, 2→1, 3→2.
            foreach (ChannelStrip s in strips.Values.OrderBy(x => x.Index)) pnlStrips.Controls.SetChildIndex(s, strips.Keys.Count(k => k < s.Index));
            pnlStrips.ResumeLayout();
            return strip;
        }

        private void RemoveStrip(int index)
        {
            ChannelStrip strip;
            // An index without a strip is ignored.
            if (!strips.TryGetValue(index, out strip)) return;
            strips.Remove(index);
            pnlStrips.Controls.Remove(strip);
            strip.Dispose();
        }

        private void Strip_ButtonChange(ChannelStrip strip, string button, bool pressed)
        {
            // F1 is forwarded on both press and release. Every other button is forwarded only on
            // press, and unknown names are ignored.
            if (button == "F1")
            {
                if (pressed) manager.F1Pressed(strip.Index);
                else manager.F1Released(strip.Index);
                return;
            }
            if (!pressed) return;

            switch (button)
            {
                case "ON": manager.OnStartPressed(strip.Index); break;
                case "PFL": manager.PFLPressed(strip.Index); break;
                case "PGM": manager.PgmPressed(strip.Index); break;
                case "SUB": manager.SubPressed(strip.Index); break;
                case "AUX1": manager.Aux1Pressed(strip.Index); break;
                case "AUX2": manager.Aux2Pressed(strip.Index); break;
                case "EQ": manager.EqPressed(strip.Index); break;
                case "CHB": manager.ChBPressed(strip.Index); break;
            }
        }

        #endregion Strips

        #region Monitor

        private void SetMonitoringLed(MixerType output, OxygenProtocolOutputFunction3000plusLed function, Color c, ButtonLedState state)
        {
            bool studio = output == MixerType.Studio;
            switch (function)
            {
                case OxygenProtocolOutputFunction3000plusLed.button_spk:
                    // Only studio SPK and studio PGM take a led state; the other studio buttons
                    // and all control-room buttons take only the colour.
                    if (studio) { monitor.StudioSPKColor = c; monitor.StudioSPKLedState = state; } else monitor.ControlRoomSPKColor = c;
                    break;
                case OxygenProtocolOutputFunction3000plusLed.button_sel:
                    if (studio) monitor.StudioSelColor = c; else monitor.ControlRoomSelColor = c;
                    break;
                case OxygenProtocolOutputFunction3000plusLed.button_pgm:
                    if (studio) { monitor.StudioPGMColor = c; monitor.StudioPGMLedState = state; } else monitor.ControlRoomPGMColor = c;
                    break;
                case OxygenProtocolOutputFunction3000plusLed.button_sub:
                    if (studio) monitor.StudioSUBColor = c; else monitor.ControlRoomSUBColor = c;
                    break;
                case OxygenProtocolOutputFunction3000plusLed.button_aux1:
                    if (studio) monitor.StudioAUX1Color = c; else monitor.ControlRoomAUX1Color = c;
                    break;
                case OxygenProtocolOutputFunction3000plusLed.button_aux2:
                    if (studio) monitor.StudioAUX2Color = c; else monitor.ControlRoomAUX2Color = c;
                    break;
                case OxygenProtocolOutputFunction3000plusLed.button_ext1:
                    if (studio) monitor.StudioEXT1Color = c; else monitor.ControlRoomEXT1Color = c;
                    break;
                case OxygenProtocolOutputFunction3000plusLed.button_ext2:
                    if (studio) monitor.StudioEXT2Color = c; else monitor.ControlRoomEXT2Color = c;
                    break;
            }
        }

        private void SetMonitoringGain(MonitoringOutput output, double db)
        {
            switch (output)
            {
                case MonitoringOutput.studio_speaker: monitor.StudioSpeakerGainValue = db; break;
                case MonitoringOutput.studio_headphones: monitor.StudioHeadphonesGainValue = db; break;
                case MonitoringOutput.control_room_speaker: monitor.ControlRoomSpeakerGainValue = db; break;
                case MonitoringOutput.control_room_headphones: monitor.ControlRoomHeadphonesGainValue = db; break;
            }
        }

        private void SetTalkBackLed(int index, Color c)
        {
            if (index == 1) monitor.TalkBack1Color = c;
            else if (index == 2) monitor.TalkBack2Color = c;
            else if (index == 3) monitor.TalkBack3Color = c;
            else if (index == 4) monitor.TalkBack4Color = c;
        }

        private void SetSnapshotLed(int index, Color c)
        {
            if (index == 1) monitor.Snapshot1Color = c;
            else if (index == 2) monitor.Snapshot2Color = c;
            else if (index == 3) monitor.Snapshot3Color = c;
            else if (index == 4) monitor.Snapshot4Color = c;
        }

        private void AttachMonitor()
        {
            monitor.OnMonitoringGainChange += (value, source) => manager.MonitoringGain(source, value);
            monitor.OnMonitoringButtonClick += (index, pressed, name, source) =>
            {
                OxygenProtocolOutputFunction3000plusButton button;
                // A button name maps to an enum member by prefix, e.g. "PGM" to button_pgm. A name
                // with no such member sends nothing.
                if (Enum.TryParse("button_" + name.ToLowerInvariant(), out button)) manager.MonitoringButton(source, button);
            };
            // A mute click is sent as a press of the speaker button.
            monitor.OnMonitoringMuteClick += (pressed, source) => manager.MonitoringButton(source, OxygenProtocolOutputFunction3000plusButton.button_spk);
            monitor.OnMonitoringSelectionClick += (oldTypes, newTypes) =>
            {
                // Each output in the new selection gets one sel press.
                foreach (MixerType t in newTypes) manager.MonitoringButton(t, OxygenProtocolOutputFunction3000plusButton.button_sel);
            };
            // The source is turned into a 1-based talkback number counted from TalkBack1; the
            // snapshot line below counts from Snapshot1 the same way.
            monitor.OnMonitoringTalkBackChange += (source, c1, c2, value) => manager.TalkBack(source - MixerType.TalkBack1 + 1, value);
            monitor.OnSnapshotChange += (source, c1, c2, value) => manager.Snapshot(source - MixerType.Snapshot1 + 1, value);
            monitor.OnMacroClick += index => manager.KeyboardButtonPressed(index);
            monitor.OnMultiMeterButtonClick += () => manager.MultiMeterPressed();
            monitor.OnBluetoothButtonClick += () => manager.BluetoothPressed();
            monitor.OnTelephoneButtonClick += () => manager.TelephonePressed();
        }

        #endregion Monitor

        #region MIDI surfaces

        private void EditSurfaces()
        {
            using (Form f = new Form())
            {
                // The grid edits settings.SurfaceConfig directly, so the changes hold however the
                // dialog is closed.
                PropertyGrid grid = new PropertyGrid() { Dock = DockStyle.Fill, SelectedObject = settings.SurfaceConfig, ToolbarVisible = false };
                f.Text = "MIDI SURFACES";
                f.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                f.StartPosition = FormStartPosition.CenterParent;
                f.ClientSize = new Size(384, 300);
                f.Controls.Add(grid);
                f.ShowDialog(this);
            }
            SaveSettings();
            // Surfaces are restarted with the edited list only while connected; otherwise Connect
            // starts them later.
            if (manager.IsConnected) manager.StartMidiSurfaces(settings.SurfaceConfig.MidiSurfaces);
        }

        #endregion MIDI surfaces

        #region Macros

        /// <summary>
        /// Lists the mixer's macros: each item adds a command to its macro, the last one makes a
        /// new macro with the command.
        /// </summary>
        private void mnuMacros_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu is rebuilt on every opening. A null macro list cancels the opening, so no
            // menu shows.
            mnuMacros.Items.Clear();
            List<SmartKeyEntityMacro> macros = manager.GetMacros();
            if (macros == null) { e.Cancel = true; return; }
            foreach (SmartKeyEntityMacro m in macros)
            {
                // The loop variable is copied to a local so each item's handler captures its own
                // macro.
                SmartKeyEntityMacro macro = m;
                mnuMacros.Items.Add("Add a command to " + macro.Name, null, (s, a) => AddMacroCommand(macro));
            }
            // The new name counts the existing macros, e.g. three macros give "Macro 4". The macro
            // reaches the mixer only through SaveMacroCommand.
            mnuMacros.Items.Add("New macro...", null, (s, a) => AddMacroCommand(new SmartKeyEntityMacro() { Name = "Macro " + (macros.Count + 1) }));
        }

        private void AddMacroCommand(SmartKeyEntityMacro macro)
        {
            List<IRemoteDevice> devices = manager.GetRemoteDevices();
            // A command needs a remote device, so without one the dialog is not opened.
            if (devices.Count == 0)
            {
                MessageBox.Show(this, "The mixer has no remote device for a command.", Program.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ISmartKeyCommand cmd;
            using (FrmMacroCommands f = new FrmMacroCommands(RESTAction.Add, devices))
            {
                // A null command opens the dialog empty, ready to add a new command.
                f.Command = null;
                if (f.ShowDialog(this) != DialogResult.OK) return;
                cmd = f.Command;
            }

            string message;
            // The manager's message explains a failed save; a successful save shows nothing.
            if (!manager.SaveMacroCommand(macro, cmd, out message))
                MessageBox.Show(this, "The macro was not saved: " + message, Program.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion Macros

        #region Events handling

        private void SaveSettings()
        {
            // The mixer is stored only when it has an address. The window location is always
            // stored.
            if (mixer != null && !string.IsNullOrEmpty(mixer.IpAddress)) settings.SetMixer(mixer);
            settings.WindowLocation = this.Location;
            settings.Save(ApplicationInfo.Instance.SettingsFile);
        }

        private void btnConfig_Click(object sender, EventArgs e)
        {
            using (FrmConnection f = new FrmConnection())
            {
                f.Initialize(settings);
                f.AddLog += (t, l) => LoggerEngine.Instance.AppendLog(l, t);
                f.Disconnect += (s, a) => Disconnect();
                DialogResult result = f.ShowDialog(this);
                // The settings are saved whatever the result; only Yes reconnects with them.
                settings.Save(ApplicationInfo.Instance.SettingsFile);
                if (result == DialogResult.Yes) Connect();
            }
        }

        private void btnBrightness_Click(object sender, EventArgs e)
        {
            monitor.FullBrightness = !monitor.FullBrightness;
            btnBrightness.Image = monitor.FullBrightness ? OxygenRemoterCore.Properties.Resources.BrighnessOn : OxygenRemoterCore.Properties.Resources.BrighnessOff;
            // Without a connected mixer the brightness changes only for this session's Monitor.
            if (mixer != null) mixer.UseFullBrightness = monitor.FullBrightness;
            SaveSettings();
        }

        private void pnlTop_MouseDown(object sender, MouseEventArgs e)
        {
            // The press point is relative to the control that got the press.
            if (e.Button == MouseButtons.Left) dragStart = e.Location;
        }

        private void pnlTop_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragStart == Point.Empty || e.Button != MouseButtons.Left) return;
            // The window moves by the pointer's offset from the press point. The control moves
            // with the window, so e.Location stays relative and the window follows the pointer.
            this.Location = new Point(this.Left + e.X - dragStart.X, this.Top + e.Y - dragStart.Y);
        }

        private void pnlTop_MouseUp(object sender, MouseEventArgs e)
        {
            // Clearing the point ends the drag, so moving without a fresh press does nothing.
            dragStart = Point.Empty;
        }

        private void tmrRefresh_Tick(object sender, EventArgs e)
        {
            // One UTC time is shared by the Monitor and every strip, so their blinking stays in
            // step.
            DateTime utc = DateTime.UtcNow;
            monitor.Timer(utc);
            foreach (ChannelStrip strip in strips.Values) strip.Blink(utc);
            // The timer ticks every 50 ms, but GPIO is asked for at most once a second. A
            // successful read shows the panel; only Disconnect hides it.
            if (manager.IsConnected && utc.Subtract(gpioRead).TotalSeconds >= 1)
            {
                gpioRead = utc;
                if (manager.RefreshGPIO()) ShowGPIOPanel(true);
            }
            // The link icon follows the connection state on every tick.
            btnStream.Image = manager.IsConnected ? OxygenRemoterCore.Properties.Resources.StreamOn : OxygenRemoterCore.Properties.Resources.StreamOff;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The timer stops first so no tick runs during the save and disconnect. The settings
            // are saved before Disconnect clears the strips.
            tmrRefresh.Stop();
            SaveSettings();
            Disconnect();
            base.OnFormClosing(e);
        }

        #endregion Events handling

        #region Form Designer generated code

        /// <summary>
        /// Each button gets its own ToolTip, and a null handler leaves the button without a click
        /// action.
        /// </summary>
        private MixerFormButton NewTopButton(Image image, string tip, EventHandler click)
        {
            MixerFormButton b = new MixerFormButton();
            b.Image = image;
            b.Size = new Size(32, 32);
            b.Dock = DockStyle.Right;
            b.TabStop = false;
            if (click != null) b.Click += click;
            new ToolTip().SetToolTip(b, tip);
            this.pnlTop.Controls.Add(b);
            return b;
        }

        /// <summary>
        /// lblTitle is brought to the front so its Fill docking takes the space the docked buttons
        /// leave. gpioPanel is brought to the front so it is drawn over the other controls when
        /// ShowGPIOPanel makes it visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Height = 32;
            this.pnlTop.BackColor = Color.FromArgb(32, 32, 32);
            this.pnlTop.MouseDown += pnlTop_MouseDown;
            this.pnlTop.MouseMove += pnlTop_MouseMove;
            this.pnlTop.MouseUp += pnlTop_MouseUp;

            this.btnExit = NewTopButton(OxygenRemoterCore.Properties.Resources.Exit, "Exit", (s, e) => this.Close());
            this.btnMinimize = NewTopButton(OxygenRemoterCore.Properties.Resources.Minimize, "Minimize", (s, e) => this.WindowState = FormWindowState.Minimized);
            this.btnAbout = NewTopButton(OxygenRemoterCore.Properties.Resources.remoter, "About",
                (s, e) => AboutInstance.Show("About " + Program.AppName, Program.AppName, Program.AppFirstRelease, Program.AppVersion, string.Empty, OxygenRemoterCore.Properties.Resources.remoter));
            this.btnSurfaces = NewTopButton(OxygenRemoterCore.Properties.Resources.switch16x16, "MIDI surfaces", (s, e) => EditSurfaces());
            this.btnStream = NewTopButton(OxygenRemoterCore.Properties.Resources.StreamOff, "Link to the mixer", null);
            this.btnBrightness = NewTopButton(OxygenRemoterCore.Properties.Resources.BrighnessOff, "Full brightness", btnBrightness_Click);
            this.btnConfig = NewTopButton(OxygenRemoterCore.Properties.Resources.Config, "Connection", btnConfig_Click);
            this.btnMove = NewTopButton(OxygenRemoterCore.Properties.Resources.Move, "Move", null);
            this.btnMove.Dock = DockStyle.Left;
            this.btnMove.MouseDown += pnlTop_MouseDown;
            this.btnMove.MouseMove += (s, e) => pnlTop_MouseMove(s, e);
            this.btnMove.MouseUp += pnlTop_MouseUp;

            this.lblTitle = new OxygenControlsLibrary.Controls.Label();
            this.lblTitle.Dock = DockStyle.Fill;
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold);
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitle.Text = Program.AppInstance;
            this.lblTitle.MouseDown += pnlTop_MouseDown;
            this.lblTitle.MouseMove += pnlTop_MouseMove;
            this.lblTitle.MouseUp += pnlTop_MouseUp;
            this.pnlTop.Controls.Add(this.lblTitle);
            this.lblTitle.BringToFront();

            this.monitor = new Monitor();
            this.monitor.Dock = DockStyle.Right;
            this.mnuMacros = new ContextMenuStrip();
            this.mnuMacros.Opening += mnuMacros_Opening;
            this.monitor.ContextMenuStrip = this.mnuMacros;
            AttachMonitor();

            this.gpioPanel = new O1KGPIOPanel();
            this.gpioPanel.Visible = false;

            this.pnlStrips = new FlowLayoutPanel();
            this.pnlStrips.Dock = DockStyle.Fill;
            this.pnlStrips.FlowDirection = FlowDirection.LeftToRight;
            this.pnlStrips.WrapContents = false;
            this.pnlStrips.AutoScroll = true;
            this.pnlStrips.BackColor = Color.Black;

            this.Controls.Add(this.pnlStrips);
            this.Controls.Add(this.monitor);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.gpioPanel);
            this.gpioPanel.BringToFront();

            this.tmrRefresh = new Timer();
            this.tmrRefresh.Interval = 50;
            this.tmrRefresh.Tick += tmrRefresh_Tick;
            this.tmrRefresh.Start();

            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(1100, 32 + 584);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = OxygenRemoterCore.Properties.Resources.remoter_icon;
            this.Name = "FrmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Program.AppInstance;
            this.ResumeLayout(false);
        }

        #endregion Form Designer generated code
    }
}
