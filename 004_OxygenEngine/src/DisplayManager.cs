/*
 * Routes engine work to the console's screens. The constructor sorts the supplied displays into a
 * navigable menu display and a plain HDMI display. Initialize hooks each Display's requests, shows
 * the chosen HDMI home page on the HDMI display (again whenever the choice changes) and starts the
 * background loop. Each loop pass takes at most one packet from the UDP GUI input queue
 * and turns GUI responses into display state: Active flags, pending refreshes or layout failures.
 * MenuOnHdmiOut swaps which of the two displays is on screen, restarting the GUI and waiting for
 * the target display when needed, and Dispose detaches the same handlers before disposing each
 * display.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Display;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace OxygenEngine
{
    // Gestore dei display
    public class DisplayManager : TaskManager
    {
        /// <summary>
        /// Null until Initialize stores it; ExecuteDoWork returns without doing anything while it
        /// is null.
        /// </summary>
        OxygenUpdCommunication udpComm;
        List<IDisplay> displays;
        /// <summary>
        /// Set in the constructor to the last display in the list that is not an INavigableDisplay.
        /// </summary>
        IDisplay HdmiOut;
        // visualizza il menu su HdmiOut
        bool menuOnHdmiOut;

        /// <summary>
        /// When several displays qualify for a role, the last one in the list wins; an
        /// INavigableDisplay that is not a MenuDisplay leaves Menu null through the as cast.
        /// </summary>
        public DisplayManager(List<IDisplay> displays)
        {
            this.displays = displays;
            if(displays != null)
            {
                foreach (IDisplay display in displays)
                {
                    // imposta il display di default
                    if (display is INavigableDisplay)
                        this.Menu = display as MenuDisplay;
                    else
                        HdmiOut = display;
                }
            }

            this.ThreadName = "DisplayManager";
            // Loop interval handed to TaskManager, which calls ExecuteDoWork repeatedly on the
            // named thread.
            this.Interval = 1;

        }

        #region TaskManager

        /// <summary>
        /// Stores the communication object before Start so the first loop pass already sees it.
        /// Only Display-derived displays get their three requests wired, and the counter only
        /// numbers the log lines.
        /// </summary>
        internal void Initialize(Mixer mixer, OxygenUpdCommunication udpComm)
        {
            this.udpComm = udpComm;
            if (displays != null)
            {
                int check_n_disp = 0;
                foreach (IDisplay display in displays)
                {
                    check_n_disp++;
                    EngineLogger.AddLog(ENUM_LogType.LOG_INFO, "Initialize display " + check_n_disp);
                    display.Initialize(mixer);

                    Display dis = display as Display;
                    if (dis != null)
                    {
                        dis.MirrorModeChangeRequest += MixerManager_MirrorModeChangeRequest;
                        dis.MenuOnHdmiExitRequest += Disp_MenuOnHdmiExitRequest;
                        dis.DisplayRefreshRequest += Disp_FireDisplayRefreshRequest;
                    }
                }
            }

            Display hdmi = HdmiOut as Display;
            if (hdmi != null)
            {
                mixer.DisplaySettings.HdmiHomePageChanged += hdmi.PageChangeRequest;
                hdmi.PageChangeRequest(mixer.DisplaySettings.HdmiHomePage);
            }

            Start(); // start loop execution
        }

        /// <summary>
        /// Prefers the menu display, then the first display in the list, and gives null when there
        /// is none.
        /// </summary>
        public IDisplay GetPopupDisplay()
        {
            if (Menu != null)
                return Menu;

            if (displays == null)
                return null;

            if (displays.Count == 0)
                return null;

            return displays[0];
        }
        #endregion

        #region Properties
        public MenuDisplay Menu { get; private set; }

        /// <summary>
        /// Setting a new value swaps OnScreen between the two displays: enabling turns Menu on and
        /// HdmiOut off, disabling does the reverse. Nothing changes when the value is the same or
        /// the menu denies permission.
        /// </summary>
        public bool MenuOnHdmiOut
        {
            get => menuOnHdmiOut;
            set
            {
                if (menuOnHdmiOut == value)
                    return;

                if (Menu != null)
                {
                    if (!Menu.CheckMenuPermission())
                        return;
                }

                IDisplay display_off = menuOnHdmiOut ? Menu : HdmiOut;
                IDisplay display_on = menuOnHdmiOut ? HdmiOut : Menu;
                if (display_off == null || display_on == null)
                    return;
                // When the target display has not reported Active and no debugger is attached, the
                // GUI process is restarted and this setter blocks. It polls every 500 ms until a
                // 0x10 response marks the display Active, and after 10 seconds it logs and leaves
                // the state unchanged. Under a debugger it proceeds without waiting.
                if (!display_on.Active)
                {
                    if (!Debugger.IsAttached)
                    {
                        SystemHelper.RestartGuiProcess();
                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        while (!display_on.Active)
                        {
                            SystemHelper.Sleep(500);
                            if (sw.ElapsedMilliseconds > 10000)
                            {
                                // ho notato che questo errore capita se il cavo scollegato
                                EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, "DisplayManager: Unable to activate display by user command, check HDMI connection");
                                return;
                            }
                        }
                    }
                }
                menuOnHdmiOut = value;
                display_off.OnScreen = false;
                display_on.OnScreen = true;
            }
        }

        #endregion

        public void SetRefreshInterval(Model.Settings.RefreshInterval interval)
        {
            foreach (var display in displays)
                display.SetRefreshInterval(interval);
        }

        public void LCDScreenGrab()
        {
            if (displays == null)
                return;

            // Only the first display with the surface LCD output is grabbed; nothing happens when
            // none exists.
            IDisplay disp = displays.FirstOrDefault(x => x.Output == DisplayOutput.surface_lcd);
            if (disp == null)
                return;

            disp.ScreenGrab();
        }

        public void HDMIScreenGrab()
        {
            if (displays == null)
                return;

            IDisplay disp = displays.FirstOrDefault(x => x.Output == DisplayOutput.hdmi_out);
            if (disp == null)
                return;

            disp.ScreenGrab();
        }

        /// <summary>
        /// Handles at most one packet per call, so a backlog drains over successive loop passes.
        /// Packets other than GUI responses are dequeued and dropped.
        /// </summary>
        protected override void ExecuteDoWork(object o)
        {
            if (udpComm == null)
                return;

            if (udpComm.GuiInputQueue.Count > 0)
            {
                OxygenPacket packet;
                if (!udpComm.GuiInputQueue.TryDequeue(out packet))
                {
                    EngineLogger.AddLog(ENUM_LogType.LOG_WARN, GetType().Name + " : unable to dequeue packet");
                    return;
                }
                if (packet == null)
                    return;

                if (packet.Category == OxygenProtocolCategory.gui && packet.Command == OxygenProtocolCommand.response)
                {
                    // packet arrived from gui module
                    if (packet.Function == 0x10) // returns the displays active
                    {
                        // A 0x10 response without data is dropped before any display is touched,
                        // which also keeps Data[0] below in range.
                        if (packet.Data.Count <= 0) // no data == no display active
                        {
                            return;
                        }
                    }
                    string display_name = string.Empty;
                    foreach (IDisplay display in displays)
                    {
                        // Subfunction 160 selects the surface LCD and 161 the HDMI output; any
                        // other subfunction matches no display, so the packet has no effect.
                        if (packet.Subfunction == 160 && display.Output == DisplayOutput.surface_lcd)
                            display_name = "Surface";
                        else if (packet.Subfunction == 161 && display.Output == DisplayOutput.hdmi_out)
                            display_name = "HDMI";
                        else
                            continue;

                        if(packet.Function == 0x10)
                        {
                            string state = "OFF";
                            if (packet.Data[0] > 0)
                                state = "ON";
                            // This Active flag is what the MenuOnHdmiOut setter polls while it
                            // waits after a GUI restart.
                            display.Active = packet.Data[0] > 0;
                            EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, "Display " + display_name + " is " + state);
                        }
                        else if (packet.Function == 0x11)
                        {
                            display.RefreshPending = true;
                            EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, "Display " + display_name + " layout is ready");
                        }
                        else if (packet.Function == 0x12)
                        {
                            // error subfuncs
                            string layoutName = string.Empty;
                            // Each data element is cast to a byte and read as ASCII; the layout
                            // name stays empty when the error carries no data.
                            if (packet.Data.Count > 0)
                                layoutName = System.Text.Encoding.ASCII.GetString(packet.Data.Select(x => (byte)x).ToArray());

                            string currentPage = string.Empty;
                            if(display.CurrentPage != null)
                                currentPage = display.CurrentPage.PageName;
                            EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, "Display " + display_name + " returned an error on layout " + layoutName + ", page name: " + currentPage);
                            // LayoutFailed runs on the thread pool so this loop is not held up by
                            // it.
                            Task.Run((Action)(() =>
                            {
                                display.LayoutFailed(layoutName);
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the three handlers that Initialize attached, then disposes each display.
        /// </summary>
        public override void Dispose()
        {
            if(displays != null)
            {
                foreach (IDisplay display in displays)
                {
                    Display dis = display as Display;
                    if (dis != null)
                    {
                        dis.MirrorModeChangeRequest -= MixerManager_MirrorModeChangeRequest;
                        dis.MenuOnHdmiExitRequest -= Disp_MenuOnHdmiExitRequest;
                        dis.DisplayRefreshRequest -= Disp_FireDisplayRefreshRequest;
                    }
                    display.Dispose();
                }
            }
        }


        /// <summary>
        /// A request from any display other than the menu sets the menu's mirror mode. The menu's
        /// own request is ignored, and nothing happens without a menu.
        /// </summary>
        private void MixerManager_MirrorModeChangeRequest(IDisplay sender, bool enable)
        {
            if (Menu == null)
                return;

            if (sender == Menu)  // if menu requests mirror mode, return
                return;

            Menu.MirrorMode = enable;
        }

        /// <summary>
        /// The enable argument is not used: the request always goes through the MenuOnHdmiOut
        /// setter with false, so its permission check and display wait apply.
        /// </summary>
        private void Disp_MenuOnHdmiExitRequest(IDisplay sender, bool enable)
        {
            MenuOnHdmiOut = false;
        }

        /// <summary>
        /// When any display asks for a refresh, every display is told to refresh its page.
        /// </summary>
        private void Disp_FireDisplayRefreshRequest()
        {
            foreach (var display in displays)
                display.PageRefresh();
        }

    }
}
