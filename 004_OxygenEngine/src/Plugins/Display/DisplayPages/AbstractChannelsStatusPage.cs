/*
 * Renders channel, monitoring, version, GPIO and on-air counter status on a display page by
 * sending JSON property updates through DisplayObserver. Refresh starts a cached batch and then
 * asks each Mixer model object to refresh against this page. Those objects call back into the
 * surface interface methods here, which add updates to the batch, and the batch is sent as one.
 * The first Refresh also starts a 500 ms timer. The timer and Refresh both push the on-air
 * counters through RefreshCounters, guarded by counterLock. LeavePage disposes the page, which
 * stops the timer until the next Refresh.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Timers;
using GalvoRo;
using GalvoRo.Updater;
using OxygenUpdater;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
    /// <summary>
    /// Implements the surface interfaces so that FaderChannel, the monitoring objects, SystemState
    /// and GPIOController can pass this page to their Refresh and drive its Set* callbacks.
    /// </summary>
    public abstract class AbstractChannelsStatusPage : AbstractDynamicFourSlottedMenuPage, 
        IBasicSurface, IInputSurface, IGainChangerSurface, ISourceSelectSurface,
        IMonitoringVolumeSurface, IMonitoringSourceSurface, ISystemUpdateSurface, IGPIOStatusSurface,
        ISystemStatusSurface
    {
        /// <summary>
        /// Created lazily by the first Refresh and set back to null by Dispose, so a null value
        /// means no counter ticks are scheduled.
        /// </summary>
        private System.Timers.Timer timerCounter = null;
        /// <summary>
        /// True only while a RefreshCounters call runs under counterLock. RefreshCounters also
        /// clears it itself when both counters are idle.
        /// </summary>
        protected bool timerRunning = false;
        /// <summary>
        /// Taken with Monitor.TryEnter rather than lock, so a timer tick and Refresh never wait on
        /// each other. Whichever arrives while the other holds it simply skips its counter update.
        /// </summary>
        private readonly object counterLock = new object();
        
        public override string TemplateName
        {
            // The first matching branch wins, so the order of the product checks decides the
            // template when a version matches several. For example, a WAVE-compatible mixer with
            // ChannelCount 16 gets "menu-main-3000p16", and one with 12 channels falls through to
            // "menu-main-2000".
            get 
            { 
                if (SystemHelper.QmlGUI)
                {
                    return base.TemplateName;
                }
                else if (SystemHelper.MixerVersion.IsProductCompatible(Product.TITONPROTO_OS))
                {
                    return "menu-main-3000";
                }
                else if (SystemHelper.MixerVersion.IsProductCompatible(Product.TITON_OS))
                {
                    return "menu-main-1000";
                }
                else if (SystemHelper.MixerVersion.IsProductCompatible(Product.PROTON_OS))
                {
                    return "menu-main-2000";
                }
                else if (SystemHelper.MixerVersion.IsProductCompatible(Product.WAVE))
                {
                    if (SystemHelper.MixerVersion.ChannelCount == 8)
                    {
                        return "menu-main-3000p8";
                    }
                    else if (SystemHelper.MixerVersion.ChannelCount == 16)
                    {
                        return "menu-main-3000p16";
                    }
                    else
                        return "menu-main-2000";
                }
                else
                    return base.TemplateName;
            }
            // The setter always stores into the base property, but the getter returns that value
            // only under QmlGUI or when no product check matches.
            set => base.TemplateName = value; 
        }

        /// <summary>
        /// The last observed running states of the studio and control room counters, kept between
        /// ticks. They let RefreshCounters send one final packet after both counters stop before
        /// going quiet.
        /// </summary>
        private bool lastStudioRunning = false;
        private bool lastCrRunning = false;

        public override void Refresh()
        {
            // Starts caching so the many property updates produced by the model callbacks below
            // are collected and sent together by PageUpdateEndCachingAndSend.
            DisplayObserver?.PageUpdateBeginCaching();
            try
            {
                base.Refresh();

                // Returning inside the try exits the whole method, skipping the send and counter
                // steps below, which need an observer anyway.
                if (DisplayObserver == null)
                    return;
               

                SetNetworkConfig();

                // VjPro and virtual channels are skipped. Each remaining channel calls back into
                // this page's Set* methods to fill the cached batch.
                foreach (var channel in Mixer.FaderChannels.Values)
                    if (!channel.IsVjPro && !channel.IsVirtual)
                        channel.Refresh(this);

                if (Mixer.MonitoringStudio != null)
                    Mixer.MonitoringStudio.Refresh(this);
                if (Mixer.MonitoringControlRoom != null)
                    Mixer.MonitoringControlRoom.Refresh(this);

                // Unlike the monitoring objects, SystemState and GPIOController are used without a
                // null check, so a null one raises an exception that the catch only logs.
                Mixer.SystemState.Refresh(this);
                Mixer.GPIOController.Refresh(this);

                // The timer is created once per page lifetime. After Dispose clears the field, the
                // next Refresh builds a new one.
                if (timerCounter == null)
                {
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so counter
                    // updates run concurrently with page code, which is why counterLock guards
                    // them.
                    timerCounter = new System.Timers.Timer(500);
                    timerCounter.Elapsed += TimerCounter_Elapsed;
                    timerCounter.Start();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. The cached batch is still sent afterwards because the
                // send sits outside the try.
                EngineLogger.AddLog(ENUM_LogType.Error, "Error refreshing ChannelStatus page: " + ex.Message);
            }
            DisplayObserver?.PageUpdateEndCachingAndSend();
            // Pushes the counters immediately instead of waiting up to 500 ms for the first tick.
            // If a tick holds the lock, this step is skipped.
            if (Monitor.TryEnter(counterLock))
            {
                try
                {
                    timerRunning = true;
                    RefreshCounters();
                }
                finally
                {
                    timerRunning = false;
                    Monitor.Exit(counterLock);
                }
            }
        }

        /// <summary>
        /// Disposes the base first, then stops, unhooks and releases the timer. A second call skips
        /// the timer part because the field is nulled.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (timerCounter != null)
            {
                timerCounter.Stop();
                timerCounter.Elapsed -= TimerCounter_Elapsed;
                timerCounter.Dispose();
                timerCounter = null;
            }
        }
        public override void LeavePage()
        {
            // Leaving the page disposes it, so counter ticks stop while the page is not shown.
            Dispose();
        }

        public void Initialize(ISurfaceObserver observer)
        {
            //not to be implemented
        }

        /// <summary>
        /// Dereferences DisplayObserver without a check, relying on Refresh having already returned
        /// when it is null.
        /// </summary>
        public void SetNetworkConfig()
        {
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lb_ipaddress1", "textPrimary", Mixer.IpSettings.Address1.IP));
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lb_ipaddress2", "textPrimary", Mixer.IpSettings.Address2.IP));
        }

        public void SetPflLed(int channelIndex, FaderChannelState value)
        {
            //not implemented
        }

        public void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        {
            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(GetOnStartUpdateObject(channelIndex, value));
        }

        public void SetOnStartButtonLed(int channelIndex, Color color, ButtonLedState value)
        {
            //not implemented
        }

        public void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        {
            //not implemented
        }

        public void SetFaderLedColor(int channelIndex, Color color)
        {
            //not implemented
        }

        /// <summary>
        /// Maps the fader state to a status code. priv gives 3, any of the onDa, onAd or onDd bits
        /// gives 1, exactly off gives 0, and anything else gives 2. For example, onAd gives (onAd
        /// &amp; mask) &gt; 0, which is status 1.
        /// </summary>
        private JObject GetOnStartUpdateObject(int channelIndex, FaderChannelState value)
        {
            string labelName = "lblSrcOn";

            int state = 2;
            if (value == FaderChannelState.priv)
                state = 3;
            else if((value & (FaderChannelState.onDa | FaderChannelState.onAd | FaderChannelState.onDd)) > 0)
                state = 1;
            else if (value == FaderChannelState.off)
                state = 0;

            // The QML GUI addresses one shared label name with a zero-based index (channel 3
            // becomes index 2). The other GUI uses a one-based name suffix instead (channel 3
            // becomes "lblSrcOn3").
            if (SystemHelper.QmlGUI)
                return DisplayHelper.GetPropertyUpdate(labelName, channelIndex - 1, "status", state);
            else
                return DisplayHelper.GetPropertyUpdate(labelName + channelIndex.ToString(), "status", state);      
        }

        public void UpdateSourcesList(List<Source> inputs)
        {
            //not implemented
        }

        public void SetChannelSourceA(int channelID, Source source)
        {
            if (DisplayObserver == null)
                return;
            // A null source is shown as "EMPTY" rather than being skipped, so a cleared source
            // also clears the label.
            string label = "EMPTY";
            if (source != null)
                label = source.DisplayName;
            if (SystemHelper.QmlGUI)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcNameA", channelID - 1, "textPrimary", label));
            else
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcNameA" + channelID.ToString(),
                    "textPrimary", label));
        }

        public void SetChannelSourceB(int channelID, Source source)
        {
            if (DisplayObserver == null)
                return;
            string label = "EMPTY";
            if (source != null)
                label = source.DisplayName;
            if (SystemHelper.QmlGUI)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcNameB", channelID - 1, "textPrimary", label));
            else
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcNameB" + channelID.ToString(),
                    "textPrimary", label));
        }

        /// <summary>
        /// Marks which of the A and B source labels is active. Exactly one gets a true status,
        /// taken from the channel's ChB flag, not from the source argument. Unknown channel IDs are
        /// ignored.
        /// </summary>
        public void SetChannelActiveSource(int channelID, Source source)
        {
            if (DisplayObserver == null)
                return;
            FaderChannel channel = null;
            if (!Mixer.FaderChannels.TryGetValue(channelID, out channel))
                return;

            bool statusA = !channel.ChB;
            bool statusB = channel.ChB;

            if (SystemHelper.QmlGUI)
            {
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcNameA", channelID - 1, "status", statusA));
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcNameB", channelID - 1, "status", statusB));
            }
            else
            {
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcNameA" + channelID.ToString(),
                    "status", channel.ChB == false));
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblSrcNameB" + channelID.ToString(),
                    "status", channel.ChB == true));
            }
        }

        public void SetMonitoringVolume(BusSingleSelection bus, int volume)
        {
            // Only the four monitoring buses have labels. Any other bus yields an empty name and
            // nothing is sent.
            string labelName = GetMonitoringLabelName(bus);
            if (string.IsNullOrEmpty(labelName))
                return;
            labelName += "Gain";
            JArray packet = new JArray();
            // The "00" format pads to at least two digits, so 7 shows as "07" and 100 as "100".
            packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "textPrimary", volume.ToString("00")));
            // The font colour switches above 80, so 80 itself still uses the normal colour.
            if (volume > 80)
                packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "fontColor", "#FE0000"));
            else
                packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "fontColor", "#FEFEFE"));
            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(packet);
        }

        public void SetMonitoringCut(BusMonitoring bus, bool cut, CutAttLevel cutLevel)
        {
            // The cut and cutLevel arguments are ignored. EvaluateMuteCuteAtt reads the current
            // state from the bus itself.
            EvaluateMuteCuteAtt(bus);
        }

        public void SetMonitoringMute(BusSingleSelection bus, bool mute)
        {
            // Only BusMonitoring carries the Mute, Cut and CutLevel state that EvaluateMuteCuteAtt
            // reads, so other buses are ignored.
            if (!(bus is BusMonitoring))
                return;
            EvaluateMuteCuteAtt(bus as BusMonitoring);
        }

        /// <summary>
        /// Mute takes priority over cut. A cut shows "CUT" only for CutAttLevel.Cut and "ATT" for
        /// any other level. With neither active, only blinking is turned off and the blinking text
        /// is left as it was.
        /// </summary>
        private void EvaluateMuteCuteAtt(BusMonitoring bus)
        {
            if (DisplayObserver == null)
                return;
            string labelName = GetMonitoringLabelName(bus);
            if (string.IsNullOrEmpty(labelName))
                return;
            labelName += "Header";
            JArray packet = new JArray();
            if (bus.Mute)
            {
                packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "blinking", 1));
                packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "textBlinking", "MUTE"));
            }
            else if (bus.Cut)
            {
                packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "blinking", 1));
                if (bus.CutLevel == CutAttLevel.Cut)
                    packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "textBlinking", "CUT"));
                else
                    packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "textBlinking", "ATT"));
            }
            else
            {
                packet.Add(DisplayHelper.GetPropertyUpdate(labelName, "blinking", 0));
            }
            DisplayObserver.PageUpdateRequest(packet);
        }

        public void SetMonitoringInput(BusSingleSelection bus, IBusInputEntity input)
        {
            // A null input leaves the source label unchanged rather than blanking it.
            if (input == null)
                return;
            string labelName = GetMonitoringLabelName(bus);
            if (string.IsNullOrEmpty(labelName))
                return;
            labelName += "Src";
            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(labelName, "textPrimary", input.Name));
        }

        /// <summary>
        /// Matches the bus against the headphone and speaker buses of the studio and control room,
        /// returning an empty string for no match. It dereferences both monitoring objects, so both
        /// must be non-null when it is called.
        /// </summary>
        private string GetMonitoringLabelName(BusSingleSelection bus)
        {
            string labelName = string.Empty;
            if (bus == Mixer.MonitoringStudio.HeadPhones)
                labelName = "lbStHdp";
            else if (bus == Mixer.MonitoringStudio.Speaker)
                labelName = "lbStSpk";
            else if (bus == Mixer.MonitoringControlRoom.HeadPhones)
                labelName = "lbCrHdp";
            else if (bus == Mixer.MonitoringControlRoom.Speaker)
                labelName = "lbCrSpk";

            return labelName;
        }

        public void SetCurrentVersion(MixerVersion version)
        {
            // Shows the local version number with a "v. " prefix.
            if(DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lb_version", "textPrimary",
                    "v. " + version.version_number));
        }

        /// <summary>
        /// Shows the current version plus a marker only when a remote version is known, not being
        /// checked, not in error, and different from the current one. The displayed number is still
        /// the current version, not the remote one.
        /// </summary>
        public void SetRemoteVersion(MixerVersion version)
        {
            if (version == null)
                return;
            if (version.Checking)
                return;
            if (string.IsNullOrEmpty(version.version_number))
                return;
            if (Mixer.SystemState.CurrentMixerVersion.Equals(version))
                return;
            if (version.Error)
            { 
                return;
            }
            string symbol = char.ConvertFromUtf32(8593);
            // The marker changes when the update phase is Ready, so the label distinguishes an
            // available update from one ready to apply.
            if (Mixer.SystemState.UpdateState.Phase == UpdatePhase.Ready)
                symbol = char.ConvertFromUtf32(8634);
            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lb_version", "textPrimary",
                    "v. " + Mixer.SystemState.CurrentMixerVersion.version_number + " " + symbol));
        }

        public void SetUpdateState(UpdateState state)
        {
            //not implemented
        }

        public void SetCustomGPIStatus(Dictionary<int, bool> status)
        {
            if (DisplayObserver == null)
                return;
            if (status == null)
                return;
            JArray packet = new JArray();
            // On Type II products, fixed connector pins feed labels GPI1–GPI4. WAVE-compatible
            // mixers additionally make GPI5–GPI8 visible and fill them from fixed keys. Keys
            // absent from the dictionary leave their label's status unchanged.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.MIXER_V2_TYPEII))
            {
                bool value = false;
                if (status.TryGetValue((int)ConnectorStreamDeckPin.StreamDeck3, out value))
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI1", "status", value ? 1 : 0));
                if (status.TryGetValue((int)ConnectorStreamDeckPin.StreamDeck4, out value))
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI2", "status", value ? 1 : 0));
                if (status.TryGetValue((int)ConnectorStreamDeckPin.StreamDeck2, out value))
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI3", "status", value ? 1 : 0));
                if (status.TryGetValue((int)ConnectorStreamDeckPin.StreamDeck6, out value))
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI4", "status", value ? 1 : 0));
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.WAVE))
                {
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI5", "visible", 1));
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI6", "visible", 1));
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI7", "visible", 1));
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI8", "visible", 1));
                    if (status.TryGetValue(9, out value))
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI5", "status", value ? 1 : 0));
                    if (status.TryGetValue(10, out value))
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI6", "status", value ? 1 : 0));
                    if (status.TryGetValue(8, out value))
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI7", "status", value ? 1 : 0));
                    if (status.TryGetValue(12, out value))
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI8", "status", value ? 1 : 0));
                }
            }
            else
            {
                // On other products, key N drives label "lb_GPIN" directly. Any exception ends the
                // loop silently, and the updates gathered so far are still sent.
                try
                {
                    foreach (var kvp in status)
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPI" + kvp.Key.ToString(), "status", kvp.Value ? 1 : 0));
                }
                catch
                {

                }
            }
            DisplayObserver.PageUpdateRequest(packet);
        }

        /// <summary>
        /// Follows the same mapping scheme as SetCustomGPIStatus, with its own pin-to-label
        /// assignment. Unlike that method, it does not return early on a null status dictionary.
        /// </summary>
        public void SetCustomGPOStatus(Dictionary<int, bool> status)
        {
            if (DisplayObserver == null)
                return;
            JArray packet = new JArray();
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.MIXER_V2_TYPEII))
            {
                bool value = false;
                if (status.TryGetValue((int)ConnectorStreamDeckPin.StreamDeck3, out value))
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO1", "status", value ? 1 : 0));
                if (status.TryGetValue((int)ConnectorStreamDeckPin.StreamDeck4, out value))
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO2", "status", value ? 1 : 0));
                if (status.TryGetValue((int)ConnectorStreamDeckPin.StreamDeck5, out value))
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO3", "status", value ? 1 : 0));
                if (status.TryGetValue((int)ConnectorStreamDeckPin.StreamDeck6, out value))
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO4", "status", value ? 1 : 0));
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.WAVE))
                {
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO5", "visible", 1));
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO6", "visible", 1));
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO7", "visible", 1));
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO8", "visible", 1));
                    if (status.TryGetValue(11, out value))
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO5", "status", value ? 1 : 0));
                    if (status.TryGetValue(12, out value))
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO6", "status", value ? 1 : 0));
                    if (status.TryGetValue(13, out value))
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO7", "status", value ? 1 : 0));
                    if (status.TryGetValue(14, out value))
                        packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO8", "status", value ? 1 : 0));
                }
            }
            else
            {
                foreach (var kvp in status)
                    packet.Add(DisplayHelper.GetPropertyUpdate("lb_GPO" + kvp.Key.ToString(), "status", kvp.Value ? 1 : 0));
            }
            DisplayObserver.PageUpdateRequest(packet);
        }

        public void SetMicGPIStatus(SourceMicGPI sender, int index, bool status)
        {
        }

        public void SetMicGPOStatus(SourceMicGPI sender, bool status)
        {
        }

        /// <summary>
        /// Runs on a thread-pool thread every 500 ms. If Refresh or a previous tick still holds
        /// counterLock, this tick does nothing.
        /// </summary>
        private void TimerCounter_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!Monitor.TryEnter(counterLock))
                return;
            try
            {
                timerRunning = true;
                RefreshCounters();
            }
            finally
            {
                timerRunning = false;
                Monitor.Exit(counterLock);
            }
        }

        /// <summary>
        /// Reads the studio and control room on-air times from the Mixer and sends their values and
        /// running flags. It stays silent once both counters have been stopped for more than one
        /// tick. For example, after studio stops, the next tick sees st false but lastStudioRunning
        /// true, so it sends the final value with counterRunning 0. The tick after that returns
        /// early.
        /// </summary>
        protected virtual void RefreshCounters()
        {
            if (DisplayObserver == null)
                return;
            TimeSpan time;
            bool st = false;
            Mixer.GetOnAirTimeSpan(StudioControlRoomValue.st, out st, out time);
            // TotalMilliseconds is truncated to int for the counterValue property.
            int valueSt = (int)time.TotalMilliseconds;
            bool cr = false;
            Mixer.GetOnAirTimeSpan(StudioControlRoomValue.cr, out cr, out time);
            int valueCr = (int)time.TotalMilliseconds;
            // Both counters are idle now and were idle on the previous tick, so nothing has
            // changed and no packet is sent.
            if(lastStudioRunning == false && st == false && lastCrRunning == false && cr == false)
            {
                timerRunning = false;
                return;
            }
            // The last-running flags are updated only after the idle check, so the stop transition
            // is detected exactly once.
            lastCrRunning = cr;
            lastStudioRunning = st;
            JArray packet = new JArray();
            packet.Add(DisplayHelper.GetPropertyUpdate("lblCounterCr", "counterValue", valueCr));
            packet.Add(DisplayHelper.GetPropertyUpdate("lblCounterSt", "counterValue", valueSt));
            packet.Add(DisplayHelper.GetPropertyUpdate("lblCounterCr", "counterRunning", cr ? 1 : 0));
            packet.Add(DisplayHelper.GetPropertyUpdate("lblCounterSt", "counterRunning", st ? 1 : 0));
            DisplayObserver.PageUpdateRequest(packet);
        }

        public void ResetLeds()
        {
            //not needed for OverOLED
        }
    }
}
