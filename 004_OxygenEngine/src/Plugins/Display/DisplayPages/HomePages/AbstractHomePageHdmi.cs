/*
 * Drives a display page bound to the "hdmi-home" template by turning mixer state callbacks into
 * JSON property updates sent through DisplayObserver.PageUpdateRequest. Refresh rebuilds the bus
 * VU meter map, pushes Bluetooth, channel, network and subsystem state, draws the microphone
 * panels once, and then starts a 500 ms timer. Many callbacks only raise micStatusRefreshPending.
 * Each timer tick takes micStatusLock, redraws the microphone panels if that flag is set, and
 * pushes the on-air counters. SetChannelActiveSource maintains the map from source VU meters to
 * channels, and SetVuMeterLevels reads that map to fan each level report out to the right widgets.
 * Every update names its widget either by base name plus a zero-based index when
 * SystemHelper.QmlGUI is set, or by base name with the one-based channel number appended.
 */
using MidiDevices;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using OxygenProtocolMultiFunctionSignalsSampleMode = OxygenEngine.Plugins.OxygenProtocolMultiFunctionSignalsSampleMode;
using Source = OxygenEngine.Model.Sources.Source;
using System.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Snapshot;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;

namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    /// <summary>
    /// The class implements many surface interfaces so the mixer can report state to it. Members
    /// with empty bodies accept those notifications and change nothing on this page.
    /// </summary>
    public abstract class AbstractHomePageHdmi : AbstractDisplayPage, IHomePage, IGainChangerSurface,
        ISourceSelectSurface, IMonitoringVolumeSurface, IMonitoringSourceSurface, ICodeBypassablePage,
        IVuMeterManualRefreshSurface, IVuMeterSurface, IDateTimeConfigSurface, IEqChannelSurface, IBusSelectSurface, ISystemUpdateSurface,
        ISystemStatusSurface, ISnapshotSurface, IVoltageStatusSurface, ISourceMicMonoSurface, ISourceConfigSurface
    {

        #region Fields
        /// <summary>
        /// Raised by callbacks that can change a microphone's on-air or 48V indicator. The timer
        /// tick clears it before calling RefreshMicStatus, so a change that arrives during that
        /// refresh raises it again and is handled on the next tick.
        /// </summary>
        private bool micStatusRefreshPending;
        /// <summary>
        /// Guards re-entry within a tick, on top of the monitor taken on micStatusLock.
        /// </summary>
        private bool timerRunning;
        /// <summary>
        /// Running states from the previous tick. RefreshCounters uses them to keep sending while
        /// either counter runs and to send one final update when both have stopped.
        /// </summary>
        private bool lastStudioRunning;
        private bool lastCrRunning;
        /// <summary>
        /// Maps a source's post-gain VU meter to every channel id currently showing that source.
        /// Several channels can share one source, so a single level report may update several
        /// widgets.
        /// </summary>
        private Dictionary<VuMeter, List<int>> dicChannelVumeters = new Dictionary<VuMeter, List<int>>();
        /// <summary>
        /// Maps each bus meter to the name used to build its widget name, "vuMeter" + name. This
        /// map is rebuilt on every Refresh.
        /// </summary>
        private Dictionary<VuMeter, string> dicBusesVumeters = new Dictionary<VuMeter, string>();
        /// <summary>
        /// Created on the first Refresh that finds it null, and stopped and released by Dispose.
        /// </summary>
        private Timer timerCounter = null;
        private IDisplay display = null;
        /// <summary>
        /// Holds the last OnAir and P48 values sent for each microphone slot, keyed 0 to 4.
        /// RefreshMicStatus uses it to resend the indicators of a slot only when one of them
        /// changes.
        /// </summary>
        private Dictionary<int, MicStatus> dicMicStatusCache = new Dictionary<int, MicStatus>();
        /// <summary>
        /// Shared by Refresh and the timer tick. The tick uses TryEnter, so when the lock is busy
        /// the tick is skipped instead of waiting.
        /// </summary>
        private readonly object micStatusLock = new object();
        #endregion

        #region Contructors & Destructors
        /// <summary>
        /// Tells the base page which display template to load.
        /// </summary>
        public AbstractHomePageHdmi()
        { TemplateName = "hdmi-home"; }
        #endregion

        /// <summary>
        /// Stops the timer and detaches the handler before releasing it, so no further tick can
        /// push updates. Removing a newly created delegate works because delegate equality compares
        /// the target and the method. Setting the field to null lets the next Refresh build a new
        /// timer and makes repeated calls harmless.
        /// </summary>
        public virtual void Dispose()
        {
            if (timerCounter != null)
            {
                timerCounter.Stop();
                timerCounter.Elapsed -= new ElapsedEventHandler(TimerCounter_Elapsed);
                timerCounter.Dispose();
                timerCounter = null;
            }
        }

        #region Members
        /// <summary>
        /// Leaving the page stops the periodic updates. The VU meter maps stay as they are until
        /// the next Refresh clears them.
        /// </summary>
        public override void LeavePage()
        { Dispose(); }

        public void Initialize(ISurfaceObserver observer)
        {
        }

        /// <summary>
        /// Returns before doing anything when no observer is attached, so the timer is not started
        /// either. dicChannelVumeters is emptied here and refilled only by the
        /// SetChannelActiveSource calls that follow.
        /// </summary>
        public override void Refresh()
        {
            if (DisplayObserver == null) return;


            dicChannelVumeters.Clear();
            dicBusesVumeters.Clear();

            // Each bus meter is registered before it is refreshed, so levels reported as a result
            // of that refresh already find their widget name.
            foreach (Bus i in this.Mixer.Buses.Values)
            {
                dicBusesVumeters.Add(i.VuMeterPostGain, i.VuMeterPostGain.Name);
                i.VuMeterPostGain.Refresh(true);
            }

            // The Bluetooth labels are shown only when the engine is an IOxygenEngine with a
            // non-empty BluetoothID. The second label is added only when BluetoothID2 is also set,
            // and all of them go out in one batch.
            if (AbstractEngine.Instance is IOxygenEngine engine)
            {
                if (!string.IsNullOrEmpty(engine.DSPVersion.BluetoothID))
                {
                    JArray status = new JArray();

                    string bluetoothStr = engine.DSPVersion.BluetoothIDFull;
                    status.Add(DisplayHelper.GetPropertyUpdate("imgBluetooth", "visible", true));
                    status.Add(DisplayHelper.GetPropertyUpdate("lb_bluetooth_id", "textPrimary", bluetoothStr));
                    if (!string.IsNullOrEmpty(engine.DSPVersion.BluetoothID2))
                        status.Add(DisplayHelper.GetPropertyUpdate("lb_bluetooth_id_2", "textPrimary", engine.DSPVersion.BluetoothID2Full));

                    DisplayObserver.PageUpdateRequest(status);
                }
            }

            // The loop works on a snapshot of the channels. Channels marked IsVjPro are skipped,
            // and each other channel refresh is followed by a 400 ms sleep. With eight such
            // channels, for example, Refresh blocks for about 3.2 s here, plus the 300 ms sleep
            // further down.
            List<FaderChannel> channels = Mixer.FaderChannels.Values.ToList();
            int n = 0;
            while (n < channels.Count)
            {
                FaderChannel channel = channels[n];

                if (channel.IsVjPro)
                {

                }
                else
                {
                    channel.Refresh(this);
                    SystemHelper.Sleep(400);
                }

                n++;
            }

            SetNetworkConfig();

            // Each subsystem receives this page as the surface it reports its state to.
            Mixer.SystemState.Refresh(this);
            Mixer.DateTimeSettings.Refresh(this);
            Mixer.GPIOController.Refresh(this);
            Mixer.Snapshots.Refresh(this);

            // Only microphones of type SourceMicGPI are refreshed here.
            foreach (SourceMicMono mic in Mixer.SourcesMicrophone)
            {
                if (mic is SourceMicGPI micGpi)
                    micGpi.Refresh(this);
            }

            if (Mixer.MonitoringStudio != null) Mixer.MonitoringStudio.Refresh(this);
            if (Mixer.MonitoringControlRoom != null) Mixer.MonitoringControlRoom.Refresh(this);
            Mixer.VoltageStatus.Refresh(this);
            SystemHelper.Sleep(300);

            // The first microphone status is drawn under the lock, so it cannot interleave with a
            // timer tick.
            lock (micStatusLock) RefreshMicStatus();

            // A timer is only created when none exists, so calling Refresh again reuses the
            // running one. System.Timers.Timer repeats by default and raises Elapsed on
            // thread-pool threads.
            if (timerCounter == null)
            {
                int wait = 500;

                timerCounter = new System.Timers.Timer(wait);
                timerCounter.Elapsed += TimerCounter_Elapsed;
                timerCounter.Start();
            }
        }

        public void ResetLeds()
        {
        }

        /// <summary>
        /// Exactly one of the A and B source labels gets an enabled status, chosen by channel.ChB.
        /// In the non-QML naming, channel 3 addresses "lblSrc3A" and "lblSrc3B".
        /// </summary>
        public void SetChannelActiveSource(int channelID, Source source)
        {
            if (DisplayObserver == null) return;
            if (!Mixer.FaderChannels.TryGetValue(channelID, out FaderChannel channel)) return;
            if (channel.IsVjPro) return;

            bool enabledPageA = !channel.ChB;
            bool enabledPageB = channel.ChB;
            if (SystemHelper.QmlGUI)
            {
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcA", channelID - 1, "status", enabledPageA));
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcB", channelID - 1, "status", enabledPageB));
            }
            else
            {
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(GetSourceLabelName(channelID, false), "status", enabledPageA));
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(GetSourceLabelName(channelID, true), "status", enabledPageB));
            }

            // Moves the channel from the list of its previous meter to the list of the new
            // source's meter. For example, if channels 1 and 2 both show meter M and channel 1
            // switches to source S, M keeps [2] and S gets [1]. When a list becomes empty its key
            // is removed, so SetVuMeterLevels stops addressing that meter.
            VuMeter oldVuMeter = null;
            foreach (KeyValuePair<VuMeter, List<int>> vmCh in this.dicChannelVumeters)
            {
                if (vmCh.Value.Contains(channelID))
                {
                    oldVuMeter = vmCh.Key;
                    break;
                }
            }

            if (oldVuMeter != null)
            {
                dicChannelVumeters[oldVuMeter].Remove(channelID);
                if (dicChannelVumeters[oldVuMeter].Count == 0)
                    dicChannelVumeters.Remove(oldVuMeter);
            }

            if (!dicChannelVumeters.TryGetValue(source.VuMeterPostGain, out List<int> lstChanId))
            {
                lstChanId = new List<int>();
                dicChannelVumeters[source.VuMeterPostGain] = lstChanId;
            }
            lstChanId.Add(channelID);

            // A mono source shows one meter bar and any other source shows two.
            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("vuMeterSrc" + channelID, "numVuMeters", source.IsMono ? 1 : 2));

            // A change of active source can change which microphones count as on air, so the
            // panels are redrawn on the next tick.
            micStatusRefreshPending = true;
        }

        public void SetChannelSourceA(int channelID, Source source)
        {
            if (DisplayObserver == null) return;

            DisplayObserver.PageUpdateRequest(GetSourceNameUpdateObject(channelID, false, source));
        }

        public void SetChannelSourceB(int channelID, Source source)
        {
            if (DisplayObserver == null) return;

            DisplayObserver.PageUpdateRequest(GetSourceNameUpdateObject(channelID, true, source));
        }

        public void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        {
        }

        public void SetFaderLedColor(int channelIndex, Color color)
        {

        }

        /// <summary>
        /// Both cut and mute rebuild the whole indicator from the bus's current Mute, Cut and
        /// CutLevel properties instead of using the passed arguments.
        /// </summary>
        public void SetMonitoringCut(BusMonitoring bus, bool cut, CutAttLevel cutLevel)
        {
            EvaluateMuteCutAtt(bus);
        }

        public void SetMonitoringMute(BusSingleSelection bus, bool mute)
        {
            if (!(bus is BusMonitoring busm)) return;
            EvaluateMuteCutAtt(busm);
        }

        /// <summary>
        /// Buses other than the four monitoring outputs resolve to an empty name and are ignored.
        /// The font color is reset to the normal value here, which also clears the high-volume
        /// color set by SetMonitoringVolume until the next volume update. Mute takes priority over
        /// cut: Mute shows a blinking "MUTE", Cut with CutLevel.cut shows "CUT", any other cut
        /// level shows "ATT", and with neither set blinking is turned off.
        /// </summary>
        private void EvaluateMuteCutAtt(BusMonitoring bus)
        {
            if (DisplayObserver == null) return;
            string monNum = GetMonitoringLabelName(bus);
            if (string.IsNullOrEmpty(monNum)) return;
            monNum += "Gain";

            JArray ja = new JArray();
            ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "fontColor", "#FEFEFE"));
            if (bus.Mute)
            {
                ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "blinking", 1));
                ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "textBlinking", "MUTE"));
            }
            else if (bus.Cut)
            {
                ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "blinking", 1));
                ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "textBlinking", bus.CutLevel == CutAttLevel.cut ? "CUT" : "ATT"));
            }
            else
                ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "blinking", 0));

            DisplayObserver.PageUpdateRequest(ja);
        }

        /// <summary>
        /// The volume is written with at least two digits, so 5 becomes "05" and 100 stays "100".
        /// Values above 80 switch to the alternate font color, and 80 itself keeps the normal
        /// color.
        /// </summary>
        public void SetMonitoringVolume(BusSingleSelection bus, int volume)
        {
            string monNum = GetMonitoringLabelName(bus);
            if (string.IsNullOrEmpty(monNum)) return;
            monNum += "Gain";

            JArray ja = new JArray();
            ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "textPrimary", volume.ToString("00")));
            if (volume > 80)
                ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "fontColor", "#FE0000"));
            else
                ja.Add(DisplayHelper.GetPropertyUpdate(monNum, "fontColor", "#FEFEFE"));

            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(ja);
        }

        /// <summary>
        /// Besides the ON panel, the start state feeds into the on-air evaluation, so a microphone
        /// refresh is scheduled.
        /// </summary>
        public void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        {
            if (DisplayObserver != null)
            {
                DisplayObserver.PageUpdateRequest(GetOnStartUpdateObject(channelIndex, value));
            }

            micStatusRefreshPending = true;
        }

        public void SetOnStartButtonLed(int channelIndex, Color color, ButtonLedState value)
        {
        }

        /// <summary>
        /// A null input is ignored. The source label for a monitoring output takes the "Src"
        /// suffix, for example "lbStSpkSrc".
        /// </summary>
        public void SetMonitoringInput(BusSingleSelection bus, IBusInputEntity input)
        {
            if (input == null) return;

            string monNum = GetMonitoringLabelName(bus);
            if (string.IsNullOrEmpty(monNum)) return;
            monNum += "Src";

            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(monNum, "textPrimary", input.Name));
        }

        public void SetPflLed(int channelIndex, FaderChannelState value)
        {
        }

        /// <summary>
        /// Only Source entities are handled. Every channel whose A or B selection is that source
        /// gets its label renamed, and a channel with the source selected on both sides gets both
        /// labels renamed.
        /// </summary>
        public void SetCustomName(ICustomNameEntity entity)
        {
            if (!(entity is Source src)) return;

            if (DisplayObserver == null) return;

            foreach (KeyValuePair<int, FaderChannel> channel in Mixer.FaderChannels)
            {
                if (channel.Value.SelectedSourceA == src)
                    DisplayObserver.PageUpdateRequest(GetSourceNameUpdateObject(channel.Key, false, src));

                if (channel.Value.SelectedSourceB == src)
                    DisplayObserver.PageUpdateRequest(GetSourceNameUpdateObject(channel.Key, true, src));
            }
        }

        public void UpdateSourcesList(List<Source> inputs)
        {
        }

        /// <summary>
        /// Levels are converted to percentages on a 20 dB top scale. The bottom of the scale is -60
        /// dB for bus meters and -50 dB for meters currently shown by channels.
        /// </summary>
        public void SetVuMeterLevels(VuMeter sender, double levelL, double levelR)
        {
            double topValue = 20;
            double bottomValue = -60;

            string busnum = null;
            if (dicChannelVumeters.TryGetValue(sender, out List<int> lstChanId))
                bottomValue = -50;

            List<string> names = new List<string>();

            double percL = EngineHelper.GetGainPercentageFromdB(levelL, bottomValue, topValue);
            double percR = EngineHelper.GetGainPercentageFromdB(levelR, bottomValue, topValue);

            JArray update = new JArray();
            // A meter found in the channel map is never looked up in the bus map. A meter found in
            // neither map produces no property updates: the non-QML branch returns without
            // sending, while the QML branch still sends an empty array.
            if (SystemHelper.QmlGUI)
            {
                if (lstChanId != null)
                    foreach (int chanId in lstChanId)
                    {
                        update.Add(DisplayHelper.GetPropertyUpdate("vuMeterSrc", chanId - 1, "valueAPerc", percL));
                        update.Add(DisplayHelper.GetPropertyUpdate("vuMeterSrc", chanId - 1, "valueBPerc", percR));
                    }
                else if (dicBusesVumeters.TryGetValue(sender, out busnum))
                {
                    update.Add(DisplayHelper.GetPropertyUpdate("vuMeter" + busnum, "valueAPerc", percL));
                    update.Add(DisplayHelper.GetPropertyUpdate("vuMeter" + busnum, "valueBPerc", percR));
                }
            }
            else
            {
                if (lstChanId != null)
                    foreach (int chanId in lstChanId)
                        names.Add("vuMeterSrc" + chanId);
                else if (dicBusesVumeters.TryGetValue(sender, out busnum))
                    names.Add("vuMeter" + busnum);

                if (names.Count == 0) return;

                foreach (string name in names)
                {
                    update.Add(DisplayHelper.GetPropertyUpdate(name, "valueAPerc", percL));
                    update.Add(DisplayHelper.GetPropertyUpdate(name, "valueBPerc", percR));
                }
            }

            DisplayObserver.PageUpdateRequest(update);
        }

        /// <summary>
        /// Every bus meter is listed, plus the active-source meter of each channel not marked
        /// IsVjPro, all at the low sample mode. Channels sharing one source list the same meter
        /// more than once.
        /// </summary>
        public List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode()
        {
            List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> ls = new List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>>();

            foreach (Bus bus in this.Mixer.Buses.Values)
                ls.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(bus.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));

            foreach (FaderChannel channel in Mixer.FaderChannels.Values)
                if (!channel.IsVjPro && channel.ActiveSource != null && channel.ActiveSource.VuMeterPostGain != null)
                    ls.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(channel.ActiveSource.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));

            return ls;
        }

        /// <summary>
        /// eqPageShowing does not affect the label; only eqEnable is used.
        /// </summary>
        public void SetEqButtonLed(int channelId, Source src, bool eqEnable, bool eqPageShowing)
        {
            if (DisplayObserver == null) return;

            DisplayObserver.PageUpdateRequest(GetEqUpdateObject(channelId, eqEnable));
        }

        public void SetDateTimeNTP(bool value)
        {
            if (DisplayObserver == null) return;

            // The NTP status is sent as 1 or 0.
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblNTP", "status", value ? 1 : 0));
        }

        public virtual void SetDateTimeNTPsync(bool visible, bool value)
        {
        }

        public void SetDateTimeDateFormat(DateFormat value)
        {
            if (DisplayObserver == null) return;
            // Only mm_dd_yyyy sets the month-first flag; every other date format sends 0.
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("onairclockWidget", "dateMMDD", value == DateFormat.mm_dd_yyyy ? 1 : 0));
        }

        public void SetDateTimeTimeFormat(TimeFormat value)
        {
            if (DisplayObserver == null) return;
            // Only h12 sets the 12-hour flag; every other time format sends 0.
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("onairclockWidget", "time12h", value == TimeFormat.h12 ? 1 : 0));

        }

        /// <summary>
        /// Bus assignment can change on-air status, so only a microphone refresh is scheduled.
        /// </summary>
        public void SetBusLed(int id, Bus bus, Source src, FaderChannelState value)
        {
            micStatusRefreshPending = true;
        }

        public void SetBusButtonLed(int id, string busId, Color color, ButtonLedState ledState)
        {
            micStatusRefreshPending = true;
        }

        public void SetCurrentVersion(MixerVersion version)
        {
            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lb_version", "textPrimary", "v. " + version.version_number));
        }

        /// <summary>
        /// The label changes only for a finished, error-free remote version with a number that
        /// differs from the current one. The text keeps the current version number and appends a
        /// marker symbol, and a different symbol is chosen while the update phase is Restart.
        /// </summary>
        public void SetRemoteVersion(MixerVersion version)
        {
            if (version == null) return;
            if (version.Checking) return;
            if (string.IsNullOrEmpty(version.version_number)) return;
            if (Mixer.SystemState.CurrentMixerVersion.Equals(version)) return;
            if (version.Error) return;

            string strUpdate = char.ConvertFromUtf32(8593);
            if (Mixer.SystemState.UpdateState.Phase == GalvoRo.Updater.UpdatePhase.Restart)
                strUpdate = char.ConvertFromUtf32(8634);

            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lb_version", "textPrimary", "v. " + Mixer.SystemState.CurrentMixerVersion.version_number + " " + strUpdate));
        }

        public void SetUpdateState(UpdateState state)
        {
        }

        /// <summary>
        /// Both IP labels are sent as separate requests.
        /// </summary>
        public void SetNetworkConfig()
        {
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lb_ipaddress1", "textPrimary", Mixer.IpSettings.Address1.IP));
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lb_ipaddress2", "textPrimary", Mixer.IpSettings.Address2.IP));
        }

        /// <summary>
        /// Only the snapshot name is shown; the button argument is not used.
        /// </summary>
        public void SetLoadedSnapshot(string name, SnapShotButton button)
        {
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblLoadedSnapshot", "textPrimary", name));
        }
        #endregion Members

        #region Helpers
        /// <summary>
        /// Runs on a thread-pool thread every 500 ms. If Refresh or an earlier tick holds the lock,
        /// this tick is skipped. The pending flag is cleared before the microphone refresh so that
        /// a change arriving during it is not lost.
        /// </summary>
        private void TimerCounter_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (DisplayObserver == null) return;
            if (!System.Threading.Monitor.TryEnter(micStatusLock)) return;
            try
            {
                if (timerRunning) return;
                timerRunning = true;

                if (micStatusRefreshPending)
                {
                    micStatusRefreshPending = false;
                    RefreshMicStatus();
                }

                RefreshCounters();

                timerRunning = false;
            }
            finally
            {
                System.Threading.Monitor.Exit(micStatusLock);
            }
        }

        /// <summary>
        /// Counter values are whole milliseconds truncated by the int cast, and the control room
        /// counter drives counter1 while the studio counter drives counter2. If both counters were
        /// stopped on the last tick and are still stopped, nothing is sent. When the studio counter
        /// stops, the next tick still sends one update showing it stopped, and later ticks stay
        /// quiet.
        /// </summary>
        private void RefreshCounters()
        {
            Mixer.GetOnAirTimeSpan(StudioControlRoomValue.st, out bool runningSt, out TimeSpan timeSpanSt);
            int st = (int)timeSpanSt.TotalMilliseconds;

            Mixer.GetOnAirTimeSpan(StudioControlRoomValue.cr, out bool runningCr, out TimeSpan timeSpanCr);
            int cr = (int)timeSpanCr.TotalMilliseconds;

            if (lastStudioRunning == false && runningSt == false && lastCrRunning == false && runningCr == false) return;

            lastCrRunning = runningCr;
            lastStudioRunning = runningSt;

            JArray update = new JArray();
            update.Add(DisplayHelper.GetPropertyUpdate("counter1", "counterValue", cr));
            update.Add(DisplayHelper.GetPropertyUpdate("counter2", "counterValue", st));
            update.Add(DisplayHelper.GetPropertyUpdate("counter1", "counterRunning", runningCr ? 1 : 0));
            update.Add(DisplayHelper.GetPropertyUpdate("counter2", "counterRunning", runningSt ? 1 : 0));
            DisplayObserver.PageUpdateRequest(update);
        }

        /// <summary>
        /// The panel is visible when the semiON or on flag bit is set. The background color depends
        /// only on whether the value equals priv exactly; every other value gets the default color.
        /// </summary>
        private JArray GetOnStartUpdateObject(int channelIndex, FaderChannelState value)
        {
            int visible = 0;
            string bgColor = value == FaderChannelState.priv ? "blue" : "#EF7F1A";
            if ((value & (FaderChannelState.semiON | FaderChannelState.on)) > 0)
                visible = 1;
            else if (value == FaderChannelState.off)
                visible = 0;

            JArray update = new JArray();
            if (SystemHelper.QmlGUI)
            {
                update.Add(DisplayHelper.GetPropertyUpdate("pnlSrcON", channelIndex - 1, "visible", visible));
                update.Add(DisplayHelper.GetPropertyUpdate("pnlSrcON", channelIndex - 1, "colorBg", bgColor));
                return update;
            }
            else
            {
                string pnlSrcON = "pnlSrcON" + channelIndex;
                update.Add(DisplayHelper.GetPropertyUpdate(pnlSrcON, "visible", visible));
                update.Add(DisplayHelper.GetPropertyUpdate(pnlSrcON, "colorBg", bgColor));
                return update;
            }


        }

        /// <summary>
        /// The QML branch sends the status as a bool, while the named-widget branch sends 1 or 0;
        /// both dim the label's font when the EQ is off.
        /// </summary>
        private JContainer GetEqUpdateObject(int channelIndex, bool on)
        {

            JArray update = new JArray();

            string fontColor = "#424242";
            if (on) fontColor = "#FEFEFE";

            if (SystemHelper.QmlGUI)
            {
                update.Add(DisplayHelper.GetPropertyUpdate("lblEq", channelIndex - 1, "status", on));
                update.Add(DisplayHelper.GetPropertyUpdate("lblEq", channelIndex - 1, "fontColor", fontColor));
            }
            else
            {
                string eq = "lblEq" + channelIndex;
                int status = on ? 1 : 0;
                update.Add(DisplayHelper.GetPropertyUpdate(eq, "status", status));
                update.Add(DisplayHelper.GetPropertyUpdate(eq, "fontColor", fontColor));
            }
            return update;
        }

        /// <summary>
        /// A null source is shown as "EMPTY". The QML branch indexes lblSrcA or lblSrcB by
        /// channelIndex - 1.
        /// </summary>
        private JObject GetSourceNameUpdateObject(int channelIndex, bool chB, Source source)
        {
            string name = "EMPTY";
            if (source != null)
                name = source.DisplayName;

            if (SystemHelper.QmlGUI)
                return DisplayHelper.GetPropertyUpdate(chB ? "lblSrcB" : "lblSrcA", channelIndex - 1, "textPrimary", name);
            else
            {
                string label = GetSourceLabelName(channelIndex, chB);

                return DisplayHelper.GetPropertyUpdate(label, "textPrimary", name);
            }
        }

        /// <summary>
        /// For example, channel 2 with chB set gives "lblSrc2B".
        /// </summary>
        protected string GetSourceLabelName(int channelIndex, bool chB)
        {
            string label = "lblSrc" + channelIndex;
            if (chB)
                label += "B";
            else
                label += "A";
            return label;
        }

        /// <summary>
        /// The bus is matched by reference against the four monitoring outputs. Any other bus
        /// yields an empty string, which callers treat as not shown on this page.
        /// </summary>
        private string GetMonitoringLabelName(BusSingleSelection bus)
        {
            string nameMon = string.Empty;
            if (bus == Mixer.MonitoringStudio.HeadPhones)
                nameMon = "lbStHdp";
            else if (bus == Mixer.MonitoringStudio.Speaker)
                nameMon = "lbStSpk";
            else if (bus == Mixer.MonitoringControlRoom.HeadPhones)
                nameMon = "lbCrHdp";
            else if (bus == Mixer.MonitoringControlRoom.Speaker)
                nameMon = "lbCrSpk";

            return nameMon;
        }

        /// <summary>
        /// Always walks five fixed slots. A slot beyond the microphone count, or a disabled
        /// microphone, is hidden without touching the cache. Visibility is resent for every slot on
        /// every run, so the batch is never empty.
        /// </summary>
        private void RefreshMicStatus()
        {
            if (DisplayObserver == null) return;
            if (Mixer.SourceMicIndexes == null) return;

            JArray update = new JArray();
            byte i = 0;
            while (i < 5)
            {
                int micNum = i + 1;
                if (i >= Mixer.SourcesMicrophone.Count || !Mixer.SourcesMicrophone[i].Enabled)
                {
                    if (SystemHelper.QmlGUI)
                        update.Add(DisplayHelper.GetPropertyUpdate("pnlMic", micNum - 1, "visible", false));
                    else
                        update.Add(DisplayHelper.GetPropertyUpdate("pnlMic" + micNum, "visible", false));
                    i++;
                    continue;
                }
                else
                {
                    if (SystemHelper.QmlGUI)
                        update.Add(DisplayHelper.GetPropertyUpdate("pnlMic", micNum - 1, "visible", true));
                    else
                        update.Add(DisplayHelper.GetPropertyUpdate("pnlMic" + micNum, "visible", true));
                }

                // The 48V state is read only from SourceMicrophone instances. For SourceMonoGPI1k
                // the P48 label is hidden instead of being given a status.
                bool onAir = false;
                bool plus48V = false;
                bool plus48Expected = true;
                if (Mixer.SourcesMicrophone[i] is SourceMicrophone sm)
                    plus48V = sm.Plus48Enable;
                if (Mixer.SourcesMicrophone[i] is SourceMonoGPI1k)
                    plus48Expected = false;

                // A channel counts toward this microphone when its active source is the microphone
                // itself, or when it is an automix source that lists this SourceMicrophone as
                // enabled. The channel must also have at least one enabled bus and the semiON or
                // on flag set. For example, an automix channel routed to one bus and set to on
                // marks every enabled member microphone as on air.
                foreach (FaderChannel fc in Mixer.FaderChannels.Values)
                {
                    bool activeSource;
                    if (fc.ActiveSource is SourceMicAutoMix automix && Mixer.SourcesMicrophone[i] is SourceMicrophone mic)
                    {
                        // If the active source is an automix channel, check if the microphone is enabled in the automix
                        if (!automix.AutomixEnabledMics.TryGetValue(mic, out bool automixEnabled) || !automixEnabled)
                            continue;
                    }
                    else if (fc.ActiveSource != Mixer.SourcesMicrophone[i])
                        continue;

                    if (fc.EnabledBuses.Count == 0) continue;
                    if ((fc.State & (FaderChannelState.semiON | FaderChannelState.on)) > 0)
                    {
                        onAir = true;
                        break;
                    }
                }

                MicStatus status;
                // When the key is missing, TryGetValue leaves status null, and a new entry is
                // created below. Indicator updates for a slot are added only when OnAir or P48
                // differ from the cached values. The hidden-P48 case is not cached, so it is sent
                // only together with such a change.
                if (dicMicStatusCache.TryGetValue(i, out status) && status.OnAir == onAir && status.P48 == plus48V)
                {
                    i++;
                    continue;
                }
                else
                {
                    if (status == null)
                    {
                        status = new MicStatus();
                        dicMicStatusCache[i] = status;
                    }
                    status.OnAir = onAir;
                    status.P48 = plus48V;

                    if (SystemHelper.QmlGUI)
                    {
                        update.Add(DisplayHelper.GetPropertyUpdate("imgMic", micNum - 1, "status", onAir));
                        if (plus48Expected)
                            update.Add(DisplayHelper.GetPropertyUpdate("lblP48Mic", micNum - 1, "status", plus48V));
                        else
                            update.Add(DisplayHelper.GetPropertyUpdate("lblP48Mic", micNum - 1, "visible", false));
                    
                    }
                    else
                    {
                        update.Add(DisplayHelper.GetPropertyUpdate("imgMic" + micNum, "status", onAir));
                        if (plus48Expected)
                            update.Add(DisplayHelper.GetPropertyUpdate("lblP48Mic" + micNum, "status", plus48V));
                        else
                            update.Add(DisplayHelper.GetPropertyUpdate("lblP48Mic" + micNum, "visible", false));
                    }
                    
                }
                i++;
            }

            if (update.Count > 0)
                DisplayObserver.PageUpdateRequest(update);
        }
        #endregion Helpers
        #region IVoltageStatusSurface Members

        /// <summary>
        /// A null or empty message hides the power-supply panel. Any other message shows the panel
        /// with that text, sent as one batch.
        /// </summary>
        public void SetVoltageErrorMessage(string message)
        {
            if (DisplayObserver == null) return;
            if (string.IsNullOrEmpty(message))
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("pnlPsuStatus", "visible", false));
            else
            {
                JArray update = new JArray();
                update.Add(DisplayHelper.GetPropertyUpdate("pnlPsuStatus", "visible", true));
                update.Add(DisplayHelper.GetPropertyUpdate("lbPsuError", "textPrimary", message));
                DisplayObserver.PageUpdateRequest(update);
            }
        }

        #endregion


        #region ISourceMicMonoSurface Members

        /// <summary>
        /// Enabling or disabling a source changes which microphone slots are visible, so a
        /// microphone refresh is scheduled.
        /// </summary>
        public void SetSourceEnabled(SourceMicMono source, bool enabled)
        {
            micStatusRefreshPending = true;
        }

        /// <summary>
        /// The 48V indicator is redrawn on the next tick.
        /// </summary>
        public void SetSourceConfigPlus48Enable(SourceMicMono source, bool value)
        {
            micStatusRefreshPending = true;
        }

        #endregion


        #region ISourceConfigSurface Members

        /// <summary>
        /// The source configuration callbacks from here on are accepted and have no effect on this
        /// page.
        /// </summary>
        public void SetSourceConfigPreampConfirmed(SourceMicMono source, double value)
        { }

        public void SetSourceConfigPreampInstant(SourceMicMono source, double value)
        { }

        public void SetSourceConfigPhase(SourceMicMono source, PhaseValue value)
        { }

        public void SetSourceConfigSpkCut(SourceMicMono source, StudioControlRoomValue value)
        { }

        public void SetSourceConfigOnairLight(SourceMicMono source, StudioControlRoomValue value)
        { }

        public void SetSourceConfigPrivateMic(SourceMicMono source, bool value)
        { }

        public void SetSourceConfigMicTbMode(SourceMicMono source, MicTBModeValue value)
        { }

        public void SetSourceConfigGainConfirmed(Source source, double value)
        { }

        public void SetSourceConfigGainInstant(Source source, double value)
        { }

        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        { }

        public void SetSourceConfigBalPanInstant(Source source, double value)
        { }

        public void SetAutoMixEnabled(SourceMicMono source, bool value)
        { }

        #endregion
    }
}
