/*
 * Drives a remote display renderer over UDP. A page change request leaves the current page and
 * sends the new page's layout to the renderer endpoint, and also to the mirror endpoint while
 * MirrorMode is on. For the QML renderer the layout is sent as a layout name; otherwise the JSON
 * file from the templates folder is sent. The page then refreshes itself and pushes incremental
 * JSON updates back through PageUpdateRequest. Initialize must run first, because it creates the
 * socket, the page manager and the HDMI home pages. Page display runs on a worker thread
 * serialized by showPageLock, and each datagram send is serialized by a lock on the socket.
 */
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Display.DisplayPages.HomePages;
using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Display
{
    public class Display : IDisplay, ISurface, IDisposable, IGainChangerSurface, IDisplayObserver
    {
        public delegate void DisplayRefreshDelegate();
        /// <summary>
        /// MirrorModeChangeRequest is raised with true when a MenuMirrorPage is shown on screen,
        /// and with false for any other page. MenuOnHdmiExitRequest is raised with false only from
        /// FireMenuOnHdmiExitRequest.
        /// </summary>
        public event MirrorModeDelegate MirrorModeChangeRequest;
        public event MirrorModeDelegate MenuOnHdmiExitRequest;
        public event DisplayRefreshDelegate DisplayRefreshRequest;
        public delegate void MirrorModeDelegate(IDisplay sender, bool enable);

        public bool MirrorMode
        {
            get
            {
                return mirrorMode;
            }
            set
            {
                // Only a real change has any effect. Turning mirror mode on resends the current
                // layout through PageRefresh, so the mirror receiver gets the full page and not
                // just later updates; turning it off sends nothing.
                if (mirrorMode == value) return;
                mirrorMode = value;
                if (mirrorMode)
                    PageRefresh();
            }
        }

        /// <summary>
        /// hdmi_out adds 100 ms pauses between a layout and its closing "{}" datagram, and
        /// local_usb skips the post-layout wait in ShowPageAsync.
        /// </summary>
        public DisplayOutput Output { get; set; }
        public bool Active { get; set; }
        public bool OnScreen
        {
            get
            {
                return onScreen;
            }
            set
            {
                // The setter acts only on a change and then clears or restores the screen; the
                // constructor writes the field directly, so nothing is sent at construction.
                if (onScreen == value) return;
                onScreen = value;
                SetDisplayOnScreen(onScreen);
            }
        }
        /// <summary>
        /// Cleared at the start of ShowPageAsync, which then polls it for up to 3 s after sending a
        /// new layout; nothing in this class sets it to true.
        /// </summary>
        public bool RefreshPending { get; set; }
        public IDisplayPage CurrentPage
        {
            get
            {
                return currentPage;
            }
        }

        protected OxygenEngine.Model.Mixer mixer;
        protected IPEndPoint rendererEndpoint;
        protected IPEndPoint mirrorEndpoint;
        protected string templatesPath;
        protected Socket outSocket;
        protected Stack<IDisplayPage> pageStack = new Stack<IDisplayPage>();
        protected IDisplayPage currentPage;
        protected IDisplayPage lastShownPage;
        protected DisplayPageManager pageManager = null;
        /// <summary>
        /// Entities passed with the last shown or deferred page, reused by PageRefresh so a forced
        /// refresh keeps the same context.
        /// </summary>
        private IMixerEntity[] currentMixerEntites;
        /// <summary>
        /// While true, SendPageUpdateRequest appends to updateCache instead of sending.
        /// </summary>
        private bool updateCachingEnable = false;
        private JArray updateCache = new JArray();
        private bool mirrorMode = false;
        private bool onScreen;
        /// <summary>
        /// Starts at MinValue so the first LayoutFailed call is never throttled.
        /// </summary>
        private DateTime lastLayoutFailedRefresh = DateTime.MinValue;

        /// <summary>
        /// Serializes ShowPageAsync workers so two page changes cannot interleave their layout
        /// sends and currentPage updates.
        /// </summary>
        private object showPageLock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ip">ip address where the renderer is</param>
        /// <param name="port">renderer port</param>
        /// <param name="templatesPath">path of the folder where the layouts are</param>
        /// <param name="output">the type of output for this instance</param>
        public Display(string ip, int port, string templatesPath, DisplayOutput output, bool onScreen) : this(ip, port, templatesPath, output, onScreen, string.Empty, 0)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ip">ip address where the renderer is</param>
        /// <param name="port">renderer port</param>
        /// <param name="templatesPath">path of the folder where the layouts are</param>
        /// <param name="output">the type of output for this instance</param>
        /// <param name="mirrorIp">ip where the mirror receiver is</param>
        /// <param name="mirrorPort">mirror receiver port</param>
        public Display(string ip, int port, string templatesPath, DisplayOutput output, bool onScreen, string mirrorIp, int mirrorPort)
        {
            // IPAddress.Parse throws on a malformed address, and IPEndPoint throws on a port
            // outside 0 to 65535, so a bad renderer address fails construction.
            rendererEndpoint = new IPEndPoint(IPAddress.Parse(ip), port);
            this.templatesPath = templatesPath;

            // With no mirror address or a port of zero or less, mirrorEndpoint stays null;
            // SendData ignores a null endpoint, so mirror sends become no-ops.
            if (!string.IsNullOrEmpty(mirrorIp) && mirrorPort > 0)
                mirrorEndpoint = new IPEndPoint(IPAddress.Parse(mirrorIp), mirrorPort);

            Output = output;
            this.onScreen = onScreen;
        }

        /// <summary>
        /// Initializes this instance, setting the mixer object
        /// </summary>
        /// <param name="mixer"></param>
        public void Initialize(OxygenEngine.Model.Mixer mixer)
        {
            // Until this socket exists, SendPageUpdateRequest drops every update.
            outSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            this.mixer = mixer;
            pageManager = new DisplayPageManager(this, mixer, pageStack);

            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // On Unix only, this makes sure the product-data display folder exists before a
                // logo is moved into it.
                string productDataDisplayPath = SystemHelper.AdditionalFoldersRootPath + "/product-data/display";
                if (!Directory.Exists(productDataDisplayPath))
                    Directory.CreateDirectory(productDataDisplayPath);

                // Move the custom logo from the usb key to the product data so that it is not altered on updates
                if (File.Exists("/mnt/p5/logo_taltavio.png"))
                {
                    try
                    {
                        // The old copy is deleted first because File.Move throws when the
                        // destination exists; any failure is swallowed so initialization still
                        // reaches InitPages.
                        File.Delete(productDataDisplayPath + "/logo_taltavio.png");
                        File.Move("/mnt/p5/logo_taltavio.png", productDataDisplayPath + "/logo_taltavio.png");
                    }
                    catch
                    {
                    }
                }
            }

            // Runs after mixer is assigned, because InitPages adds pages to mixer.DisplaySettings
            // and hands mixer to each page.
            InitPages();
        }

        public void PageUpdateRequest(JContainer jsonData)
        {
            SendPageUpdateRequest(jsonData);
        }

        public void PageChangeRequest(IDisplayPage nextPage)
        {
            // With a null page the current page is left, but the next overload returns on null, so
            // currentPage keeps its value and nothing new is shown.
            if (nextPage == null)
                LeaveCurrentPage();
            PageChangeRequest(nextPage, null);
        }

        public void PageChangeRequest(IDisplayPage nextPage, params IMixerEntity[] mixerEntities)
        {
            PageChangeRequest(nextPage, true, mixerEntities);
        }

        public virtual void PageChangeRequest(IDisplayPage nextPage, bool addCurrentPageToStack, params IMixerEntity[] mixerEntities)
        {
            // A null page leaves the current page untouched; otherwise the current page is left,
            // dropping its surface registration, before the new one is shown.
            if (nextPage == null)
                return;

            LeaveCurrentPage();
            ShowPage(nextPage, false, mixerEntities);
        }

        public void ResetLeds()
        {
           
        }

        /// <summary>
        /// Resends the current layout with forceRefresh true, which bypasses the same-template
        /// shortcut in ShowPageAsync; it does nothing when no page is current.
        /// </summary>
        public void PageRefresh()
        {
            if (currentPage == null)
                return;

            LeaveCurrentPage();
            ShowPage(currentPage, false, true, currentMixerEntites);
        }

        /// <summary>
        /// Start queueing the commands that should be sent after with PageUpdateEndCachingAndSend
        /// </summary>
        public void PageUpdateBeginCaching()
        {
            // Clearing here drops items left from an earlier batch, since
            // PageUpdateEndCachingAndSend does not clear the cache after sending.
            updateCache.Clear();
            updateCachingEnable = true;
        }

        /// <summary>
        /// Send all the commands that were queued since the PageUpdateBeginCaching was called
        /// </summary>
        public void PageUpdateEndCachingAndSend()
        {
            // Caching is switched off before the call; otherwise PageUpdateRequest would append
            // updateCache's items back into updateCache while enumerating it.
            updateCachingEnable = false;
            if (updateCache.Count > 0)
                PageUpdateRequest(updateCache);
        }

        public void ShowMessage(MessageBoxType messageType, string message, int timeout)
        {
            PageUpdateRequest(DisplayHelper.GetMessageBox(messageType, message, timeout));
        }

        public void ResetTimes()
        {
         
        }

        public void ShowKnob(string label, OxygenEngine.Model.RangeValue value, OxygenEngine.Model.RangeValue preGain, int timeout)
        {
            // The knob popup is suppressed when the current SetPage's source Gain equals the value
            // being shown.
            if (CurrentPage != null
                && CurrentPage is SetPage
                && (CurrentPage as SetPage).Source != null
                && (CurrentPage as SetPage).Source.Gain == value)
                    return;
            PageUpdateRequest(DisplayHelper.GetKnobBox(label, value, preGain, timeout));
        }

        public void LayoutFailed(string layoutName)
        {
            // Throttles refreshes to one per 5 s after the last one actually done. Example: a
            // failure at 0 s refreshes and stamps about 1 s after the sleep, one at 3 s returns
            // here, and one at 7 s proceeds.
            if (MonotonicClock.UtcNow - lastLayoutFailedRefresh < TimeSpan.FromSeconds(5))
                return;

            SystemHelper.Sleep(1000);

            if (currentPage == null)
                return;

            // The layout names are compared case-insensitively, and a failure for any other layout
            // neither refreshes nor updates the timestamp.
            if (!currentPage.TemplateName.ToUpper().Equals(layoutName.ToUpper()))
                return;

            lastLayoutFailedRefresh = MonotonicClock.UtcNow;
            PageRefresh();
        }

        public void SetRefreshInterval(OxygenEngine.Model.Settings.RefreshInterval interval)
        {
            PageUpdateRequest(DisplayHelper.GetRefreshIntervalCommand((int)interval));
        }

        public void ScreenGrab()
        {
            PageUpdateRequest(DisplayHelper.GetScreenGrabCommand(Output.ToString()));
        }

        /// <summary>
        /// Clear the display completely
        /// </summary>
        public virtual void ClearDisplay()
        {
            // Clearing currentPage makes the next ShowPageAsync resend the layout even for the
            // same template.
            currentPage = null;
            currentMixerEntites = null;
            try
            {
                // Sends an empty layout followed by "{}", with the same pause on hdmi_out as
                // ShowPageOnDisplay; send errors are ignored so the message box is still cleared.
                SocketSend(Encoding.UTF8.GetBytes("{ \"id\": \"CLEAR\",\"key\": \"SCREEN_LAYOUT\",\"totalHeight\": 480,\"totalWidth\": 800,\"widgets\": []}"));
                if (Output == DisplayOutput.hdmi_out)
                    SystemHelper.Sleep(100);
                SocketSend(Encoding.UTF8.GetBytes("{}"));
            }
            catch { }

            // A NONE message with empty text and no timeout replaces any message box shown before.
            ShowMessage(MessageBoxType.NONE, string.Empty, 0);
        }

        public void FireDisplayRefreshRequest()
        {
            if (DisplayRefreshRequest != null)
                DisplayRefreshRequest();
        }

        public void Dispose()
        {
            // Calls LeavePage on the page directly and then closes the socket.
            if (currentPage != null)
                currentPage.LeavePage();
            if (outSocket != null)
                outSocket.Close();
        }

        protected virtual void SetDisplayOnScreen(bool onScreen)
        {
            // Going off screen leaves and clears the page; lastShownPage survives, because
            // ClearDisplay nulls only currentPage. Going back on sets the geometry and requests
            // that page again.
            if (!onScreen)
            {
                LeaveCurrentPage();
                ClearDisplay();
            }
            else
            {
                SetScreenGeometry();
                if (lastShownPage != null)
                    PageChangeRequest(lastShownPage);
            }
        }

        protected virtual void SetScreenGeometry()
        {
            try
            {
                SocketSend(Encoding.UTF8.GetBytes("{ \"key\": \"SCREEN_GEOMETRY\",\"x\": 0,\"y\": 0,\"width\": 0,\"height\": 0}"));
            }
            catch { }
        }

        protected virtual void InitPages()
        {
            HomePage1 homePageHdmi1 = new HomePage1() { PageName = "HDMI HOME 1" };
            AbstractHomePageHdmi homePageHdmi2;
            AbstractHomePageHdmi homePageHdmi2_2 = null;
            // The product flags are tested in order and the first match wins. Example: an
            // XRackCompactOrCard mixer with ChannelCount 16 gets "HDMI HOME 2 16Ch" and a
            // 24-channel second page.
            if ((SystemHelper.MixerVersion.Product & MixerProducts.XRACK) > 0)
            {
                homePageHdmi2 = new HomePageHdmi1_3000(10, false) { PageName = "HDMI HOME 2 10Ch" };
                homePageHdmi2_2 = new HomePageHdmi1_3000(18, true) { PageName = "HDMI HOME 2 18Ch" };
            }
            else if ((SystemHelper.MixerVersion.Product & MixerProducts.XRackCompactOrCard) > 0)
            {
                var chNum = SystemHelper.MixerVersion.ChannelCount;
                homePageHdmi2 = new HomePageHdmi1_3000plus(SystemHelper.MixerVersion.ChannelCount, false) { PageName = $"HDMI HOME 2 {chNum}Ch" };
                homePageHdmi2_2 = new HomePageHdmi1_3000plus(SystemHelper.MixerVersion.ChannelCount + 8, true) { PageName = $"HDMI HOME 2 {chNum + 8}Ch" };
            }
            else if ((SystemHelper.MixerVersion.Product & MixerProducts.MAX) > 0)
            {
                homePageHdmi2 = new HomePageHdmi1_2000(12, false) { PageName = "HDMI HOME 2 12Ch" };
                homePageHdmi2_2 = new HomePageHdmi1_2000(20, true) { PageName = "HDMI HOME 2 20Ch" };
            }
            else
            {
                homePageHdmi2 = new HomePageHdmi1_1000(6, false) { PageName = "HDMI HOME 2 6Ch" };
                homePageHdmi2_2 = new HomePageHdmi1_1000(12, true) { PageName = "HDMI HOME 2 14Ch" };
            }

            HomePageHdmi4 homePageHdmi3 = new HomePageHdmi4() { PageName = "HDMI HOME 3" };
            HomePageHdmi3 testPage = new HomePageHdmi3() { PageName = "TEST PAGE" };
            MenuMirrorPage menuMirrorPage = new MenuMirrorPage() { PageName = "MENU MIRROR" };

            // The order of these Add calls sets the order of HdmiHomePages.
            mixer.DisplaySettings.HdmiHomePages.Add(homePageHdmi1);
            mixer.DisplaySettings.HdmiHomePages.Add(homePageHdmi2);
            if (homePageHdmi2_2 != null)
                mixer.DisplaySettings.HdmiHomePages.Add(homePageHdmi2_2);
            mixer.DisplaySettings.HdmiHomePages.Add(homePageHdmi3);
            mixer.DisplaySettings.HdmiHomePages.Add(testPage);
            // The menu mirror page is listed only for compatible products, but it is wired to this
            // display and the mixer in every case.
            if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.MixerDisplayMenuMirror))
                mixer.DisplaySettings.HdmiHomePages.Add(menuMirrorPage);

            // Each page gets this display as its observer and the mixer as its data source.
            homePageHdmi1.DisplayObserver = this;
            homePageHdmi1.Mixer = mixer;
            homePageHdmi2.DisplayObserver = this;
            homePageHdmi2.Mixer = mixer;
            if (homePageHdmi2_2 != null)
            {
                homePageHdmi2_2.DisplayObserver = this;
                homePageHdmi2_2.Mixer = mixer;
            }
            homePageHdmi3.DisplayObserver = this;
            homePageHdmi3.Mixer = mixer;
            testPage.DisplayObserver = this;
            testPage.Mixer = mixer;
            menuMirrorPage.DisplayObserver = this;
            menuMirrorPage.Mixer = mixer;
        }

        protected virtual void LeaveCurrentPage()
        {
            // The page is removed from SurfaceManager only when it was registered; only
            // AbstractDisplayPage instances get LeavePage, and currentPage is not cleared here.
            if(currentPage != null && currentPage is ISurface && SurfaceManager.Instance.Surfaces.Contains(currentPage as ISurface))
                SurfaceManager.Instance.Remove(currentPage as ISurface);

            if (currentPage is AbstractDisplayPage)
                (currentPage as AbstractDisplayPage).LeavePage();
        }

        protected virtual void ShowPage(IDisplayPage page, bool restoreStackPageData, params IMixerEntity[] mixerEntities)
        {
            ShowPage(page, restoreStackPageData, false, mixerEntities);
        }

        protected virtual void ShowPage(IDisplayPage page, bool restoreStackPageData, bool forceRefresh, params IMixerEntity[] mixerEntities)
        {
            // Off screen, the page and its entities are only remembered, so
            // SetDisplayOnScreen(true) can show them later.
            if (!OnScreen)
            {
                lastShownPage = page;
                currentMixerEntites = mixerEntities;
                return;
            }

            // The mirror page sends no layout. It clears this display and asks listeners to turn
            // mirror mode on; currentPage is not set.
            if (page is MenuMirrorPage)
            {
                ClearDisplay();
                if (MirrorModeChangeRequest != null)
                    MirrorModeChangeRequest(this, true);
            }
            else
            {
                if (MirrorModeChangeRequest != null)
                    MirrorModeChangeRequest(this, false);

                // A MenuDisplay blocks until the worker finishes, while other displays return at
                // once and let it run in the background.
                if (this is MenuDisplay)
                    ShowPageAsync(page, forceRefresh, mixerEntities).GetAwaiter().GetResult();
                else
                    ShowPageAsync(page, forceRefresh, mixerEntities);
            }
        }

        private async Task ShowPageAsync(IDisplayPage page, bool forceRefresh, params IMixerEntity[] mixerEntities)
        {
            await Task.Run(() =>
            {
                // If the lock is not free within 4 s, the request is dropped without showing
                // anything.
                if (Monitor.TryEnter(showPageLock, 4000))
                {
                    try
                    {
                    RefreshPending = false;
                    var refreshPage = true;
                    var pageChange = true;

                    // Same template and no force means the layout is not resent and only the
                    // page's Refresh runs.
                    if (currentPage != null && currentPage.TemplateName == page.TemplateName && !forceRefresh)
                        refreshPage = false;

                    if (refreshPage)
                    {
                        // currentPage stays null while the layout is sent, and remains null if
                        // sending fails, so a later request for the same template resends it.
                        currentPage = null;
                        EngineLogger.AddLog(ENUM_LogType.DEBUG, "Display: show page on display");
                        if (!ShowPageOnDisplay(page))
                            pageChange = false;
                    }

                    if (pageChange)
                    {
                        currentPage = page;
                        lastShownPage = page;
                        currentMixerEntites = mixerEntities;

                        // A page that is also a surface is registered with SurfaceManager here and
                        // removed again in LeaveCurrentPage.
                        if (currentPage is ISurface)
                            SurfaceManager.Instance.Add(currentPage as ISurface);

                        EngineLogger.AddLog(ENUM_LogType.DEBUG, "Display: refresh page");
                        if (currentPage != null)
                        {
                            // After a new layout on a non-USB output, this polls every 1 ms for up
                            // to 3 s until RefreshPending turns true; with a debugger attached it
                            // waits a fixed 500 ms instead.
                            if (refreshPage && Output != DisplayOutput.local_usb)
                            {
                                DateTime waitStart = MonotonicClock.UtcNow;
                                while ((MonotonicClock.UtcNow - waitStart).TotalMilliseconds < 3000)
                                {
                                    if (System.Diagnostics.Debugger.IsAttached)
                                    {
                                        SystemHelper.Sleep(500);
                                        break;
                                    }
                                    if (RefreshPending)
                                    {
                                        break;
                                    }
                                    SystemHelper.Sleep(1);
                                }
                            }

                            // currentPage is read once, so the null check, Refresh and Display
                            // assignment use one reference even if ClearDisplay nulls the field
                            // meanwhile.
                            var refreshedPage = currentPage;
                            if (refreshedPage != null)
                                refreshedPage.Refresh();
                            if (refreshedPage is IDisplayAwarePage)
                                (refreshedPage as IDisplayAwarePage).Display = this;
                        }

                        EngineLogger.AddLog(ENUM_LogType.DEBUG, "Display: refresh page finished");
                    }

                    }
                    finally
                    {
                        Monitor.Exit(showPageLock);
                    }
                }
            });
        }

        protected virtual bool ShowPageOnDisplay(IDisplayPage page)
        {
            // An empty template name fails, leaving currentPage null in ShowPageAsync.
            if (string.IsNullOrEmpty(page.TemplateName))
                return false;

            if (SystemHelper.QmlGUI)
            {
                // The QML renderer takes only the layout name: {"key": "SCREEN_LAYOUT", "value":
                // name}.
                JProperty key = new JProperty("key", "SCREEN_LAYOUT");
                JProperty value = new JProperty("value", page.TemplateName);

                JObject jsonData = new JObject(key, value);

                string json = jsonData.ToString();

                SocketSend(Encoding.UTF8.GetBytes(json));
            }
            else
            {
                // Example: templatesPath "/t" and template "home" give "/t/home.json"; the whole
                // file is sent as is.
                string layoutPath = Path.Combine(templatesPath, page.TemplateName) + ".json";

                if (!File.Exists(layoutPath))
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot find display page file " + layoutPath);
                    return false;
                }

                EngineLogger.AddLog(ENUM_LogType.DEBUG, "Sending page " + page.TemplateName + " to " + rendererEndpoint.Address.ToString() + ":" + rendererEndpoint.Port.ToString());

                try
                {
                    byte[] jsonData = File.ReadAllBytes(layoutPath);
                    SocketSend(jsonData);
                    if (Output == DisplayOutput.hdmi_out)
                        SystemHelper.Sleep(100);
                    // The "{}" datagram follows every layout send, as in ClearDisplay.
                    SocketSend(Encoding.UTF8.GetBytes("{}"));
                }
                catch (Exception ex)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Error showing menu page - " + ex.Message);
                    return false;
                }
            }
            EngineLogger.AddLog(ENUM_LogType.DEBUG, "Sent page " + page.TemplateName + " to " + rendererEndpoint.Address.ToString() + ":" + rendererEndpoint.Port.ToString());

            return true;
        }

        protected void SocketSend(byte[] jsonData)
        {
            // Every payload goes to the renderer; while MirrorMode is on it is also sent to the
            // mirror endpoint, which is skipped when null.
            SendData(jsonData, rendererEndpoint);

            if (MirrorMode)
            {
                SendData(jsonData, mirrorEndpoint);
            }
        }

        protected void FireMenuOnHdmiExitRequest()
        {
            MenuOnHdmiExitRequest?.Invoke(this, false);
        }

        private void SendData(byte[] jsonData, IPEndPoint ep)
        {
            if (ep == null)
                return;
            // If the socket lock is not obtained within 2 s, the payload is dropped silently.
            if (Monitor.TryEnter(outSocket, 2000))
            {
                try
                {
                // Payloads under 55000 bytes go as one datagram; larger ones are split into
                // 55000-byte chunks with a 100 ms pause after each full chunk.
                if (jsonData.Length < 55000)
                    outSocket.SendTo(jsonData, ep);
                else
                {
                    int sendOffset = 0;
                    int size = 55000;
                    while (true)
                    {
                        if ((jsonData.Length - sendOffset) < 55000)
                            size = (jsonData.Length - sendOffset);
                        byte[] buffer = new byte[size];
                        Array.Copy(jsonData, sendOffset, buffer, 0, size);
                        outSocket.SendTo(buffer, ep);
                        if (size == 55000)
                            SystemHelper.Sleep(100);
                        sendOffset += size;
                        if (sendOffset >= jsonData.Length)
                            break;
                    }

                    // A final one-byte datagram follows when the last chunk was full. Example:
                    // 120000 bytes go as 55000, 55000 and 10000 with no trailer; exactly 55000
                    // goes as one chunk, a pause and the trailer.
                    if (size == 55000)
                        outSocket.SendTo(new byte[1], ep);
                }
                }
                finally
                {
                    Monitor.Exit(outSocket);
                }
            }
        }

        private void SendPageUpdateRequest(JContainer jsonData)
        {
            if (outSocket == null)
                return;

            // While caching, each element of an array is added as its own item, and each must be a
            // JObject or the cast throws; any other container is added whole.
            if (updateCachingEnable)
            {
                if (jsonData is JArray)
                {
                    foreach (JObject item in (jsonData as JArray))
                        updateCache.Add(item);
                }
                else
                    updateCache.Add(jsonData);
            }
            else
            {
                try
                {
                    // Serialized with Newtonsoft's default ToString, which is indented JSON.
                    // Failures are logged as warnings with separate entries for socket errors, and
                    // the update is lost.
                    SocketSend(Encoding.UTF8.GetBytes(jsonData.ToString()));
                }
                catch (Exception ex)
                {
                    if (ex is SocketException)
                        EngineLogger.AddLog(ENUM_LogType.WARNING, EngineLoggerMaskedEntries.ErrorUpdatingPageSocket);
                    else
                        EngineLogger.AddLog(ENUM_LogType.WARNING, EngineLoggerMaskedEntries.ErrorUpdatingPage);
                }
            }
        }
    }
}
