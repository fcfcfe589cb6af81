/*
 * Turns a display page into a launcher and a controller for a game run on the console's computer.
 * Start installs the game and the evemu tools when they are absent, and creates a virtual keyboard
 * from an embedded device description. It then finds that keyboard's event node, fetches the game
 * data, replaces the console GUI session with a systemd service running the game, and lights the
 * controls in use. While the game runs, CommandReceived turns surface button, encoder and fader
 * packets into evemu-event key presses on that node, and Rotate and MoveY keep keys held across
 * several packets. Stop kills the game and the virtual keyboard, brings the GUI session back and
 * leaves debug mode, so Start must run before any key can reach the game.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Logger;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
    /// <summary>
    /// The page has two roles. As a menu page, knob 1 starts the game. As an
    /// IDebugModeCommandReceiverSurface, CommandReceived gets the surface packets. Both roles share
    /// evemuDevice, chIndex and the held-key state below.
    /// </summary>
    public class DoomPage : AbstractDynamicFourSlottedMenuPage, IDebugModeCommandReceiverSurface
    {
        private Color colorOn = Color.White;
        /// <summary>
        /// Stop kills this handle when it is set; while it is null, Stop kills the game and
        /// evemu-device by process name instead.
        /// </summary>
        private Process process = null;
        /// <summary>
        /// Index of the fader that drives forward and backward movement in CommandReceived and gets
        /// its LED coloured in ColorButtons; it is set to the mixer's channel count in the
        /// constructor.
        /// </summary>
        private int chIndex = 0;
        /// <summary>
        /// Movement zone whose keys are held down right now. It starts as still, which holds no
        /// keys, so the first MoveY call has nothing to release.
        /// </summary>
        private MovementEnumY currentMovementY = MovementEnumY.still;

        /// <summary>
        /// Linux input key names handed to evemu-event as --code values, so each one must be an
        /// EV_KEY code that the virtual keyboard description declares. The modifier keys are held
        /// down for as long as a control is held.
        /// </summary>
        private string keyCtrl = "KEY_LEFTCTRL";
        private string keyAlt = "KEY_LEFTALT";
        private string keyShift = "KEY_RIGHTSHIFT";
        private string keySpace = "KEY_SPACE";

        /// <summary>
        /// Keys tapped or held in response to surface buttons and encoders; the mapping from
        /// controls to keys is in CommandReceived.
        /// </summary>
        private string key1 = "KEY_1";
        private string key2 = "KEY_2";
        private string key3 = "KEY_3";
        private string key4 = "KEY_4";
        private string key5 = "KEY_5";
        private string key6 = "KEY_6";
        private string key7 = "KEY_7";
        private string key8 = "KEY_8";
        private string key9 = "KEY_9";
        private string key0 = "KEY_0";
        private string keyEsc = "KEY_ESC";
        private string keyUp = "KEY_UP";
        private string keyDown = "KEY_DOWN";
        private string keyLeft = "KEY_LEFT";
        private string keyRight = "KEY_RIGHT";
        private string keyEnter = "KEY_ENTER";
        private string keyTab = "KEY_TAB";
        private string keyEqual = "KEY_EQUAL";
        private string keyMinus = "KEY_MINUS";

        /// <summary>
        /// Slot 1 gets the START label and image, and KnobPress starts the game from knob 1.
        /// </summary>
        public DoomPage() : base()
        {
            PageName = "DOOM";
            ImageSlot1 = EnumHelper.GetDescription(MainMenuImage.start_surface_test);
            LabelSlot1 = "START";
            TemplateName = "menu-shutdown";
            // The fader whose packet index equals the mixer's channel count is the one read as the
            // movement control.
            chIndex = SystemHelper.MixerVersion.ChannelCount;
        }

        /// <summary>
        /// Hides two elements of the shared menu template that this page does not use, then lets
        /// the base class draw the slots.
        /// </summary>
        public override void Refresh()
        {
            if (DisplayObserver != null)
            {
                // The observer is null-checked because Refresh can run before a display observer
                // is attached.
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("taltavioLabel_4", "visible", false));
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblMessage", "visible", false));
            }
            base.Refresh();
        }

        public override void LeavePage()
        {
            base.LeavePage();
        }

        /// <summary>
        /// Only knob 1, the START slot, is handled here. Every other index goes to the base class,
        /// so normal menu navigation keeps working.
        /// </summary>
        public override void KnobPress(int index)
        {
            if (index == 1)
                Start();
            else
                base.KnobPress(index);
        }

        public void ResetLeds()
        {

        }

        /// <summary>
        /// Handles only set commands and splits by packet type: buttons tap or hold keys, the
        /// movement fader picks a movement zone, and encoders either hold arrow keys through Rotate
        /// or tap Up and Down. Each SendKey call waits for its evemu-event process to exit, so this
        /// method blocks for at least that long, plus 30 ms for every tapped key.
        /// </summary>
        public void CommandReceived(AbstractOxygenSurface sender, OxygenPacket packet)
        {
            if (packet.Command != OxygenProtocolCommand.set)
                return;
            // The first data byte is the button event or the slider value. A packet with no data
            // reads as 0.
            int arg = 0;
            if (packet.Data.Count > 0)
                arg = packet.Data[0];
            if (packet.PacketType == OxygenProtocolType.button)
            {
                OxygenProtocolOtherFunction3000plusButton id;
                // Buttons outside the surface_other category are ignored, so id is only read after
                // it has been set here.
                if (packet.Category == OxygenProtocolCategory.surface_other)
                {
                    id = (OxygenProtocolOtherFunction3000plusButton)packet.Function;
                    switch ((OxygenProtocolButtonEvent)arg)
                    {
                        case OxygenProtocolButtonEvent.press:
                            // Most buttons tap a key on press. The nav3 encoder press holds Ctrl,
                            // and nav_3 and nav_2 hold Alt together with Right or Left until a
                            // release event arrives. nav_4 ends the game instead of sending a key.
                            if (id == OxygenProtocolOtherFunction3000plusButton.button_nav_4) Stop();
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_nav_1) SendKey(keyEsc);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.enc_nav1_press) SendKey(keyEnter);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.enc_nav3_press) SendKey(keyCtrl, true);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.enc_nav4_press) SendKey(keySpace);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_nav_3) { SendKey(keyAlt, true); SendKey(keyRight, true); }
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_nav_2) { SendKey(keyAlt, true); SendKey(keyLeft, true); }
                            else if (id == OxygenProtocolOtherFunction3000plusButton.snap1) SendKey(key1);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.snap2) SendKey(key2);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.snap3) SendKey(key3);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.snap4) SendKey(key4);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_k1) SendKey(key5);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_k2) SendKey(key6);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_k3) SendKey(key7);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_k4) SendKey(key8);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_k5) SendKey(key9);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_k6) SendKey(key0);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_k8) SendKey(keyTab);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_tb1) SendKey(keyMinus);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_tb2) SendKey(keyEqual);
                            break;
                        // All three release variants must release the held keys. If any of them
                        // were missing, Ctrl or Alt plus an arrow would stay down in the game
                        // after a long press.
                        case OxygenProtocolButtonEvent.release:
                        case OxygenProtocolButtonEvent.release_very_long:
                        case OxygenProtocolButtonEvent.release_after_very_long:
                            if (id == OxygenProtocolOtherFunction3000plusButton.enc_nav3_press) SendKey(keyCtrl, false);
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_nav_3) { SendKey(keyAlt, false); SendKey(keyRight, false); }
                            else if (id == OxygenProtocolOtherFunction3000plusButton.button_nav_2) { SendKey(keyAlt, false); SendKey(keyLeft, false); }
                            break;
                    }
                }
            }
            else if (packet.PacketType == OxygenProtocolType.slider)
            {
                // Only the fader at chIndex moves the player. Slider packets from every other
                // channel are dropped.
                if (packet.Index == chIndex)
                {
                    if (packet.Data.Count == 0)
                        return;

                    // Integer division truncates toward zero. A value of -12000 gives -12, which
                    // is forward. A value of -5999 gives -5, which is fast_forward. A value of
                    // -25999 gives -25, which is still. A value of -60000 gives -60, which is
                    // fast_backwards.
                    int y1 = packet.Data[0] / 1000;
                    // The ranges run from the top of the fader down, and each zone's lower bound
                    // excludes the one above it, so every value of y1 matches exactly one branch.
                    if (y1 >= -5)
                        MoveY(MovementEnumY.fast_forward);//run
                    else if (y1 >= -15 && y1 < -5)
                        MoveY(MovementEnumY.forward);//walk
                    else if (y1 >= -25 && y1 < -15)
                        MoveY(MovementEnumY.still);
                    else if (y1 >= -50 && y1 < -25)
                        MoveY(MovementEnumY.backwards);
                    else if (y1 < -50)
                        MoveY(MovementEnumY.fast_backwards);
                }
            }
            else if (packet.PacketType == OxygenProtocolType.encoder)
            {
                // The nav3 encoder turns by holding Left or Right for as long as ticks keep
                // coming. The nav1 encoder taps Up or Down once per tick.
                var id3 = (OxygenProtocolOtherFunction3000plusEncoder)packet.Function;
                if (id3 == OxygenProtocolOtherFunction3000plusEncoder.enc_nav3_rot_l) Rotate(false);
                else if (id3 == OxygenProtocolOtherFunction3000plusEncoder.enc_nav3_rot_r) Rotate(true);
                else if (id3 == OxygenProtocolOtherFunction3000plusEncoder.enc_nav1_rot_l) SendKey(keyUp);
                else if (id3 == OxygenProtocolOtherFunction3000plusEncoder.enc_nav1_rot_r) SendKey(keyDown);
            }
        }

        /// <summary>
        /// Shared between Rotate and its background task. lastRotationRight picks the arrow key,
        /// rotating marks a held key, abortRotation asks the task to release early, and
        /// lastRotationCommand is the time of the newest tick.
        /// </summary>
        bool lastRotationRight = false;
        bool rotating = false;
        bool abortRotation = false;
        DateTime lastRotationCommand = MonotonicClock.UtcNow;
        /// <summary>
        /// Holds an arrow key for as long as encoder ticks keep arriving. Every tick moves the
        /// timestamp forward, and one background task releases the key once 200 ms pass with no new
        /// tick. Right ticks at 0, 50 and 120 ms give one Right press and one release at about 320
        /// ms.
        /// </summary>
        private void Rotate(bool right)
        {
            lastRotationCommand = MonotonicClock.UtcNow;
            // On a change of direction the running task is asked to stop, and this thread spins
            // until that task has released its key. Because the task reads lastRotationRight at
            // release, that field is changed only after the wait, so the task releases the same
            // key it pressed.
            if (lastRotationRight != right && rotating)
            {
                abortRotation = true;
                while (rotating)
                {
                    SystemHelper.Sleep(10);
                }
            }
            lastRotationRight = right;
            // A tick in the same direction while a key is already held only refreshes the
            // timestamp and starts no second task.
            if (rotating)
                return;
            rotating = true;

            Task.Run(() =>
            {
                SendKey(lastRotationRight ? keyRight : keyLeft, true);
                // The loop polls every 10 ms, so the key is released between 200 and about 210 ms
                // after the last tick, or soon after an abort.
                while (!abortRotation && MonotonicClock.UtcNow - lastRotationCommand < TimeSpan.FromMilliseconds(200))
                {
                    SystemHelper.Sleep(10);
                }
                SendKey(lastRotationRight ? keyRight : keyLeft, false);
                // rotating is cleared before abortRotation, which ends the wait in a caller that
                // is changing direction; abortRotation is then reset for the next task.
                rotating = false;
                abortRotation = false;
            });
        }

        /// <summary>
        /// Sends keys only when the zone changes, so a stream of fader packets within one zone
        /// sends nothing. The old zone's keys are released before the new zone's keys are pressed.
        /// Going from forward to fast_forward releases Up, then presses Up and Shift.
        /// </summary>
        private void MoveY(MovementEnumY setMovementY)
        {
            if (setMovementY == currentMovementY)
                return;
            SendMovementKey(currentMovementY, false);
            currentMovementY = setMovementY;
            SendMovementKey(currentMovementY, true);
        }

        /// <summary>
        /// Still holds no key. The fast zones add Shift to the arrow key, so press and release
        /// always act on the same set of keys for a zone.
        /// </summary>
        private void SendMovementKey(MovementEnumY movementEnumY, bool active)
        {
            if (movementEnumY == MovementEnumY.still)
            {
                //do nothing
            }
            else if (movementEnumY == MovementEnumY.forward)
            {
                SendKey(keyUp, active);
            }
            else if (movementEnumY == MovementEnumY.backwards)
            {
                SendKey(keyDown, active);
            }
            else if (movementEnumY == MovementEnumY.fast_forward)
            {
                SendKey(keyUp, active);
                SendKey(keyShift, active);
            }
            else if (movementEnumY == MovementEnumY.fast_backwards)
            {
                SendKey(keyDown, active);
                SendKey(keyShift, active);
            }
        }

        /// <summary>
        /// Runs its steps in order, and each step needs the one before it. It installs the game and
        /// evemu-tools, creates the virtual keyboard and finds its node, and gets the game data. It
        /// then enters debug mode, stops the GUI session, writes and starts the systemd unit, and
        /// lights the controls. A failed install or download shows a message and returns before
        /// debug mode is entered, which leaves the console interface untouched.
        /// </summary>
        private void Start()
        {
            if (!File.Exists("/usr/games/chocolate-doom"))
            {
                // The 60000 value is passed as the message duration so that the notice stays up
                // during the blocking apt calls below.
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.trades, "Installing", 60000, false);
                Process.Start("apt", "update").WaitForExit();
                Process.Start("apt", "install -y chocolate-doom evemu-tools").WaitForExit();
                // The binary is checked again after install, because the exit codes of the apt
                // processes are not read.
                if (!File.Exists("/usr/games/chocolate-doom"))
                {
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.trades, "Installation failed", 5000, false);
                    return;
                }
            }
            // The result is only logged. The systemd unit below sets its own AUDIODEV.
            string AUDIODEV = SystemHelper.LaunchProcessAndReadOutput("echo", "$AUDIODEV");
            EngineLogger.AddLog(ENUM_LogType.debug, "AUDIODEV environment variable: " + AUDIODEV);

            string keyboard_events = "/tmp/keyboard_events";
            // The description file is written only when /tmp does not already hold one, so an
            // existing file is reused as it is.
            if (!File.Exists(keyboard_events))
                File.WriteAllText(keyboard_events, keyboardEventsFileContent);
            // evemu-device is not waited for, because it keeps running to hold the virtual
            // keyboard open. Stop kills it by name.
            Process.Start("evemu-device", keyboard_events);

            // Must come after evemu-device has been started, so that the new keyboard can appear
            // in the device list.
            ReadEvemuDevices();
            
            if (!File.Exists("/usr/share/games/doom/doom1.wad"))
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.trades, "Downloading data", 60000, false);
                // mkdir -p creates the data directory with any missing parents and does not fail
                // if it already exists. The download is written straight to the file path that the
                // unit's -iwad argument uses.
                Process.Start("mkdir", "-p /usr/share/games/doom").WaitForExit();
                string filename = "debug_share.bin"; 
                Process.Start("wget", $"--https-only https://downloads.example/public/OxygenPlus/debug/{filename} -O /usr/share/games/doom/doom1.wad").WaitForExit();
                // wget's exit code is not read, so success is judged only by whether the file now
                // exists.
                if (!File.Exists("/usr/share/games/doom/doom1.wad"))
                {
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.trades, $"Downloading data failed", 60000, false);
                    return;
                }
            }

            // Entered only after every required file is in place. Stop switches debug mode back
            // off through the same InvokeMethod call.
            SurfaceManager.Instance.InvokeMethod("SetDebugMode", true);

            // screen's -X stuff types Ctrl-C into the session named gui, stopping what runs there
            // so the game can take over the display.
            Process.Start("screen", "-X -S gui stuff \"^C\"").WaitForExit();

            // The unit file is deleted and written again on every start, so the command line and
            // environment always match the text below.
            if (File.Exists("/etc/systemd/system/doom.service"))
                File.Delete("/etc/systemd/system/doom.service");

            File.WriteAllText("/etc/systemd/system/doom.service", "[Unit]\nDescription=Doom\nAfter=network.target\n\n[Service]\nEnvironment=\"AUDIODEV=hw:1,0\"\nExecStart=/usr/games/chocolate-doom -iwad /usr/share/games/doom/doom1.wad\nUser=root\nRestart=never\n[Install]\nWantedBy=multi-user.target");
            // The one-second pause runs after the GUI session is stopped, before the controls are
            // lit and the service is started.
            SystemHelper.Sleep(1000);
            ColorButtons();
            Process.Start("systemctl", "start doom.service").WaitForExit();
        }

        /// <summary>
        /// Event node that evemu-event writes to. This default stays in use when ReadEvemuDevices
        /// finds no matching line.
        /// </summary>
        string evemuDevice = "/dev/input/event2";
        /// <summary>
        /// Runs evemu-describe with no arguments, which prints the input devices and then waits for
        /// a choice. The process is killed after one second and its captured output is parsed. The
        /// first line that has a colon and contains the keyboard name from the N: line of
        /// keyboardEventsFileContent gives the node path before that colon.
        /// </summary>
        private void ReadEvemuDevices()
        {
            var output = string.Empty;
            try
            {
                Process myProcess = new Process();
                myProcess.StartInfo = new ProcessStartInfo()
                {
                    FileName = "evemu-describe",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                // The output is read only after Kill, so everything that evemu-describe printed
                // within that second is already in the redirected pipes.
                using (Process process = myProcess)
                {
                    process.Start();
                    SystemHelper.Sleep(1000);
                    process.Kill();
                    output = process.StandardOutput.ReadToEnd();
                    output += process.StandardError.ReadToEnd();
                }
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(output))
                return;
            string[] lines = output.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                if (!line.Contains(":"))
                    continue;
                // The name is compared in lower case, so the casing evemu-describe uses for the
                // device name does not matter.
                if (!line.ToLower().Contains("logitech"))
                    continue;
                // Only the text before the first colon is kept, so a line such as
                // "/dev/input/event5: name" gives "/dev/input/event5".
                evemuDevice = line.Split(':')[0].Trim();
                break;
            }
        }

        /// <summary>
        /// Lights a fixed set of surface_other controls, one channel control and the LED of fader
        /// chIndex in the same dark red, on every surface that is an AbstractOxygenSurface.
        /// Surfaces of other types are skipped.
        /// </summary>
        private void ColorButtons()
        {
            // RGB 100, 0, 0 is a dim red, used for every lit control.
            Color colorButton = Color.FromArgb(100, 0, 0);
            SurfaceManager.Instance.Surfaces.ForEach(s =>
            {
                if (s is AbstractOxygenSurface)
                {
                    var surface = (AbstractOxygenSurface)s;
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)21, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)22, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)23, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)24, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)9, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)10, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)11, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)12, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)1, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)2, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)3, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)4, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)5, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)6, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)8, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)13, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)14, 0, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)13, 1, colorButton, ButtonLedState.on, OxygenProtocolType.rgb_led);
                    // The fader LED gets the same colour through EngineHelper.GetColor, with a
                    // factor of 50 / 1000 = 0.05.
                    surface.SendFaderLedCommand(chIndex, EngineHelper.GetColor(colorButton, 50.0 / 1000), 0.0, true);
                }
            });
        }

        /// <summary>
        /// Undoes Start in the reverse order: it stops the game and the virtual keyboard, brings
        /// back the GUI session, leaves debug mode and asks the display to redraw. Each one-second
        /// pause puts a gap between the kill, the GUI restart and the change of debug mode.
        /// </summary>
        private void Stop()
        {
            if (process != null)
            {
                process.Kill();
                process = null;
            }
            else
            {
                // -9 sends SIGKILL to every process with these names. Killing evemu-device also
                // removes the virtual keyboard, so the next Start must create it again.
                Process.Start("killall", "-9 chocolate-doom").WaitForExit();
                Process.Start("killall", "-9 evemu-device").WaitForExit();
            }
            SystemHelper.Sleep(1000);
            // Types r and Enter into the gui screen session, which Start had stopped with Ctrl-C,
            // to bring the normal interface back.
            Process.Start("screen", "-X -S gui stuff \"r^M\"").WaitForExit();
            SystemHelper.Sleep(1000);
            SurfaceManager.Instance.InvokeMethod("SetDebugMode", false);
            DisplayObserver.FireDisplayRefreshRequest();
        }

        /// <summary>
        /// Taps a key: a press, a 30 ms pause, then a release. Without the pause the game could
        /// miss a press that is released in the same instant.
        /// </summary>
        private void SendKey(string key)
        {
            SendKey(key, true);
            SystemHelper.Sleep(30);
            SendKey(key, false);
        }

        /// <summary>
        /// Builds an evemu-event command for one key. A value of 1 presses and 0 releases, and
        /// --sync follows the key event with a sync report so that the event is delivered at once.
        /// Every call is logged, but the process runs only when no debugger is attached, so under a
        /// debugger the key events appear only in the log.
        /// </summary>
        private void SendKey(string key, bool press)
        {
            string pressValue = "0";
            if (press)
                pressValue = "1";
            string param = $"{evemuDevice} --type EV_KEY --code {key} --value {pressValue} --sync";
            EngineLogger.AddLog(ENUM_LogType.connection, "evemu-event " + param);
            if (!Debugger.IsAttached)
                Process.Start("evemu-event", param).WaitForExit();
        }

        /// <summary>
        /// evemu device description written to /tmp and read by evemu-device to create the virtual
        /// keyboard. Its N: line gives the name that ReadEvemuDevices searches for. Its event lists
        /// declare the key codes that the device may send, so they must include every key name used
        /// above. The recorded E: event lines at the end do not affect how the device is created.
        /// </summary>
        string keyboardEventsFileContent = @"# EVEMU 1.3
# Kernel: 4.5.4-1-ARCH
# DMI: dmi:bvnAmericanMegatrendsInc.:bvr300:bd06/06/2012:svnAXIOO:pnNEONRNO:pvr1.0:rvnAXIOO:rnB74:rvr1.0:cvnAXIOO:ct10:cvr1.0:
# Input device name: ""Logitech K400 Plus""
# Input device ID: bus 0x03 vendor 0x46d product 0x404d version 0x111
# Supported events:
#   Event type 0 (EV_SYN)
#     Event code 0 (SYN_REPORT)
#     Event code 1 (SYN_CONFIG)
#     Event code 2 (SYN_MT_REPORT)
#     Event code 3 (SYN_DROPPED)
#     Event code 4 ((null))
#     Event code 5 ((null))
#     Event code 6 ((null))
#     Event code 7 ((null))
#     Event code 8 ((null))
#     Event code 9 ((null))
#     Event code 10 ((null))
#     Event code 11 ((null))
#     Event code 12 ((null))
#     Event code 13 ((null))
#     Event code 14 ((null))
#   Event type 1 (EV_KEY)
#     Event code 1 (KEY_ESC)
#     Event code 2 (KEY_1)
#     Event code 3 (KEY_2)
#     Event code 4 (KEY_3)
#     Event code 5 (KEY_4)
#     Event code 6 (KEY_5)
#     Event code 7 (KEY_6)
#     Event code 8 (KEY_7)
#     Event code 9 (KEY_8)
#     Event code 10 (KEY_9)
#     Event code 11 (KEY_0)
#     Event code 12 (KEY_MINUS)
#     Event code 13 (KEY_EQUAL)
#     Event code 14 (KEY_BACKSPACE)
#     Event code 15 (KEY_TAB)
#     Event code 16 (KEY_Q)
#     Event code 17 (KEY_W)
#     Event code 18 (KEY_E)
#     Event code 19 (KEY_R)
#     Event code 20 (KEY_T)
#     Event code 21 (KEY_Y)
#     Event code 22 (KEY_U)
#     Event code 23 (KEY_I)
#     Event code 24 (KEY_O)
#     Event code 25 (KEY_P)
#     Event code 26 (KEY_LEFTBRACE)
#     Event code 27 (KEY_RIGHTBRACE)
#     Event code 28 (KEY_ENTER)
#     Event code 29 (KEY_LEFTCTRL)
#     Event code 30 (KEY_A)
#     Event code 31 (KEY_S)
#     Event code 32 (KEY_D)
#     Event code 33 (KEY_F)
#     Event code 34 (KEY_G)
#     Event code 35 (KEY_H)
#     Event code 36 (KEY_J)
#     Event code 37 (KEY_K)
#     Event code 38 (KEY_L)
#     Event code 39 (KEY_SEMICOLON)
#     Event code 40 (KEY_APOSTROPHE)
#     Event code 41 (KEY_GRAVE)
#     Event code 42 (KEY_LEFTSHIFT)
#     Event code 43 (KEY_BACKSLASH)
#     Event code 44 (KEY_Z)
#     Event code 45 (KEY_X)
#     Event code 46 (KEY_C)
#     Event code 47 (KEY_V)
#     Event code 48 (KEY_B)
#     Event code 49 (KEY_N)
#     Event code 50 (KEY_M)
#     Event code 51 (KEY_COMMA)
#     Event code 52 (KEY_DOT)
#     Event code 53 (KEY_SLASH)
#     Event code 54 (KEY_RIGHTSHIFT)
#     Event code 55 (KEY_KPASTERISK)
#     Event code 56 (KEY_LEFTALT)
#     Event code 57 (KEY_SPACE)
#     Event code 58 (KEY_CAPSLOCK)
#     Event code 59 (KEY_F1)
#     Event code 60 (KEY_F2)
#     Event code 61 (KEY_F3)
#     Event code 62 (KEY_F4)
#     Event code 63 (KEY_F5)
#     Event code 64 (KEY_F6)
#     Event code 65 (KEY_F7)
#     Event code 66 (KEY_F8)
#     Event code 67 (KEY_F9)
#     Event code 68 (KEY_F10)
#     Event code 69 (KEY_NUMLOCK)
#     Event code 70 (KEY_SCROLLLOCK)
#     Event code 71 (KEY_KP7)
#     Event code 72 (KEY_KP8)
#     Event code 73 (KEY_KP9)
#     Event code 74 (KEY_KPMINUS)
#     Event code 75 (KEY_KP4)
#     Event code 76 (KEY_KP5)
#     Event code 77 (KEY_KP6)
#     Event code 78 (KEY_KPPLUS)
#     Event code 79 (KEY_KP1)
#     Event code 80 (KEY_KP2)
#     Event code 81 (KEY_KP3)
#     Event code 82 (KEY_KP0)
#     Event code 83 (KEY_KPDOT)
#     Event code 85 (KEY_ZENKAKUHANKAKU)
#     Event code 86 (KEY_102ND)
#     Event code 87 (KEY_F11)
#     Event code 88 (KEY_F12)
#     Event code 89 (KEY_RO)
#     Event code 90 (KEY_KATAKANA)
#     Event code 91 (KEY_HIRAGANA)
#     Event code 92 (KEY_HENKAN)
#     Event code 93 (KEY_KATAKANAHIRAGANA)
#     Event code 94 (KEY_MUHENKAN)
#     Event code 95 (KEY_KPJPCOMMA)
#     Event code 96 (KEY_KPENTER)
#     Event code 97 (KEY_RIGHTCTRL)
#     Event code 98 (KEY_KPSLASH)
#     Event code 99 (KEY_SYSRQ)
#     Event code 100 (KEY_RIGHTALT)
#     Event code 102 (KEY_HOME)
#     Event code 103 (KEY_UP)
#     Event code 104 (KEY_PAGEUP)
#     Event code 105 (KEY_LEFT)
#     Event code 106 (KEY_RIGHT)
#     Event code 107 (KEY_END)
#     Event code 108 (KEY_DOWN)
#     Event code 109 (KEY_PAGEDOWN)
#     Event code 110 (KEY_INSERT)
#     Event code 111 (KEY_DELETE)
#     Event code 113 (KEY_MUTE)
#     Event code 114 (KEY_VOLUMEDOWN)
#     Event code 115 (KEY_VOLUMEUP)
#     Event code 116 (KEY_POWER)
#     Event code 117 (KEY_KPEQUAL)
#     Event code 119 (KEY_PAUSE)
#     Event code 121 (KEY_KPCOMMA)
#     Event code 122 (KEY_HANGEUL)
#     Event code 123 (KEY_HANJA)
#     Event code 124 (KEY_YEN)
#     Event code 125 (KEY_LEFTMETA)
#     Event code 126 (KEY_RIGHTMETA)
#     Event code 127 (KEY_COMPOSE)
#     Event code 128 (KEY_STOP)
#     Event code 129 (KEY_AGAIN)
#     Event code 130 (KEY_PROPS)
#     Event code 131 (KEY_UNDO)
#     Event code 132 (KEY_FRONT)
#     Event code 133 (KEY_COPY)
#     Event code 134 (KEY_OPEN)
#     Event code 135 (KEY_PASTE)
#     Event code 136 (KEY_FIND)
#     Event code 137 (KEY_CUT)
#     Event code 138 (KEY_HELP)
#     Event code 139 (KEY_MENU)
#     Event code 140 (KEY_CALC)
#     Event code 142 (KEY_SLEEP)
#     Event code 143 (KEY_WAKEUP)
#     Event code 144 (KEY_FILE)
#     Event code 150 (KEY_WWW)
#     Event code 152 (KEY_COFFEE)
#     Event code 155 (KEY_MAIL)
#     Event code 156 (KEY_BOOKMARKS)
#     Event code 158 (KEY_BACK)
#     Event code 159 (KEY_FORWARD)
#     Event code 161 (KEY_EJECTCD)
#     Event code 163 (KEY_NEXTSONG)
#     Event code 164 (KEY_PLAYPAUSE)
#     Event code 165 (KEY_PREVIOUSSONG)
#     Event code 166 (KEY_STOPCD)
#     Event code 167 (KEY_RECORD)
#     Event code 168 (KEY_REWIND)
#     Event code 169 (KEY_PHONE)
#     Event code 171 (KEY_CONFIG)
#     Event code 172 (KEY_HOMEPAGE)
#     Event code 173 (KEY_REFRESH)
#     Event code 174 (KEY_EXIT)
#     Event code 176 (KEY_EDIT)
#     Event code 177 (KEY_SCROLLUP)
#     Event code 178 (KEY_SCROLLDOWN)
#     Event code 179 (KEY_KPLEFTPAREN)
#     Event code 180 (KEY_KPRIGHTPAREN)
#     Event code 181 (KEY_NEW)
#     Event code 182 (KEY_REDO)
#     Event code 183 (KEY_F13)
#     Event code 184 (KEY_F14)
#     Event code 185 (KEY_F15)
#     Event code 186 (KEY_F16)
#     Event code 187 (KEY_F17)
#     Event code 188 (KEY_F18)
#     Event code 189 (KEY_F19)
#     Event code 190 (KEY_F20)
#     Event code 191 (KEY_F21)
#     Event code 192 (KEY_F22)
#     Event code 193 (KEY_F23)
#     Event code 194 (KEY_F24)
#     Event code 206 (KEY_CLOSE)
#     Event code 207 (KEY_PLAY)
#     Event code 208 (KEY_FASTFORWARD)
#     Event code 209 (KEY_BASSBOOST)
#     Event code 210 (KEY_PRINT)
#     Event code 212 (KEY_CAMERA)
#     Event code 216 (KEY_CHAT)
#     Event code 217 (KEY_SEARCH)
#     Event code 219 (KEY_FINANCE)
#     Event code 223 (KEY_CANCEL)
#     Event code 224 (KEY_BRIGHTNESSDOWN)
#     Event code 225 (KEY_BRIGHTNESSUP)
#     Event code 228 (KEY_KBDILLUMTOGGLE)
#     Event code 231 (KEY_SEND)
#     Event code 232 (KEY_REPLY)
#     Event code 233 (KEY_FORWARDMAIL)
#     Event code 234 (KEY_SAVE)
#     Event code 235 (KEY_DOCUMENTS)
#     Event code 240 (KEY_UNKNOWN)
#     Event code 241 (KEY_VIDEO_NEXT)
#     Event code 244 (KEY_BRIGHTNESS_AUTO)
#     Event code 256 (BTN_0)
#     Event code 272 (BTN_LEFT)
#     Event code 273 (BTN_RIGHT)
#     Event code 274 (BTN_MIDDLE)
#     Event code 275 (BTN_SIDE)
#     Event code 276 (BTN_EXTRA)
#     Event code 277 (BTN_FORWARD)
#     Event code 278 (BTN_BACK)
#     Event code 279 (BTN_TASK)
#     Event code 280 ((null))
#     Event code 281 ((null))
#     Event code 282 ((null))
#     Event code 283 ((null))
#     Event code 284 ((null))
#     Event code 285 ((null))
#     Event code 286 ((null))
#     Event code 287 ((null))
#     Event code 353 (KEY_SELECT)
#     Event code 354 (KEY_GOTO)
#     Event code 358 (KEY_INFO)
#     Event code 362 (KEY_PROGRAM)
#     Event code 366 (KEY_PVR)
#     Event code 370 (KEY_SUBTITLE)
#     Event code 372 (KEY_ZOOM)
#     Event code 374 (KEY_KEYBOARD)
#     Event code 376 (KEY_PC)
#     Event code 377 (KEY_TV)
#     Event code 378 (KEY_TV2)
#     Event code 379 (KEY_VCR)
#     Event code 380 (KEY_VCR2)
#     Event code 381 (KEY_SAT)
#     Event code 383 (KEY_CD)
#     Event code 384 (KEY_TAPE)
#     Event code 386 (KEY_TUNER)
#     Event code 387 (KEY_PLAYER)
#     Event code 389 (KEY_DVD)
#     Event code 392 (KEY_AUDIO)
#     Event code 393 (KEY_VIDEO)
#     Event code 396 (KEY_MEMO)
#     Event code 397 (KEY_CALENDAR)
#     Event code 398 (KEY_RED)
#     Event code 399 (KEY_GREEN)
#     Event code 400 (KEY_YELLOW)
#     Event code 401 (KEY_BLUE)
#     Event code 402 (KEY_CHANNELUP)
#     Event code 403 (KEY_CHANNELDOWN)
#     Event code 405 (KEY_LAST)
#     Event code 407 (KEY_NEXT)
#     Event code 408 (KEY_RESTART)
#     Event code 409 (KEY_SLOW)
#     Event code 410 (KEY_SHUFFLE)
#     Event code 412 (KEY_PREVIOUS)
#     Event code 416 (KEY_VIDEOPHONE)
#     Event code 417 (KEY_GAMES)
#     Event code 418 (KEY_ZOOMIN)
#     Event code 419 (KEY_ZOOMOUT)
#     Event code 420 (KEY_ZOOMRESET)
#     Event code 421 (KEY_WORDPROCESSOR)
#     Event code 422 (KEY_EDITOR)
#     Event code 423 (KEY_SPREADSHEET)
#     Event code 424 (KEY_GRAPHICSEDITOR)
#     Event code 425 (KEY_PRESENTATION)
#     Event code 426 (KEY_DATABASE)
#     Event code 427 (KEY_NEWS)
#     Event code 428 (KEY_VOICEMAIL)
#     Event code 429 (KEY_ADDRESSBOOK)
#     Event code 430 (KEY_MESSENGER)
#     Event code 431 (KEY_DISPLAYTOGGLE)
#     Event code 432 (KEY_SPELLCHECK)
#     Event code 433 (KEY_LOGOFF)
#     Event code 439 (KEY_MEDIA_REPEAT)
#     Event code 442 (KEY_IMAGES)
#     Event code 576 (KEY_BUTTONCONFIG)
#     Event code 577 (KEY_TASKMANAGER)
#     Event code 578 (KEY_JOURNAL)
#     Event code 579 (KEY_CONTROLPANEL)
#     Event code 580 (KEY_APPSELECT)
#     Event code 581 (KEY_SCREENSAVER)
#     Event code 582 (KEY_VOICECOMMAND)
#     Event code 592 (KEY_BRIGHTNESS_MIN)
#     Event code 593 (KEY_BRIGHTNESS_MAX)
#   Event type 2 (EV_REL)
#     Event code 0 (REL_X)
#     Event code 1 (REL_Y)
#     Event code 6 (REL_HWHEEL)
#     Event code 7 (REL_DIAL)
#     Event code 8 (REL_WHEEL)
#   Event type 3 (EV_ABS)
#     Event code 32 (ABS_VOLUME)
#       Value      0
#       Min        1
#       Max      652
#       Fuzz       0
#       Flat       0
#       Resolution 0
#   Event type 4 (EV_MSC)
#     Event code 4 (MSC_SCAN)
#   Event type 17 (EV_LED)
#     Event code 0 (LED_NUML)
#        State 0
#     Event code 1 (LED_CAPSL)
#        State 0
#     Event code 2 (LED_SCROLLL)
#        State 0
#     Event code 3 (LED_COMPOSE)
#        State 0
#     Event code 4 (LED_KANA)
#        State 0
#   Event type 20 (EV_REP)
#     Event code 0 (REP_DELAY)
# Properties:
N: Logitech K400 Plus
I: 0003 046d 404d 0111
P: 00 00 00 00 00 00 00 00
B: 00 0b 00 00 00 00 00 00 00
B: 01 fe ff ff ff ff ff ff ff
B: 01 ff ff ef ff df ff be fe
B: 01 ff df 41 d9 fa 7b ff ff
B: 01 07 c0 17 8b 93 0f 13 00
B: 01 01 00 ff ff 00 00 00 00
B: 01 00 00 00 00 46 44 54 bf
B: 01 2d f3 af 17 ff ff 83 04
B: 01 00 00 00 00 00 00 00 00
B: 01 00 00 00 00 00 00 00 00
B: 01 7f 00 03 00 00 00 00 00
B: 01 00 00 00 00 00 00 00 00
B: 01 00 00 00 00 00 00 00 00
B: 02 c3 01 00 00 00 00 00 00
B: 03 00 00 00 00 01 00 00 00
B: 04 10 00 00 00 00 00 00 00
B: 05 00 00 00 00 00 00 00 00
B: 11 1f 00 00 00 00 00 00 00
B: 12 00 00 00 00 00 00 00 00
B: 14 01 00 00 00 00 00 00 00
B: 15 00 00 00 00 00 00 00 00
B: 15 00 00 00 00 00 00 00 00
A: 20 1 652 0 0 0
################################
#      Waiting for events      #
################################
E: 0.000001 0004 0004 458792	# EV_MSC / MSC_SCAN             458792
E: 0.000001 0001 001c 0000	# EV_KEY / KEY_ENTER            0
E: 0.000001 0000 0000 0000	# ------------ SYN_REPORT (0) ---------- +0ms
E: 11.228233 0004 0004 458976	# EV_MSC / MSC_SCAN             458976
E: 11.228233 0001 001d 0001	# EV_KEY / KEY_LEFTCTRL         1
E: 11.228233 0000 0000 0000	# ------------ SYN_REPORT (0) ---------- +11228ms
E: 11.476442 0001 001d 0002	# EV_KEY / KEY_LEFTCTRL         2
E: 11.476442 0000 0000 0001	# ------------ SYN_REPORT (1) ---------- +248ms
E: 11.509776 0001 001d 0002	# EV_KEY / KEY_LEFTCTRL         2
E: 11.509776 0000 0000 0001	# ------------ SYN_REPORT (1) ---------- +33ms
E: 11.543110 0001 001d 0002	# EV_KEY / KEY_LEFTCTRL         2
E: 11.543110 0000 0000 0001	# ------------ SYN_REPORT (1) ---------- +34ms
E: 11.576222 0004 0004 458758	# EV_MSC / MSC_SCAN             458758
E: 11.576222 0001 002e 0001	# EV_KEY / KEY_C                1
E: 11.576222 0000 0000 0000	# ------------ SYN_REPORT (0) ---------- +33ms
";
    }
}
