/*
 * Connects a mixer engine to a hardware control surface. It turns mixer state into LED, colour,
 * dimmer and vumeter-routing packets, and turns packets received from the surface into calls on an
 * observer. Initialize stores the observer and starts the TaskManager loop, whose ExecuteDoWork
 * drains the socket's SurfaceInputQueue and sends each packet to test-mode, debug-mode or normal
 * handling. Most LED setters build their packet in SendSurfaceComponentColor, and outgoing packets
 * pass through SendPacket, which drops them while output is disabled or the socket is gone. The
 * fader cache channelsEngineGain is shared by the surface input path (FaderLevelChanged) and the
 * engine path (CheckFaderLedRefreshNeeded), while SetChannelActiveSource rebuilds the channel,
 * source and vumeter maps that RefreshVumeterRouting sends. Subclasses supply the abstract
 * members: ResetLeds, the visible-vumeter list, the test-mode bypass rule, hardware-failure
 * handling and the full-surface colour fill.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Channel;
using OxygenEngine.Plugins.Surface.Interfaces.Snapshot;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Logger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Implements the surface interfaces by translating each call into protocol packets, and
    /// translates incoming packets back into observer calls. Concrete surfaces derive from it and
    /// must provide ResetLeds, GetVisibleVuMetersAndSamplingMode, TestModeBreakCommand,
    /// ManageHardwareFailCommand and SetAllLeds(Color, bool).
    /// </summary>
    public abstract class AbstractOxygenSurface : TaskManager, IEnableDisableSurface, ISourceSelectSurface, ISurface, IDisposable, IChBSurface, IF1Surface, ITelBtSurface, IJingleMachineSurface, ICustomColorSurface, IGainChangerSurface, IMonitoringSurface, IOxygenSurface, IChannelKnobSourceSelectSurface, ISmartKeySurface, IVuMeterSurface, ILedVuMeterSurface, IBusSelectSurface, IBasicSurface, IInputSurface, IEqChannelSurface, IFaderBasicSurface,IDebugModeSurface
    {
        /// <summary>
        /// Receives every input event. Dispatch casts it with "as" to the observer interface each
        /// control needs, so it must implement every interface that the incoming controls reach.
        /// </summary>
        protected ISurfaceObserver observer;
        /// <summary>
        /// Set by Initialize only when the observer is a concrete SurfaceObserver, and null
        /// otherwise.
        /// </summary>
        protected SurfaceObserver surfaceObserver;
        /// <summary>
        /// Carries outgoing packets through Send and incoming ones through SurfaceInputQueue.
        /// Dispose sets it to null, after which sends and work-loop passes return at once.
        /// </summary>
        protected IOxygenCommunication socket;
        /// <summary>
        /// While true, incoming packets that TestModeBreakCommand does not exempt toggle LEDs
        /// through CommandReceivedTestMode instead of reaching the observer.
        /// </summary>
        private bool testMode = false;
        /// <summary>
        /// While true, SendSurfaceComponentColor drops LED writes unless they pass
        /// overrideDebugMode, and incoming packets go to SurfaceManager instead of the observer.
        /// </summary>
        private bool debugMode = false;

        /// <summary>
        /// Maps each post-gain vumeter to the channels that currently show it.
        /// SetChannelActiveSource updates it step by step, moving a channel from its old list into
        /// the list of its new meter.
        /// </summary>
        private Dictionary<VuMeter, List<int>> selectedSourcesVuMeters = new Dictionary<VuMeter, List<int>>();
        /// <summary>
        /// Maps a channel number to its assigned source and is the only map set directly.
        /// RefreshVumeterRouting reads keys 1 to 10, so channel numbers here start at 1.
        /// </summary>
        protected Dictionary<int, Source> channelSourceAssignment = new Dictionary<int, Source>();
        /// <summary>
        /// Maps a vumeter to the channels that show it. It is derived from channelSourceAssignment
        /// and rebuilt from scratch on each SetChannelActiveSource call.
        /// </summary>
        protected Dictionary<VuMeter, List<int>> vuMeterChannelsRouting = new Dictionary<VuMeter, List<int>>();
        /// <summary>
        /// Maps a source to the channels it is assigned to. It is derived and rebuilt the same way
        /// as vuMeterChannelsRouting.
        /// </summary>
        protected Dictionary<Source, List<int>> sourceChannelAssignment = new Dictionary<Source, List<int>>();

        /// <summary>
        /// Supplies the left and right engine ids for routing slots 10 and 11 when it is set and
        /// has a post-gain vumeter.
        /// </summary>
        protected IVuMeteredMixerEntity pgmVumeterEntity = null;
        /// <summary>
        /// Supplies routing slots 12 and 13 in the same way. While it is null, those slots stay 0
        /// and unlinked.
        /// </summary>
        protected IMultifunctionVuMeterMixerEntity multifunctionVumeterEntity = null;

        /// <summary>
        /// Replaced as a whole by SetBusesVumeters.
        /// </summary>
        protected Dictionary<string, IVuMeteredMixerEntity> busVumeterEntities = new Dictionary<string, IVuMeteredMixerEntity>();

        /// <summary>
        /// Used only to log the milliseconds between work-loop passes while a traced packet is
        /// pending. It starts at MinValue, so the first such log shows a very large gap.
        /// </summary>
        private DateTime lastThreadExecutionDate = DateTime.MinValue;

        /// <summary>
        /// Upper bound for the channel-indexed setters, which ignore any index greater than it. It
        /// also sets how many channels RebuildTestModeLedCache registers.
        /// </summary>
        protected int channelCount = 10;

        /// <summary>
        /// Read by most LED setters without a null check, so SetColorSettings must be called before
        /// them.
        /// </summary>
        protected ColorSettings colorSettings;

        /// <summary>
        /// Per-channel fader state: the fader-bar Color, the last level from the engine
        /// (EngineGainValue), the last level read from this surface's fader (ThisSurfaceGainValue),
        /// and SetFromThisSurface, which marks the change as coming from here. Entries are created
        /// by SetFaderLedColor or by the first fader move on a channel.
        /// </summary>
        protected Dictionary<int, FaderLevelCacheEntry> channelsEngineGain = new Dictionary<int, FaderLevelCacheEntry>();

        /// <summary>
        /// While true, fader moves are not forwarded to the observer. FaderLevelChanged instead
        /// resends the fader LED with the engine level.
        /// </summary>
        protected bool faderInputDisabledButLedRefresh = false;

        /// <summary>
        /// Keyed by GetTestModeKey; the value is the on/off state of each LED that test mode may
        /// toggle. Inputs whose key is missing are ignored in test mode.
        /// </summary>
        protected Dictionary<int, bool> TestModeLedCache = new Dictionary<int, bool>();

        /// <summary>
        /// Last fader LED step seen per fader index in test mode, so the test LEDs are rewritten
        /// only when the step changes.
        /// </summary>
        protected Dictionary<int, int> TestModeFaderCache = new Dictionary<int, int>();

        /// <summary>
        /// Last state written per button id string such as "F1_3". It lets CheckButtonCache skip
        /// writes that would repeat the state already recorded.
        /// </summary>
        protected Dictionary<string, int> buttonCache = new Dictionary<string, int>();
        /// <summary>
        /// Last colour and state sent to each ChB LED, keyed by channel index.
        /// </summary>
        protected Dictionary<int, Tuple<Color, ButtonLedState>> chBledsCache = new Dictionary<int, Tuple<Color, ButtonLedState>>();

        /// <summary>
        /// While true, hw_fail packets are neither logged nor handed to ManageHardwareFailCommand.
        /// </summary>
        protected bool ignoreHardwareErrors = false;

        /// <summary>
        /// While false, SendPacket discards every outgoing packet.
        /// </summary>
        protected bool outputEnabled;
        /// <summary>
        /// While false, CommandReceived and CommandReceivedTestMode discard incoming packets.
        /// </summary>
        private bool inputEnabled;
        /// <summary>
        /// While true, CommandReceived lets through only fader moves and some button releases and
        /// very long presses; fader moves then resend the LED instead of notifying the observer.
        /// </summary>
        protected bool inputDisabledAndFaderRefresh;
        /// <summary>
        /// Channel whose knob is currently selecting a source, or 0 when none is.
        /// </summary>
        protected int selectingSourceChannelIndex;

        /// <summary>
        /// Pending first click. Once it is older than doubleClickSingleClickInterval,
        /// DoubleClickCheck runs its SingleClickAction and clears it.
        /// </summary>
        protected DoubleClickCacheEntry doubleClickCache = null;
        /// <summary>
        /// Time of the last DoubleClickCheck, so the check runs at most once per
        /// doubleClickCheckInterval (100 ms).
        /// </summary>
        private DateTime lastDoubleClickCheck = DateTime.MinValue;
        private TimeSpan doubleClickCheckInterval = new TimeSpan(0, 0, 0, 0, 100);
        /// <summary>
        /// 300 ms window after a first click before its single-click action is run.
        /// </summary>
        private TimeSpan doubleClickSingleClickInterval = new TimeSpan(0, 0, 0, 0, 300);

        /// <summary>
        /// Only stores the connection and enables input and output. No packet is handled until
        /// Initialize calls Start.
        /// </summary>
        public AbstractOxygenSurface(IOxygenCommunication comm)
        {
            this.socket = comm;

            // Interval belongs to TaskManager and governs the loop that runs ExecuteDoWork.
            this.Interval = 1;
            this.outputEnabled = true;
            this.inputEnabled = true;
        }

        /// <summary>
        /// Must be called before input can be handled, because CommandReceived discards packets
        /// while observer is null.
        /// </summary>
        public virtual void Initialize(ISurfaceObserver observer)
        {
            this.observer = observer;
            if (observer is SurfaceObserver surfaceObserver)
                this.surfaceObserver = surfaceObserver;
            // Starts the loop only after the observer is stored, so the first ExecuteDoWork pass
            // already has a target for events.
            this.Start();
        }

        /// <summary>
        /// Returns the level last read from this surface's fader for the channel, or MutedBLevel if
        /// the channel has no cache entry yet. After ResetFaderHisteresysCache it returns
        /// double.MinValue until the fader moves again.
        /// </summary>
        public double GetChannelGainLevel(int channel)
        {
            FaderLevelCacheEntry entry;
            if (!this.channelsEngineGain.TryGetValue(channel, out entry))
                return EngineHelper.MutedBLevel;
            return entry.ThisSurfaceGainValue;
        }
        /// <summary>
        /// Re-enabling output clears buttonCache. CheckButtonCache records states even when
        /// SendPacket then drops the write, so without the clear those LEDs would never be resent.
        /// </summary>
        public void SetOutputEnabled(bool enabled)
        {
            this.outputEnabled = enabled;
            if (this.outputEnabled)
                this.buttonCache.Clear();
        }

        public void ResetButtonCache()
        {
            this.buttonCache.Clear();
        }

        public void SetInputEnabled(bool enabled)
        {
            this.inputEnabled = enabled;
        }

        public void SetInputDisabledAndFaderRefresh(bool value)
        {
            this.inputDisabledAndFaderRefresh = value;
        }

        public void SetFaderInputDisabled(bool value)
        {
            this.faderInputDisabledButLedRefresh = value;
        }

        public void SetColorSettings(ColorSettings settings)
        {
            this.colorSettings = settings;
        }

        /// <summary>
        /// Read by ExecuteDoWork, which discards slider packets while it is true, before test,
        /// debug or normal handling.
        /// </summary>
        public bool BlockFadersMovement { get; set; }

        public void SetFaderInputEnable(bool enable)
        {
            this.BlockFadersMovement = !enable;
        }
        #region IGainChangerSurface Members
        /// <summary>
        /// Handles a level change from the engine or another surface. The base version only updates
        /// the fader cache through CheckFaderLedRefreshNeeded and ignores its result.
        /// </summary>
        public virtual void SetFaderlevel(IGainChangerSurface sender, int channelIndex, double value)
        {
            this.CheckFaderLedRefreshNeeded(sender, channelIndex, value);
        }
        #endregion
        #region IBasicSurface Members

        public abstract void ResetLeds();

        public abstract List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode();

        /// <summary>
        /// Returns true for packets that must skip test and debug handling and reach the normal
        /// CommandReceived path even in those modes.
        /// </summary>
        protected abstract bool TestModeBreakCommand(OxygenPacket packet);

        /// <summary>
        /// Called after a hw_fail packet is logged, with the status code and the board bitmask from
        /// the packet's first two data values.
        /// </summary>
        protected abstract void ManageHardwareFailCommand(int status, int boardIdx);

        /// <summary>
        /// Ignores channels above channelCount. colorSettings picks the colour and blink state from
        /// the source and onByFaderValue, then SetOnStartButtonLed writes it.
        /// </summary>
        public virtual void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        {
            if (channelIndex > channelCount) return;
            colorSettings.GetOnStartColorAndState(this, src, onByFaderValue, out Color color, out ButtonLedState ledState);
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set OnStart led idx:" + channelIndex.ToString() + " " + onByFaderValue.ToString());
            SetOnStartButtonLed(channelIndex, color, ledState);
        }

        /// <summary>
        /// Writes directly, without the channel bound check of SetOnStartLed.
        /// </summary>
        public void SetOnStartButtonLed(int channelIndex, System.Drawing.Color color, ButtonLedState value)
        {
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel,
            (byte)OxygenProtocolChannelFunction.button_onstart, channelIndex, color, value);
        }

        /// <summary>
        /// The fader bar takes the source's ColorFaderBar, or red when there is no source, in both
        /// cases passed through colorSettings with factor 0.15 and DimmerType.fader.
        /// SetFaderLedColor then stores and sends it.
        /// </summary>
        public virtual void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        {
            if (channelIndex > channelCount) return;

            // Colora la barra-led di ogni fader in base al colore del canale
            Color color = Color.Red;
            if (src != null)
                color = colorSettings.GetColor(this, src.ColorFaderBar, 0.15, DimmerType.fader);
            else
                color = colorSettings.GetColor(this, MixerColor.red, 0.15, DimmerType.fader);

            this.SetFaderLedColor(channelIndex, color);
        }

        /// <summary>
        /// Stores the colour in the channel's cache entry, so a later fader move in input-disabled
        /// mode can resend it. It then sends the LED with the level last read from this surface,
        /// marked as a colour-only change.
        /// </summary>
        public void SetFaderLedColor(int channelIndex, System.Drawing.Color color)
        {
            FaderLevelCacheEntry entry;
            // A channel with no entry yet gets one at the muted level, which is the level sent
            // with the LED.
            if (!this.channelsEngineGain.TryGetValue(channelIndex, out entry))
                entry = new FaderLevelCacheEntry(EngineHelper.MutedBLevel) { Color = color };
            this.channelsEngineGain[channelIndex] = entry;
            // New entries already have the colour; this line is what updates an existing entry.
            entry.Color = color;
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set fader led idx:" + channelIndex.ToString() + " " + color.ToString());
            this.SendFaderLedCommand(channelIndex, color, entry.ThisSurfaceGainValue, true);
        }

        public virtual void SetPflLed(int channelIndex, FaderChannelState value)
        {
            if (channelIndex > channelCount) return;

            // colorSettings turns the channel state into both the colour and the blink state.
            colorSettings.GetPFLColor(this, value, out Color color, out ButtonLedState ledState);
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set PFL led idx:" + channelIndex.ToString() + " " + value.ToString());
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel,
            (byte)OxygenProtocolChannelFunction.button_pfl, channelIndex, color, ledState);
        }

        /// <summary>
        /// The LED is white when there is no source, and otherwise uses the source's button colour.
        /// It is lit only while eqEnable is true.
        /// </summary>
        public virtual void SetEqButtonLed(int channelId, Source src, bool eqEnable, bool eqPageShowing)
        {
            if (channelId > channelCount) return;

            Color color = colorSettings.GetColor(this, MixerColor.white);
            if (src != null)
                color = colorSettings.GetColor(this, src.ColorButton);

            ButtonLedState ledState = ButtonLedState.off;
            if (eqEnable)
                ledState = ButtonLedState.on;

            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set EQ led idx:" + channelId.ToString() + " " + ledState.ToString());
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel,
            (byte)OxygenProtocolChannelFunction.button_eq, channelId, color,
                ledState);
        }

        /// <summary>
        /// Same as the five-argument overload with blinkOverride false.
        /// </summary>
        public virtual void SetBusLed(int id, Bus bus, Source src, FaderChannelState value)
        {
            this.SetBusLed(id, bus, src, value, false);
        }

        /// <summary>
        /// Ignores channels above channelCount. bus must not be null, because its Name picks the
        /// button.
        /// </summary>
        public virtual void SetBusLed(int id, Bus bus, Source src, FaderChannelState value, bool blinkOverride)
        {
            if (id > channelCount) return;

            colorSettings.GetBusLedColorAndState(this, src, value, blinkOverride, out Color color, out ButtonLedState ledState);

            this.SetBusButtonLed(id, bus.Name, color, ledState);
        }

        /// <summary>
        /// Maps the bus name to a channel button: "PGM", "SUB", "AUX1" and "AUX2" select their
        /// buttons, and any other name returns before logging or sending. For example, "AUX2"
        /// selects button_aux2.
        /// </summary>
        public void SetBusButtonLed(int id, string busId, Color color, ButtonLedState ledState)
        {

            OxygenProtocolChannelFunction function;

            if (busId == "PGM")
                function = OxygenProtocolChannelFunction.button_prg;
            else if (busId == "SUB")
                function = OxygenProtocolChannelFunction.button_sub;
            else if (busId == "AUX1")
                function = OxygenProtocolChannelFunction.button_aux1;
            else if (busId == "AUX2")
                function = OxygenProtocolChannelFunction.button_aux2;
            else
                return;
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set BUS led idx:"
                + id.ToString() + " BUS: " + busId + " " + ledState.ToString());
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)function, id, color, ledState);
        }

        // Jingle
        public void SetJingleState(AudioTrack jingle)
        {
            // The jingle's ID is used as the surface_other function byte at index 0. The cast to
            // byte keeps only the low 8 bits of the ID.
            colorSettings.GetJingleLedColorAndState(this, jingle, out Color color, out ButtonLedState ledState);
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set JINGLE LED " + jingle.ID.ToString() + ledState.ToString());
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other,
                (byte)jingle.ID, 0, color, ledState);
        }

        /// <summary>
        /// The base class sends nothing for the play mode.
        /// </summary>
        public void SetJinglePlayMode(JingleMachinePlayMode mode)
        {
        }

        /// <summary>
        /// Imposta la sorgente per dato il canaleID
        /// </summary>
        /// <param name="channelID"></param>
        /// <param name="source"></param>
        public virtual void SetChannelActiveSource(int channelID, Source source)
        {
            // Ignores channels above channelCount. A null source, or one without a post-gain
            // vumeter, leaves every map unchanged, including the channel's previous assignment.
            if (channelID > channelCount) return;

            if (source == null) return;
            if (source.VuMeterPostGain == null) return;

            // Moves the channel into the list of its new meter. For example, if channel 3 moves
            // from meter A to meter B, A's list loses 3 and B's list gains 3.
            bool exists = false;
            foreach (KeyValuePair<VuMeter, List<int>> kp in this.selectedSourcesVuMeters)
            {
                if (kp.Value.Contains(channelID))
                    kp.Value.Remove(channelID);
                if (kp.Key == source.VuMeterPostGain)
                {
                    kp.Value.Add(channelID);
                    exists = true;
                }
            }
            // A new meter key is added only after the loop, because adding to the dictionary while
            // enumerating it would throw.
            if (!exists)
                this.selectedSourcesVuMeters.Add(source.VuMeterPostGain, new List<int>() { channelID });

            // The two inverse maps are cleared and rebuilt from every assignment, so no stale
            // entry from the channel's previous source survives.
            this.channelSourceAssignment[channelID] = source;
            this.sourceChannelAssignment.Clear();
            this.vuMeterChannelsRouting.Clear();

            foreach (int channel in this.channelSourceAssignment.Keys)
            {
                // Groups channels by source. For example, if channels 1 and 4 hold the same source
                // S, the result is S mapped to [1, 4].
                if (this.sourceChannelAssignment.TryGetValue(this.channelSourceAssignment[channel], out List<int> srcChList))
                    srcChList.Add(channel);
                else
                    this.sourceChannelAssignment.Add(this.channelSourceAssignment[channel], new List<int> { channel });

                VuMeter vm = this.channelSourceAssignment[channel].VuMeterPostGain;
                // A source without a post-gain vumeter still appears in sourceChannelAssignment
                // but gets no routing entry.
                if (vm == null) continue;

                if (this.vuMeterChannelsRouting.ContainsKey(vm))
                    this.vuMeterChannelsRouting[vm].Add(channel);
                else
                    this.vuMeterChannelsRouting.Add(vm, new List<int> { channel });
            }

            // Sends the whole routing table again after every assignment.
            this.RefreshVumeterRouting();
        }

        public virtual void UpdateSourcesList(List<Source> inputs)
        {
        }


        #region ISourceSelectSurface Members


        public virtual void SetChannelSourceA(int channelID, Source source)
        {
            if (channelID > channelCount)
                return;
        }

        public virtual void SetChannelSourceB(int channelID, Source source)
        {
            if (channelID > channelCount)
            {
                return;
            }
        }

        #endregion


        #region IChBMixerSurface Members

        /// <summary>
        /// Ignores channels above channelCount. The LED is white without a source and the source's
        /// button colour otherwise. The cache is written before the send, so it holds the value
        /// even when output is disabled.
        /// </summary>
        public virtual void SetChBLed(int index, Source src, ButtonLedState ledState)
        {
            if (index > channelCount) return;
            Color color = colorSettings.GetColor(this, MixerColor.white);
            if (src != null)
                color = colorSettings.GetColor(this, src.ColorButton);

            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set ChB led idx:" + index.ToString() + " " + ledState.ToString());

            this.chBledsCache[index] = new Tuple<Color, ButtonLedState>(color, ledState);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)OxygenProtocolChannelFunction.button_chb, index,
                color, ledState);
        }

        #endregion

        #region IMonitoringSurface Members

        /// <summary>
        /// Maps the input bus name to an output button: "PGM", "SUB", "AUX1", "AUX2" and "EXT" are
        /// accepted, and other names return without logging.
        /// </summary>
        public virtual void SetMonitoringBusLed(BusMonitoring bus, string monitoringId, IBusInputEntity inputBus, ButtonLedState ledState)
        {
            OxygenProtocolOutputFunction function = 0;

            if (inputBus.Name == "PGM")
                function = OxygenProtocolOutputFunction.button_pgm;
            else if (inputBus.Name == "SUB")
                function = OxygenProtocolOutputFunction.button_sub;
            else if (inputBus.Name == "AUX1")
                function = OxygenProtocolOutputFunction.button_aux1;
            else if (inputBus.Name == "AUX2")
                function = OxygenProtocolOutputFunction.button_aux2;
            else if (inputBus.Name == "EXT")
                function = OxygenProtocolOutputFunction.button_ext;
            else
                return;
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set monitoring led " + monitoringId + " BUS "
                + inputBus.Name + " " + ledState.ToString());
            // Red is kept unless the bus is a speaker or headphone monitoring bus, which take
            // SpkColor or HdpColor adjusted for ledState.
            Color color = System.Drawing.Color.Red;
            if (bus is IBusMonitoringSpk)
                color = colorSettings.GetColor(this, colorSettings.SpkColor, ledState);
            else if (bus is IBusMonitoringHdp)
                color = colorSettings.GetColor(this, colorSettings.HdpColor, ledState);

            // "ST" writes to output index 1 and "CRM" to index 2. Any other id is logged but
            // nothing is sent.
            if (monitoringId == "ST")
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)function, 1,
                    color, ledState);
            else if (monitoringId == "CRM")
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)function, 2,
                    color, ledState);
        }

        /// <summary>
        /// A cut output always blinks red. Otherwise the LED is on, or off when the speaker is not
        /// selected, in the bus's speaker or headphone colour.
        /// </summary>
        public virtual void SetMonitoringSpkLed(BusMonitoring bus, string monitoringId, bool cut, bool mute, bool speakerSelected)
        {
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, string.Format(this.GetType().Name + " Set monitoring SPK {0} cut={1} speaker={2}", monitoringId, cut, speakerSelected));

            System.Drawing.Color color = System.Drawing.Color.Red;
            ButtonLedState ledState = ButtonLedState.on;
            if (cut)
            {
                ledState = ButtonLedState.blink;
                color = System.Drawing.Color.Red;
            }
            else
            {
                if (!speakerSelected)
                    ledState = ButtonLedState.off;
                if (bus is IBusMonitoringSpk)
                    color = colorSettings.GetColor(this, colorSettings.SpkColor, ledState);
                else if (bus is IBusMonitoringHdp)
                    color = colorSettings.GetColor(this, colorSettings.HdpColor, ledState);
            }

            // Uses the same "ST" to index 1 and "CRM" to index 2 mapping as SetMonitoringBusLed.
            if (monitoringId == "ST")
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output,
                        (byte)OxygenProtocolOutputFunction.button_spk, 1, color, ledState);
            else if (monitoringId == "CRM")
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output,
                        (byte)OxygenProtocolOutputFunction.button_spk, 2, color, ledState);
        }

        public virtual void SetMonitoringSelLed(BusMonitoring bus, string monitoringId, bool cut, ButtonLedState ledState)
        {
            //nn support function, only label
        }

        /// <summary>
        /// Index 1 drives tb1 and index 2 drives tb2, both at output index 1. Index 0 drives both,
        /// and any other index is only logged.
        /// </summary>
        public virtual void SetMonitoringTbLed(int tbIndex, ButtonLedState ledState)
        {
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set TB " + tbIndex.ToString() + " led " + ledState.ToString());
            if (tbIndex == 1)
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output,
                    (byte)OxygenProtocolOutputFunction.button_tb1, 1,
                    colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 2)
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output,
                    (byte)OxygenProtocolOutputFunction.button_tb2, 1,
                    colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 0)
            {
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output,
                        (byte)OxygenProtocolOutputFunction.button_tb1, 1,
                        colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output,
                        (byte)OxygenProtocolOutputFunction.button_tb2, 1,
                        colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            }
        }
        #endregion

        #region IF1Surface members

        /// <summary>
        /// Skips the write when the button already has this state in the cache. The key combines
        /// button and channel, so F1 on channel 3 is "F1_3".
        /// </summary>
        public virtual void SetFButtonLed(int channelID, int buttonIndex, Source src, ButtonLedState state, FModesButton buttonMode)
        {
            if (!this.CheckButtonCache(string.Format("F{0}_{1}", buttonIndex, channelID), (int)state)) return;


            // The cache is updated before this bound check, so out-of-range channels still record
            // a state.
            if (channelID > channelCount) return;

            // Only button 1 sends a LED write. Other button indexes just update the cache.
            if (buttonIndex == 1) //F1
            {
                Color color = colorSettings.GetColor(this, MixerColor.white);
                // With a source, the colour also depends on the button mode and state. Without one
                // it stays white.
                if (src != null)
                    color = colorSettings.GetColor(this, buttonMode, state, src.ColorButton);
                EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set F1 led idx:" + channelID.ToString() + " " + state.ToString());
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel,
                     (byte)OxygenProtocolChannelFunction.button_f1, channelID, color, state);
            }
        }

        #endregion
        #region ISourceSelectSurface2 members

        public virtual void SetChannelStateChange(int channelID, Source src, FaderChannelState channelState)
        {
        }
        #endregion

        #region ITelBtSurface members

        public virtual void SetBluetoothLedState(ButtonLedState ledState)
        {
            // The Bluetooth LED is always blue, at input index 1.
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set BT led : " + ledState.ToString());
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_input,
                (byte)OxygenProtocolInputFunction.button_bluetooth, 1, Color.Blue, ledState);
        }

        public virtual void SetTelephoneLedState(ButtonLedState ledState)
        {
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Set TELEPHONE led : " + ledState.ToString());
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_input,
                (byte)OxygenProtocolInputFunction.button_phone, 1, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
        }

        public virtual void DSPVersionUpdate(TaltavioDSPVersion DSPVersion)
        {

        }

        #endregion

        #region ISmartKeySurface members

        public virtual void SetSmartKeyLed(int keyIndex, ButtonLedState ledState)
        {
            // The key index is sent as the surface_other function byte at index 1, with
            // SmartKeyColor adjusted for the state.
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + $"Set SMART KEY {keyIndex} led : {ledState}");
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other,
                (byte)keyIndex, 1, colorSettings.GetColor(this, colorSettings.SmartKeyColor, ledState), ledState);
        }

        public virtual void SetSmartKeyLedError(int keyIndex)
        {
            // An error shows as a fast blink in SmartKeyColor.
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + $"Set SMART KEY ERROR {keyIndex}");
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other,
                (byte)keyIndex, 1, colorSettings.GetColor(this, colorSettings.SmartKeyColor), ButtonLedState.blink_fast);
        }

        #endregion //ISmartKeySurface

        #region IChannelKnobSourceSelectSurface members

        /// <summary>
        /// Stores the selecting channel, and 0 once selection ends, so 0 means no channel is
        /// selecting.
        /// </summary>
        public void ChannelSourceSelecting(bool selecting, int channel)
        {
            if (selecting)
                this.selectingSourceChannelIndex = channel;
            else
                this.selectingSourceChannelIndex = 0;
        }

        #endregion //IChannelKnobSourceSelectSurface

        /// <summary>
        /// Sends a single logged multi_data write with function 18 and no data values.
        /// </summary>
        public void RestoreChannelBoards()
        {
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = (Int16)(0),
                Function = 18,
                Subfunction = (0),
                PacketType = OxygenProtocolType.none,
                Data = new List<int>(),
            };
            this.SendPacket(packet, true);
        }
        #endregion
        #region IOxygenSurface Members

        #region Set timeout methods
        public void ResetTimes()
        {
        }
        #endregion

        public void SetAllLeds(System.Drawing.Color c)
        {
            this.SetAllLeds(c, false);
        }

        /// <summary>
        /// Fills every LED with one colour. SetTestMode passes pause true when entering test mode.
        /// </summary>
        public abstract void SetAllLeds(System.Drawing.Color c, bool pause);

        /// <summary>
        /// Setting the current value again does nothing.
        /// </summary>
        public void SetTestMode(bool value)
        {
            if (this.testMode == value)
                return;
            this.testMode = value;
            if (this.testMode)
            {
                // Every LED is lit white and the cache is rebuilt with every entry on, so the
                // first toggle of any tracked LED turns it off.
                this.SetAllLeds(Color.White, true);
                this.RebuildTestModeLedCache();
            }
            else
            {
                // On exit the LEDs are blanked and, when the observer is a SurfaceObserver, a full
                // refresh redraws the real mixer state.
                this.SetAllLeds(Color.Black);
                SurfaceObserver surfaceObserver = this.observer as SurfaceObserver;
                if (surfaceObserver != null)
                    surfaceObserver.FullSurfaceRefresh(this);
            }
        }

        public void SetDebugMode(bool value)
        {
            if (this.debugMode == value)
                return;

            // On entry the blackout is sent before the flag is raised, and on exit the flag is
            // cleared before the blackout. Any write the blackout makes through
            // SendSurfaceComponentColor therefore happens while debugMode is false.
            if (value)
            {
                this.SetAllLeds(Color.Black, false);
                this.debugMode = true;
            }
            else
            {
                this.debugMode = false;
                this.SetAllLeds(Color.Black, false);
                SurfaceObserver surfaceObserver = this.observer as SurfaceObserver;
                if (surfaceObserver != null)
                    surfaceObserver.FullSurfaceRefresh(this);
            }
        }

        /// <summary>
        /// Per evitare di avere scritte al secondo solo x SVITARE
        /// </summary>
        public void ResetFaderHisteresysCache()
        {
            // Setting both levels to double.MinValue makes FaderLevelChanged skip its hysteresis
            // test, so the next move on every cached fader is forwarded. It also makes
            // GetChannelGainLevel return MinValue.
            foreach (FaderLevelCacheEntry level in this.channelsEngineGain.Values)
            {
                level.EngineGainValue = double.MinValue;
                level.SetFromThisSurface = true;
                level.ThisSurfaceGainValue = double.MinValue;
            }

            /*
             * nn è sufficiente resettare la cahcehoghica aperta in questa classe in quanto
             * le superfici sono multiplexed e si reset la cache , l'altra legge l'engine e , dato che
             * non cambia se stessa (in quanto un altra) continuerà a notificare
             */
            this.observer.ResetFaderCache();
        }

        /// <summary>
        /// Stops the work loop before disposing the socket, so no pass uses it during disposal.
        /// Errors from Dispose are swallowed, and the null socket turns later sends into no-ops.
        /// </summary>
        public override void Dispose()
        {
            this.Stop();
            if (this.socket != null)
            {
                try
                {
                    this.socket.Dispose();
                }
                catch { }
                this.socket = null;
            }
        }

        /// <summary>
        /// Number of channels.
        /// Dev'essere 10 ma in quelle vecchie è 11
        /// </summary>
        public int ChannelCount
        {
            get { return this.channelCount; }
            // Changes the bound used by the channel setters and the number of channels
            // RebuildTestModeLedCache registers. RefreshVumeterRouting always maps 10 channel
            // slots whatever this value is.
            set
            {
                this.channelCount = value;
            }
        }

        #endregion

        #region metodi di supporto


        /// <summary>
        /// Check if fader value is changed from input from surface or engine and need a LED update on surface.
        /// Update the value locally.
        /// </summary>
        /// <param name="sender">Surface origin of command</param>
        /// <param name="channelIndex">Channel position id</param>
        /// <param name="value">FAder level</param>
        /// <returns></returns>
        protected bool CheckFaderLedRefreshNeeded(IGainChangerSurface sender, int channelIndex, double value)
        {
            // Records an engine-side level and reports whether the fader LED needs a refresh. It
            // returns false for channels above the bound or without a cache entry. It also returns
            // false when this surface is the sender and SetFromThisSurface is already set.
            // Otherwise the flag becomes true for this surface or a null sender and false for
            // another surface, and the result is true.
            if (channelIndex > channelCount) return false;
            if (!this.channelsEngineGain.TryGetValue(channelIndex, out FaderLevelCacheEntry cacheEntry))
                return false;
            // The engine level is stored before any early return, so FaderLevelChanged can resend
            // it later.
            cacheEntry.EngineGainValue = value;
            if (sender == this)
            {
                // When this surface sends twice in a row, the first call sets the flag and returns
                // true, and the second returns false.
                if (cacheEntry.SetFromThisSurface)
                    return false;
            }
            cacheEntry.SetFromThisSurface = sender == this || sender == null;

            return true;
        }

        protected void SendSurfaceComponentColor(OxygenProtocolCategory category, byte function, int index, System.Drawing.Color color)
        {
            this.SendSurfaceComponentColor(category, function, index, color, ButtonLedState.on);
        }

        protected void SendSurfaceComponentColor(OxygenProtocolCategory category, byte function, int index, System.Drawing.Color color, ButtonLedState ledState)
        {
            this.SendSurfaceComponentColor(category, function, index, color, ledState, OxygenProtocolType.rgb_led, false);
        }

        /// <summary>
        /// Every coloured LED write ends here. It returns early when the socket is null, or in
        /// debug mode unless overrideDebugMode is set. It then packs blink, blue, green and red
        /// into one data value and sends it logged.
        /// </summary>
        public void SendSurfaceComponentColor(OxygenProtocolCategory category, byte function, int index, System.Drawing.Color color, ButtonLedState ledState, OxygenProtocolType packetType, bool overrideDebugMode = false)
        {
            if (this.socket == null) return;
            if (this.debugMode && !overrideDebugMode)
                return;

            // Colour bytes are taken from the Color's R, G and B; the alpha channel is ignored.
            byte colorByte1 = color.R;
            byte colorByte2 = color.G;
            byte colorByte3 = color.B;
            byte blinkByte = 0;

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Index = (Int16)index,
                Function = function,
                Subfunction = 0,
                PacketType = packetType,
                Data = new List<int>()
            };


            // on_dim and blink_dim produce the same blink byte as on and blink, so any dimming
            // must already be in the colour.
            if (ledState == ButtonLedState.on || ledState == ButtonLedState.on_dim)
                blinkByte = 0x00;
            else if (ledState == ButtonLedState.off)
            {
                // off is sent as black with no blink, so the data value is 0.
                colorByte1 = 0x00;
                colorByte2 = 0x00;
                colorByte3 = 0x00;
                blinkByte = 0x00;
            }
            else if (ledState == ButtonLedState.blink || ledState == ButtonLedState.blink_dim)
                blinkByte = 0x01;
            else if (ledState == ButtonLedState.blink_fast)
                blinkByte = 0x02;
            else if(ledState == ButtonLedState.blink_fast_3sec_on || ledState == ButtonLedState.blink_fast_3sec_off)
            {
                // The three-second states run on a background task, and the method returns without
                // waiting for it.
                Action act = () =>
                {
                    blinkByte = 0x02;

                    // Packing example: Color (255,128,0) with fast blink gives 0x02 << 24 | 0 <<
                    // 16 | 128 << 8 | 255 = 0x020080FF.
                    packet.Data.Add(blinkByte << 24 | colorByte3 << 16 | colorByte2 << 8 | colorByte1);

                    this.SendPacket(packet);

                    // Blocks only the background task for 3000 ms. The same packet is then reused,
                    // with its single data value overwritten.
                    SystemHelper.Sleep(3000);

                    // The off variant ends dark (0). The on variant ends steady, with the blink
                    // byte 0 and the colour kept.
                    if (ledState == ButtonLedState.blink_fast_3sec_off)
                        packet.Data[0] = 0;
                    else
                        packet.Data[0] = colorByte3 << 16 | colorByte2 << 8 | colorByte1;

                    // Both sends in this task use SendPacket without logging, unlike the normal
                    // path.
                    this.SendPacket(packet);
                };

                Task.Run(act);
                return;
            }
            else
                return;
            // Any LED state not handled above returned earlier, so only on, off and blink states
            // reach this pack and send.
            packet.Data.Add(blinkByte << 24 | colorByte3 << 16 | colorByte2 << 8 | colorByte1);



            this.SendPacket(packet, true);
        }

        public virtual void SendFaderLedCommand(int channelIndex, Color c, double gain, bool justColorChange)
        {
            // Sends the fader-bar colour as steady first, then a separate fader_pos write for the
            // same channel.
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel,
            (byte)OxygenProtocolChannelFunction.fader_led, channelIndex, c, ButtonLedState.on);

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = (Int16)channelIndex,
                Function = (Int16)OxygenProtocolChannelFunction.fader_pos,
                Subfunction = 0,
                PacketType = OxygenProtocolType.rgb_led,
                Data = new List<int>()
            };
            this.SendPacket(packet);
        }

        private void SendVumtereLevel(OxygenProtocolCategory category, byte index, double value)
        {
            if (this.socket == null) return;
            // The value is scaled by 1000 and truncated toward zero. For example, -12.3456 becomes
            // -12345.
            int midiValue = (int)(value * 1000);

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Index = (Int16)index,
                Function = 15,
                Subfunction = 0,
                PacketType = OxygenProtocolType.vu_meter,
                Data = new List<int>() { midiValue }
            };

            this.SendPacket(packet, false);
        }

        protected virtual void SendDimmerLevel(OxygenProtocolOtherSubFunction function, double level)
        {
            // The level is truncated to an int, so 75.9 is sent as 75. The subfunction selects
            // which dimmer the value applies to.
            int midiValue = (int)level;

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_other,
                Index = (Int16)0,
                Function = 27,
                Subfunction = (Int16)function,
                PacketType = OxygenProtocolType.pwm,
                Data = new List<int>() { midiValue }
            };

            this.SendPacket(packet);
        }

        protected virtual void SendTFTDimmerLevel(double dimValue)
        {
        }
        #region IVuMeterSurface members
        public void SetProgramVumeter(IVuMeteredMixerEntity pgmVuMeter)
        {
            this.pgmVumeterEntity = pgmVuMeter;
        }
        /// <summary>
        /// Stores the caller's dictionary by reference, so later changes to it are visible here.
        /// </summary>
        public void SetBusesVumeters(Dictionary<string, IVuMeteredMixerEntity> busMeters)
        {
            this.busVumeterEntities = busMeters;

        }
        public void SetVumeterDimmerValue(double dimValue)
        {
            // Sent through the pwm dimmer packet with the vumeter subfunction.
            this.SendDimmerLevel(OxygenProtocolOtherSubFunction.pwn_vumeter, dimValue);
        }
        #endregion

        protected virtual void RefreshVumeterRouting()
        {
            // Both tables have 14 slots: 0 to 9 for channels 1 to 10, then 10 and 11 for the
            // program meter, then 12 and 13 for the multifunction meter. Unused slots stay 0.
            List<int> meterRouting = new List<int>(new int[14]); //n canali + 2 vumeter pgm + 2 multifunction
            List<int> meterLinked = new List<int>(new int[14]); //n canali + 2 vumeter pgm + 2 multifunction
            for (int i = 0; i < 10; i++)
            {
                if (!this.channelSourceAssignment.TryGetValue(i + 1, out Source source)) continue;
                if (source == null || source.VuMeterPostGain == null)
                    continue;
                // Each channel meter slot uses the lower of its source's two engine ids. For
                // example, L=20 and R=21 route slot i to 20.
                int routing = Math.Min(source.VuMeterPostGain.EngineIdL, source.VuMeterPostGain.EngineIdR);
                meterRouting[i] = routing;
                // meterLinked marks which slots hold real routing, so a 0 in meterRouting for an
                // unassigned channel is flagged 0 here.
                meterLinked[i] = 1;
            }

            if (this.pgmVumeterEntity != null && this.pgmVumeterEntity.VuMeterPostGain != null)
            {
                meterRouting[10] = this.pgmVumeterEntity.VuMeterPostGain.EngineIdL;
                meterRouting[11] = this.pgmVumeterEntity.VuMeterPostGain.EngineIdR;
                meterLinked[10] = 1;
                meterLinked[11] = 1;
            }

            if (this.multifunctionVumeterEntity != null && this.multifunctionVumeterEntity.VuMeterPostGain != null)
            {
                meterRouting[12] = this.multifunctionVumeterEntity.VuMeterPostGain.EngineIdL;
                meterRouting[13] = this.multifunctionVumeterEntity.VuMeterPostGain.EngineIdR;
                meterLinked[12] = 1;
                meterLinked[13] = 1;
            }

            // The routing table is sent as function 8 and the linked flags as function 9, one
            // after the other.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = (Int16)0,
                Function = 8,
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,
                Data = meterRouting
            };

            this.SendPacket(packet);

            packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = (Int16)0,
                Function = 9,
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,
                Data = meterLinked
            };

            this.SendPacket(packet);
            // Only an IOxygenEngine is then asked to update its vumeter signal sampling.
            if (AbstractEngine.Instance is IOxygenEngine)
                (AbstractEngine.Instance as IOxygenEngine).UpdateVuMeterSignalsSamplingAndMode();
        }

        /// <summary>
        /// Chooses the multifunction-meter selection, the crm selection and the LED colour from the
        /// bus name. PFL, SUB, AUX1 and AUX2 set the multi selection with a blinking colour. A null
        /// bus or unknown name sends all off with the LED off.
        /// </summary>
        protected void SendOutputVumeterSelectionLed(IMultifunctionVuMeterMixerEntity selectedBus)
        {
            System.Drawing.Color color = System.Drawing.Color.Black;
            bool ledsOn = false;
            OxygenProtocolVumeterMultiSel multisel = OxygenProtocolVumeterMultiSel.all_off;
            OxygenProtocolVumeterCrmSel crm = OxygenProtocolVumeterCrmSel.off;
            if (selectedBus == null)
            {

            }
            else if (selectedBus.Name == "PFL")
            {
                multisel = OxygenProtocolVumeterMultiSel.pfl;
                color = colorSettings.GetColor(this, MixerColor.green);
                ledsOn = true;
            }
            else if (selectedBus.Name == "SUB")
            {
                multisel = OxygenProtocolVumeterMultiSel.sub;
                color = colorSettings.GetColor(this, MixerColor.red);
                ledsOn = true;
            }
            else if (selectedBus.Name == "AUX1")
            {
                multisel = OxygenProtocolVumeterMultiSel.aux1;
                color = colorSettings.GetColor(this, MixerColor.yellow);
                ledsOn = true;
            }
            else if (selectedBus.Name == "AUX2")
            {
                multisel = OxygenProtocolVumeterMultiSel.aux2;
                color = colorSettings.GetColor(this, MixerColor.blue);
                ledsOn = true;
            }
            else if (selectedBus.Name == "CRM")
            {
                // For "CRM" only the crm selection is set, from the name of the bus's vumeter. The
                // multi selection stays all_off and the LED stays off.
                if (selectedBus.VuMeterPostGain != null)
                {
                    switch (selectedBus.VuMeterPostGain.Name)
                    {
                        case "PFL":
                            crm = OxygenProtocolVumeterCrmSel.pfl;
                            break;
                        case "PGM":
                            crm = OxygenProtocolVumeterCrmSel.pgm;
                            break;
                        case "SUB":
                            crm = OxygenProtocolVumeterCrmSel.sub;
                            break;
                        case "AUX1":
                            crm = OxygenProtocolVumeterCrmSel.aux1;
                            break;
                        case "AUX2":
                            crm = OxygenProtocolVumeterCrmSel.aux2;
                            break;
                        case "EXT":
                            crm = OxygenProtocolVumeterCrmSel.ext;
                            break;
                    }
                }
            }

            this.SendOutputVumeterSelectionLedCommand(multisel, crm, color,
                ledsOn ? ButtonLedState.blink : ButtonLedState.off);
        }

        protected virtual void SendOutputVumeterSelectionLedCommand(OxygenProtocolVumeterMultiSel multiselIndex, OxygenProtocolVumeterCrmSel crmIndex, System.Drawing.Color color, ButtonLedState buttonState)
        {
            // Sends both selections in one vu_meter packet at output index 7, then the meter LED
            // colour and state.
            OxygenPacket packetMultisel = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_output,
                Index = (Int16)7,
                Function = 15,
                Subfunction = 0,
                PacketType = OxygenProtocolType.vu_meter,
                Data = new List<int>() { (byte)multiselIndex, (int)crmIndex }
            };

            this.SendPacket(packetMultisel, false);

            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_other,
                    (byte)OxygenProtocolOtherFunction.led_meter, 0, color, buttonState);
        }

        #endregion

        #region SendPacket
        protected void SendPacket(OxygenPacket packet)
        {
            this.SendPacket(packet, false);
        }
        protected virtual void SendPacket(OxygenPacket packet, bool log)
        {
            // Single gate for outgoing packets: with a null socket or output disabled, packets are
            // dropped silently and the caller is not told.
            if (this.socket == null) return;
            if (!this.outputEnabled) return;
            this.socket.Send(packet, log);
        }

        private bool CheckSendWriteCache(OxygenPacket packet)
        {
            if (packet.Command != OxygenProtocolCommand.write)
                return true;

            return true;
        }
        #endregion

        protected virtual void RebuildTestModeLedCache()
        {
            // Clears both test caches, so the fader test LEDs start again from their first
            // reading.
            this.TestModeLedCache.Clear();
            this.TestModeFaderCache.Clear();
            // For each channel from 1 to channelCount, these ten channel function codes are
            // registered as toggleable. With 10 channels that gives 100 entries.
            int[] channelFunctions = { 1, 2, 6, 7, 8, 9, 10, 11, 13, 14 };
            for (int i = 1; i <= this.channelCount; i++)
            {
                foreach (int function in channelFunctions)
                    this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_channel, function, i), true);
            }

            // Dictionary.Add throws on a repeated key, so every key in this list must be distinct.
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_other, 21, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_other, 22, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_other, 23, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_other, 24, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_input, (int)OxygenProtocolInputFunction.button_bluetooth, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_input, (int)OxygenProtocolInputFunction.button_phone, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_other, (int)OxygenProtocolOtherFunction.led_meter, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_other, 26, 1), true);

            // Both speaker buttons, at output indexes 1 and 2, are registered along with a fixed
            // set of other output functions.
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, (int)OxygenProtocolOutputFunction.button_spk, 2), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, (int)OxygenProtocolOutputFunction.button_spk, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, 8, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, 12, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, 8, 2), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, 9, 2), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, 10, 2), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, 11, 2), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, 12, 2), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, (int)OxygenProtocolOutputFunction.button_tb1, 1), true);
            this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_output, (int)OxygenProtocolOutputFunction.button_tb2, 1), true);

            // Adds surface_other functions 1 to 8 at index 1, the same function numbers that
            // CommandReceivedEvent treats as smart keys.
            for (int i = 1; i <= 8; i++)
                this.TestModeLedCache.Add(GetTestModeKey(OxygenProtocolCategory.surface_other, i, 1), true);
        }

        private static int GetTestModeKey(OxygenProtocolCategory category, int function, int index)
        {
            // Packs the parts into separate bit ranges while function and index stay below 256.
            // For example, a category value of 2 with function 6 and index 3 gives 131072 + 1536 +
            // 3 = 132611.
            return ((int)category << 16) + (function << 8) + index;
        }

        protected override void ExecuteDoWork(object o)
        {
            // Each pass drains the input queue, runs the double-click check at most every 100 ms,
            // then records the pass time.
            if (this.socket == null) return;
            // A nonzero SurfaceInputQueueAdded holds the number of a packet being traced. The
            // debug logs below fire only while it is set, and CommandReceived clears it.
            if (this.socket.SurfaceInputQueueAdded != 0)
            {
                EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : dequeuing received command n: " + this.socket.SurfaceInputQueueAdded.ToString());
                EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " elapsed time since last execution = " + (MonotonicClock.UtcNow - this.lastThreadExecutionDate).TotalMilliseconds.ToString("0.00") + " msec");
            }

            int len;
            // Keeps dequeuing until the queue reports empty. A failed TryDequeue ends the pass
            // early, and the packets left wait for the next pass.
            while ((len = this.socket.SurfaceInputQueue.Count) != 0)
            {
                if (this.socket.SurfaceInputQueueAdded != 0)
                    EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : counted input queue. Queue len= " + len.ToString());

                if (!this.socket.SurfaceInputQueue.TryDequeue(out OxygenPacket command))
                {
                    EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : unable to dequeue packet");
                    break;
                }
                if (command == null) continue;

                if (this.socket.SurfaceInputQueueAdded == command.PacketNumber)
                    EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : dequeued packet " + command.ToString());

                // Slider packets are dropped here while faders are blocked, before they can reach
                // test mode as well.
                if (command.PacketType == OxygenProtocolType.slider && this.BlockFadersMovement)
                {
                    continue;
                }

                // Test mode is checked before debug mode. Packets that TestModeBreakCommand
                // exempts fall through to normal handling in either mode.
                if (this.testMode && !this.TestModeBreakCommand(command))
                    this.CommandReceivedTestMode(command);
                else if (this.debugMode && !this.TestModeBreakCommand(command))
                    this.CommandReceivedDebugMode(command);
                else
                    this.CommandReceived(command);
            }

            // The double-click check is throttled separately from the queue, so a pending single
            // click fires even when no input arrives.
            if (MonotonicClock.UtcNow - this.lastDoubleClickCheck > this.doubleClickCheckInterval)
            {
                this.lastDoubleClickCheck = MonotonicClock.UtcNow;
                this.DoubleClickCheck();
            }

            this.lastThreadExecutionDate = MonotonicClock.UtcNow;
        }

        protected void CommandReceived(OxygenPacket packet)
        {
            // A missing observer or disabled input discards the packet and also stops tracing.
            if (this.observer == null || !this.inputEnabled)
            {
                this.socket.SurfaceInputQueueAdded = 0;
                return;
            }

            if (this.socket.SurfaceInputQueueAdded == packet.PacketNumber)
                EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : CommandReceived 1");
            OxygenProtocolCommand command = packet.Command;
            OxygenProtocolCategory category = packet.Category;
            int index = packet.Index;
            int function = packet.Subfunction;

            if (this.socket.SurfaceInputQueueAdded == packet.PacketNumber)
                EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : CommandReceived 2");

            OxygenProtocolType packetType = packet.PacketType;

            // Packets with no data values are discarded, because the first value carries the
            // event.
            if (packet.Data.Count < 1)
            {
                this.socket.SurfaceInputQueueAdded = 0;
                return;
            }

            if (this.socket.SurfaceInputQueueAdded == packet.PacketNumber)
                EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : CommandReceived 3");

            // The first data value is read as a button event for buttons and as an encoder event
            // for encoders. Other packet types keep the defaults, so a slider packet has
            // buttonEvent press.
            int dataValue = packet.Data[0];

            OxygenProtocolButtonEvent buttonEvent = OxygenProtocolButtonEvent.press;
            OxygenProtocolEncoderEvent encEvent = OxygenProtocolEncoderEvent.rotation_left;

            if (packetType == OxygenProtocolType.button)
                buttonEvent = (OxygenProtocolButtonEvent)dataValue;
            else if (packetType == OxygenProtocolType.encoder)
                encEvent = (OxygenProtocolEncoderEvent)dataValue;

            if (this.socket.SurfaceInputQueueAdded == packet.PacketNumber)
                EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : CommandReceived 4");

            // Button events are also logged by the connection when it is an
            // OxygenUpdCommunication.
            if (packetType == OxygenProtocolType.button && this.socket is OxygenUpdCommunication)
                (this.socket as OxygenUpdCommunication).LogButtonPress(packet, buttonEvent);

            // Tracing ends once the traced packet has got this far.
            if (this.socket.SurfaceInputQueueAdded == packet.PacketNumber)
            {
                EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : CommandReceived 5");
                this.socket.SurfaceInputQueueAdded = 0;
            }

            // In this mode only two kinds of packet continue: surface_channel slider writes, and
            // button packets on channel or other controls whose event is a release or a very long
            // press. Encoder packets keep buttonEvent at press, so they never match the second
            // branch and are dropped.
            if (this.inputDisabledAndFaderRefresh)
            {
                if (packet.Command == OxygenProtocolCommand.write &&
                   packet.Category == OxygenProtocolCategory.surface_channel &&
                   packet.PacketType == OxygenProtocolType.slider)
                {
                    // Fader value refresh
                }
                else if (
                  packet.Command == OxygenProtocolCommand.write &&
                   (packet.Category == OxygenProtocolCategory.surface_other
                  || packet.Category == OxygenProtocolCategory.surface_channel) &&
                  (packet.PacketType == OxygenProtocolType.button || packet.PacketType == OxygenProtocolType.encoder)
                  && (buttonEvent == OxygenProtocolButtonEvent.very_long_press || buttonEvent == OxygenProtocolButtonEvent.release
                  || buttonEvent == OxygenProtocolButtonEvent.release_very_long || buttonEvent == OxygenProtocolButtonEvent.release_after_very_long)
                  )
                {
                    //Button press and button release with control-room
                }
                else
                    return;
            }

            // Only event_ packets are dispatched. Other commands end here after the filtering and
            // logging above.
            if (command == OxygenProtocolCommand.event_)
            {
                if (packetType == OxygenProtocolType.button && buttonEvent == OxygenProtocolButtonEvent.press) EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, this.GetType().Name + " : Pressed button packet : " + packet.ToString());

                // Buttons and encoders report user interaction here. A slider reports it from
                // FaderLevelChanged, and only when its move passes hysteresis.
                if (packetType == OxygenProtocolType.button || packetType == OxygenProtocolType.encoder)
                    this.UserInteraction();

                this.CommandReceivedEvent(packet, category, index, packetType, dataValue, buttonEvent);
            }
        }

        /// <summary>
        /// User eventi like fader movements mainboard button pressing from user
        /// </summary>
        protected virtual void UserInteraction()
        {
        }

        protected virtual void CommandReceivedEvent(OxygenPacket packet, OxygenProtocolCategory category, int categoryId, OxygenProtocolType type, int dataValue, OxygenProtocolButtonEvent btnEvent)
        {
            // Dispatches by category, then packet type, then event. categoryId is the packet
            // index: the channel number for channel controls and the output index for output
            // controls.
            if (category == OxygenProtocolCategory.surface_channel)
            {
                OxygenProtocolChannelFunction function = (OxygenProtocolChannelFunction)packet.Function;
                int channelIndex = categoryId;
                if (type == OxygenProtocolType.button)
                {
                    // Presses act at once for these buttons. F1 and F2 share ButtonF1Press and are
                    // told apart by button number 1 or 2.
                    if (btnEvent == OxygenProtocolButtonEvent.press)
                    {
                        if (function == OxygenProtocolChannelFunction.button_onstart)
                        {
                            // An optional second data value is passed as a flag: [0, 1] calls
                            // ButtonOnStartPress(channel, true), and a single value uses the
                            // one-argument overload.
                            if (packet.Data.Count < 2)
                                (this.observer as IBasicSurfaceObserver).ButtonOnStartPress(channelIndex);
                            else
                                (this.observer as IBasicSurfaceObserver).ButtonOnStartPress(channelIndex, packet.Data[1] != 0 ? true : false);
                        }
                        else if (function == OxygenProtocolChannelFunction.button_pfl)
                        {
                            if (packet.Data.Count < 2)
                                (this.observer as IBasicSurfaceObserver).ButtonPflPress(channelIndex);
                            else
                                (this.observer as IBasicSurfaceObserver).ButtonPflPress(channelIndex, packet.Data[1] != 0 ? true : false);
                        }
                        else if (function == OxygenProtocolChannelFunction.button_prg)
                            (this.observer as IBusSelectSurfaceObserver).ButtonPgmPress(this, channelIndex);
                        else if (function == OxygenProtocolChannelFunction.button_sub)
                            (this.observer as IBusSelectSurfaceObserver).ButtonSubPress(this, channelIndex);
                        else if (function == OxygenProtocolChannelFunction.button_aux1)
                            (this.observer as IBusSelectSurfaceObserver).ButtonAux1Press(channelIndex);
                        else if (function == OxygenProtocolChannelFunction.button_aux2)
                            (this.observer as IBusSelectSurfaceObserver).ButtonAux2Press(channelIndex);
                        else if (function == OxygenProtocolChannelFunction.button_f1)
                            this.ButtonF1Press(channelIndex, 1);
                        else if (function == OxygenProtocolChannelFunction.button_f2)
                            this.ButtonF1Press(channelIndex, 2);
                        else if (function == OxygenProtocolChannelFunction.button_eq)
                            this.ButtonEqPress(channelIndex);
                        else if (function == OxygenProtocolChannelFunction.button_set)
                            (this.observer as IMenuNavigatorSurfaceObserver).ButtonSetPress(channelIndex);
                        else if (function == OxygenProtocolChannelFunction.button_chb)
                            (this.observer as IChBSurfaceObserver).ButtonChBPress(channelIndex);

                        else if (function == OxygenProtocolChannelFunction.enc_gain_press)
                            this.ManageChannelEncoderEvent(channelIndex, function, dataValue, btnEvent);
                    }
                    else
                    {
                        // Release events and a very long press are grouped here. The gain-knob
                        // push gets the exact event, while the EQ button acts only on a plain
                        // release.
                        if (btnEvent == OxygenProtocolButtonEvent.release || btnEvent == OxygenProtocolButtonEvent.release_very_long || btnEvent == OxygenProtocolButtonEvent.release_after_very_long
                            || btnEvent == OxygenProtocolButtonEvent.very_long_press)
                        {
                            if (function == OxygenProtocolChannelFunction.enc_gain_press)
                                this.ManageChannelEncoderEvent(channelIndex, function, dataValue, btnEvent);
                            else if (btnEvent == OxygenProtocolButtonEvent.release && function == OxygenProtocolChannelFunction.button_eq)
                            {
                                this.ButtonEqRelease(channelIndex);
                            }
                            // F-button releases exclude very_long_press, so a held F button is
                            // released only once.
                            if (btnEvent == OxygenProtocolButtonEvent.release || btnEvent == OxygenProtocolButtonEvent.release_very_long || btnEvent == OxygenProtocolButtonEvent.release_after_very_long)
                            {
                                if (function == OxygenProtocolChannelFunction.button_f1)
                                    this.ButtonF1Release(channelIndex, 1);
                                else if (function == OxygenProtocolChannelFunction.button_f2)
                                    this.ButtonF1Release(channelIndex, 2);
                            }
                        }
                        else if (btnEvent == OxygenProtocolButtonEvent.release_long)
                        {
                            // A long release of the EQ button goes to ButtonEqLongPress instead of
                            // ButtonEqRelease, so a long hold does not also run the normal EQ
                            // action.
                            if (function == OxygenProtocolChannelFunction.button_eq)
                                this.ButtonEqLongPress(channelIndex);
                            else if (function == OxygenProtocolChannelFunction.enc_gain_press)
                                this.ManageChannelEncoderEvent(channelIndex, function, dataValue, btnEvent);

                        }
                    }
                }
                else if (type == OxygenProtocolType.slider)
                {
                    // Fader data arrives in thousandths of a dB: -12500 becomes -12.5.
                    double faderLevel = dataValue / 1000.0;
                    OxygenUpdCommunication comm = this.socket as OxygenUpdCommunication;
                    if (comm != null)
                        comm.LogSliderMove(channelIndex, faderLevel);
                    this.FaderLevelChanged(channelIndex, faderLevel);
                }
                else if (type == OxygenProtocolType.encoder)
                {
                    // Encoder packets pass event 0 because their event is already given by the
                    // function code.
                    this.ManageChannelEncoderEvent(channelIndex, function, dataValue, 0);
                }
            }
            else if (category == OxygenProtocolCategory.surface_input)
            {
                // The Bluetooth and phone buttons act on release. A long release triggers the
                // Bluetooth long-press action and is ignored for the phone.
                if (btnEvent == OxygenProtocolButtonEvent.release)
                {
                    OxygenProtocolInputFunction function = (OxygenProtocolInputFunction)packet.Function;
                    if (function == OxygenProtocolInputFunction.button_bluetooth)
                        (this.observer as ITelBtSurfaceObserver).BluetoothPress();
                    else if (function == OxygenProtocolInputFunction.button_phone)
                        (this.observer as ITelBtSurfaceObserver).TelephonePress();
                }
                else if (btnEvent == OxygenProtocolButtonEvent.release_long)
                {
                    OxygenProtocolInputFunction function = (OxygenProtocolInputFunction)packet.Function;
                    if (function == OxygenProtocolInputFunction.button_bluetooth)
                        (this.observer as ITelBtSurfaceObserver).BluetoothLongPress();
                    else if (function == OxygenProtocolInputFunction.button_phone)
                        return;
                }
            }
            else if (category == OxygenProtocolCategory.surface_output)
            {
                OxygenProtocolOutputFunction function = (OxygenProtocolOutputFunction)packet.Function;
                // The packet index selects the control room or studio side.
                OxygenProtocolIndexOutput index = (OxygenProtocolIndexOutput)categoryId;

                if (type == OxygenProtocolType.button)
                {
                    this.ManageMonitoringButtonEvent(btnEvent, index, packet.Function);
                }
                else if (type == OxygenProtocolType.encoder)
                {
                    // Rotation functions step the control-room gains left or right, while the
                    // gain_value functions pass an absolute value taken from the data.
                    if (index == OxygenProtocolIndexOutput.control_room)
                    {
                        if (function == OxygenProtocolOutputFunction.enc_hdp_rot_l)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainLeft();
                        else if (function == OxygenProtocolOutputFunction.enc_hdp_rot_r)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainRight();
                        else if (function == OxygenProtocolOutputFunction.enc_spk_rot_l)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainLeft();
                        else if (function == OxygenProtocolOutputFunction.enc_spk_rot_r)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainRight();
                        else if (function == OxygenProtocolOutputFunction.enc_spk_gain_value)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainSet(dataValue);
                        else if (function == OxygenProtocolOutputFunction.enc_hdp_gain_value)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainSet(dataValue);
                    }
                    else if (index == OxygenProtocolIndexOutput.studio)
                    {
                        if (function == OxygenProtocolOutputFunction.enc_hdp_rot_l)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainLeft();
                        else if (function == OxygenProtocolOutputFunction.enc_hdp_rot_r)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainRight();
                        else if (function == OxygenProtocolOutputFunction.enc_spk_rot_l)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainLeft();
                        else if (function == OxygenProtocolOutputFunction.enc_spk_rot_r)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainRight();
                        else if (function == OxygenProtocolOutputFunction.enc_spk_gain_value)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainSet(dataValue);
                        else if (function == OxygenProtocolOutputFunction.enc_hdp_gain_value)
                            (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainSet(dataValue);
                    }
                }
            }
            else if (category == OxygenProtocolCategory.surface_other)
            {
                // Encoder packets keep btnEvent at its press default, which is why the rotation
                // functions of the navigation knobs are matched in the press branch below.
                if (type == OxygenProtocolType.button || type == OxygenProtocolType.encoder)
                {
                    OxygenProtocolOtherFunction function = (OxygenProtocolOtherFunction)packet.Function;
                    if (btnEvent == OxygenProtocolButtonEvent.press)
                    {
                        // Function codes 1 to 8 are the smart keys, passed on by number.
                        if ((int)function >= 1 && (int)function <= 8)
                        {
                            (this.observer as ISmartKeySurfaceObserver).SmartKeyPress((int)function);
                        }

                        //nav1
                        else if (function == OxygenProtocolOtherFunction.enc_nav1_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobPress(1);
                        else if (function == OxygenProtocolOtherFunction.enc_nav2_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobPress(2);
                        else if (function == OxygenProtocolOtherFunction.enc_nav3_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobPress(3);
                        else if (function == OxygenProtocolOtherFunction.enc_nav4_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobPress(4);
                        else if (function == OxygenProtocolOtherFunction.enc_nav1_rot_l)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobLeft(1);
                        else if (function == OxygenProtocolOtherFunction.enc_nav2_rot_l)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobLeft(2);
                        else if (function == OxygenProtocolOtherFunction.enc_nav3_rot_l)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobLeft(3);
                        else if (function == OxygenProtocolOtherFunction.enc_nav4_rot_l)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobLeft(4);
                        else if (function == OxygenProtocolOtherFunction.enc_nav1_rot_r)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobRight(1);
                        else if (function == OxygenProtocolOtherFunction.enc_nav2_rot_r)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobRight(2);
                        else if (function == OxygenProtocolOtherFunction.enc_nav3_rot_r)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobRight(3);
                        else if (function == OxygenProtocolOtherFunction.enc_nav4_rot_r)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobRight(4);
                        else if (function == OxygenProtocolOtherFunction.button_nav_1)
                            (this.observer as IMenuNavigatorSurfaceObserver).ButtonMenuHomePress();
                        else if (function == OxygenProtocolOtherFunction.button_nav_2)
                            (this.observer as IMenuNavigatorSurfaceObserver).ButtonMenuLeftPress();
                        else if (function == OxygenProtocolOtherFunction.button_nav_3)
                            (this.observer as IMenuNavigatorSurfaceObserver).ButtonMenuRightPress();
                        else if (function == OxygenProtocolOtherFunction.button_nav_4)
                            (this.observer as IMenuNavigatorSurfaceObserver).ButtonMenuEscPress();
                        else if (function == OxygenProtocolOtherFunction.button_meter)
                            (this.observer as IMultifunctionVuMeterSurfaceObserver).MultifunctionVuMeterButtonPress();
                        else if (function == OxygenProtocolOtherFunction.button_output)//Output view button
                            (this.observer as IMenuNavigatorSurfaceObserver).ButtonOutputPress();

                        //Snapshot
                        else if ((short)function == 160)//button_snp_1
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonPress(1, false);
                        else if ((short)function == 161)//button_snp_2
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonPress(2, false);
                        else if ((short)function == 162)//button_snp_3
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonPress(3, false);
                        else if ((short)function == 163)//button_snp_4
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonPress(4, false);

                    }
                    else if (btnEvent == OxygenProtocolButtonEvent.release || btnEvent == OxygenProtocolButtonEvent.release_after_very_long
                        || btnEvent == OxygenProtocolButtonEvent.release_very_long)
                    {
                        // For snapshot buttons, a release after a very long hold is reported as a
                        // long press.
                        bool isLongPress = btnEvent == OxygenProtocolButtonEvent.release_very_long
                            || btnEvent == OxygenProtocolButtonEvent.release_after_very_long;

                        if (function == OxygenProtocolOtherFunction.enc_nav1_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobRelease(1);
                        else if (function == OxygenProtocolOtherFunction.enc_nav2_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobRelease(2);
                        else if (function == OxygenProtocolOtherFunction.enc_nav3_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobRelease(3);
                        else if (function == OxygenProtocolOtherFunction.enc_nav4_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobRelease(4);

                        //Snapshot
                        else if ((short)function == 160)//button_snp_1
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonRelease(1, isLongPress);
                        else if ((short)function == 161)//button_snp_2
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonRelease(2, isLongPress);
                        else if ((short)function == 162)//button_snp_3
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonRelease(3, isLongPress);
                        else if ((short)function == 163)//button_snp_4
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonRelease(4, isLongPress);
                    }
                    else if (btnEvent == OxygenProtocolButtonEvent.very_long_press)
                    {
                        // A very long hold fires during the hold: knob long press, or snapshot
                        // press with the long flag.
                        if (function == OxygenProtocolOtherFunction.enc_nav1_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobLongPress(1);
                        else if (function == OxygenProtocolOtherFunction.enc_nav2_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobLongPress(2);
                        else if (function == OxygenProtocolOtherFunction.enc_nav3_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobLongPress(3);
                        else if (function == OxygenProtocolOtherFunction.enc_nav4_press)
                            (this.observer as IMenuNavigatorSurfaceObserver).KnobLongPress(4);

                        //Snapshot
                        else if ((short)function == 160)//button_snp_1
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonPress(1, true);
                        else if ((short)function == 161)//button_snp_2
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonPress(2, true);
                        else if ((short)function == 162)//button_snp_3
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonPress(3, true);
                        else if ((short)function == 163)//button_snp_4
                            (this.observer as ISnapshotSurfaceObserver).SnapshotButtonPress(4, true);
                    }
                }
                else if (type == OxygenProtocolType.hw_fail)
                {
                    // Needs a status value and a board bitmask. Shorter packets are ignored
                    // without a log.
                    if (packet.Data.Count < 2)
                        return;

                    if (this.ignoreHardwareErrors)
                        return;

                    int status = 0, boardIdx = 0;
                    status = packet.Data[0];
                    boardIdx = packet.Data[1];

                    StringBuilder sb = new StringBuilder("Hardware fail received: ");

                    // Status 0, 1 and 2 add a description. Other values add nothing but are still
                    // logged and handled.
                    if (status == 0)
                        sb.Append("a problem occur, stop send data ");
                    else if (status == 1)
                        sb.Append("system recovered with success ");
                    else if (status == 2)
                        sb.Append("failed recovery ");

                    // Each set bit adds a board reset to the message. For example, 0x21 logs
                    // "reset ch. 1-2 reset master".
                    if ((boardIdx & 0x01) > 0)
                        sb.Append("reset ch. 1-2 ");

                    if ((boardIdx & 0x02) > 0)
                        sb.Append("reset ch. 3-4 ");

                    if ((boardIdx & 0x04) > 0)
                        sb.Append("reset ch. 5-6 ");

                    if ((boardIdx & 0x08) > 0)
                        sb.Append("reset ch. 7-8 ");

                    if ((boardIdx & 0x10) > 0)
                        sb.Append("reset ch. 9-10 ");

                    if ((boardIdx & 0x20) > 0)
                        sb.Append("reset master ");

                    if ((boardIdx & 0x40) > 0)
                        sb.Append("reset ch. uDsp ");

                    EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, sb.ToString());
                    this.ManageHardwareFailCommand(status, boardIdx);
                }
                else if (type == OxygenProtocolType.test_event)
                {
                    this.ManageTestEvent(packet);
                }
                else if (type == OxygenProtocolType.hw_warning)
                {
                    this.ManageHardwareWarning(packet);
                }

                // Function 0xF0 on the other category is only logged, whatever the packet type.
                if (packet.Function == 0xF0)
                {
                    EngineLogger.AddLog(ENUM_LogType.LOG_DEBUG, "HEARTBEAT: Heartbeat received");
                }

                if (packet.Category == OxygenProtocolCategory.surface_other && packet.Function == 0xA0)
                {
                    // comando che arriva dal dsp quando è necessario refreshare tutti i canali della superficie (dopo update dsp)
                    (this.observer as SurfaceObserver).RefreshChannels(this);
                    (this.observer as SurfaceObserver).RefreshMaster(this);
                }
            }
        }

        /// <summary>
        /// Presses map each output button to its control-room or studio action. Knob pushes pass
        /// false. Releases are handled only for the studio talkback buttons, so talkback stays
        /// active from press to release.
        /// </summary>
        protected virtual void ManageMonitoringButtonEvent(OxygenProtocolButtonEvent btnEvent, OxygenProtocolIndexOutput index, short packetFunction)
        {

            OxygenProtocolOutputFunction function = (OxygenProtocolOutputFunction)packetFunction;
            if (btnEvent == OxygenProtocolButtonEvent.press)
            {
                // Monitoring Button  
                if (index == OxygenProtocolIndexOutput.control_room)
                {
                    if (function == OxygenProtocolOutputFunction.button_pgm)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmPgmPress();
                    else if (function == OxygenProtocolOutputFunction.button_sub)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmSubPress();
                    else if (function == OxygenProtocolOutputFunction.button_aux1)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmAux1Press();
                    else if (function == OxygenProtocolOutputFunction.button_aux2)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmAux2Press();
                    else if (function == OxygenProtocolOutputFunction.button_ext)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmExtPress();
                    else if (function == OxygenProtocolOutputFunction.button_spk)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmSpkPress();
                    else if (function == OxygenProtocolOutputFunction.enc_spk_press)
                        (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainPress(false);
                    else if (function == OxygenProtocolOutputFunction.enc_hdp_press)
                        (this.observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainPress(false);
                }
                else if (index == OxygenProtocolIndexOutput.studio)
                {
                    // Besides the talkback buttons, function value 19, crm_hdp and crm_spk also
                    // start talkback, as talkback 1, 2 and 3.
                    if (function == OxygenProtocolOutputFunction.button_pgm)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStPgmPress();
                    else if (function == OxygenProtocolOutputFunction.button_sub)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStSubPress();
                    else if (function == OxygenProtocolOutputFunction.button_aux1)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStAux1Press();
                    else if (function == OxygenProtocolOutputFunction.button_aux2)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStAux2Press();
                    else if (function == OxygenProtocolOutputFunction.button_ext)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStExtPress();
                    else if (function == OxygenProtocolOutputFunction.button_spk)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringStSpkPress();
                    else if (function == OxygenProtocolOutputFunction.enc_spk_press)
                        (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainPress(false);
                    else if (function == OxygenProtocolOutputFunction.enc_hdp_press)
                        (this.observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainPress(false);
                    else if (function == OxygenProtocolOutputFunction.button_tb1)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(1);
                    else if (function == OxygenProtocolOutputFunction.button_tb2)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(2);
                    else if ((short)function == 19)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(1);
                    else if (function == OxygenProtocolOutputFunction.crm_hdp)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(2);
                    else if (function == OxygenProtocolOutputFunction.crm_spk)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(3);
                }
            }
            else if (btnEvent == OxygenProtocolButtonEvent.release || btnEvent == OxygenProtocolButtonEvent.release_after_very_long
                  || btnEvent == OxygenProtocolButtonEvent.release_very_long)
            {
                if (index == OxygenProtocolIndexOutput.studio)
                {
                    if (function == OxygenProtocolOutputFunction.button_tb1)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(1);
                    else if (function == OxygenProtocolOutputFunction.button_tb2)
                        (this.observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(2);
                }
            }
        }

        /// <summary>
        /// chiamato in crossover a mode corrente e pagem. 
        /// lo mantiene qua e non in QLMC base perchè tutte le superfici con EQ
        /// non lo implementano altrimenti... anche se è un feature di QLMC
        /// </summary>
        /// <param name="chIndex"></param>
        protected virtual void ButtonEqLongPress(int chIndex)
        {
            (this.observer as IMenuNavigatorSurfaceObserver).ButtonEqLongPress(chIndex);
        }

        /// <summary>
        ///  chiamato in crossover a mode corrente e pagem 
        /// </summary>
        /// <param name="chIndex"></param>
        protected virtual void ButtonEqRelease(int chIndex)
        {
            (this.observer as IEqChannelSurfaceObserver).ChannelEqButtonPress(chIndex);
        }

        /// <summary>
        /// Does nothing in the base class, so the EQ button acts on release or long release only.
        /// </summary>
        protected virtual void ButtonEqPress(int chIndex)
        {

        }

        /// <summary>
        /// Once the first click is older than 300 ms, runs its single-click action once and clears
        /// it. Because the check runs at most every 100 ms, the action fires at the first pass
        /// after that window.
        /// </summary>
        protected virtual void DoubleClickCheck()
        {
            if (this.doubleClickCache == null) return;
            if (MonotonicClock.UtcNow - this.doubleClickCache.FirstClickDate > doubleClickSingleClickInterval)
            {
                if (this.doubleClickCache.SingleClickAction != null)
                    this.doubleClickCache.SingleClickAction();

                this.doubleClickCache = null;
            }
        }

        private void CommandReceivedDebugMode(OxygenPacket packet)
        {
            // Hands the surface and the packet to the SurfaceManager method named
            // "CommandReceived" instead of the observer.
            SurfaceManager.Instance.InvokeMethod("CommandReceived", new object[] { this, packet });
        }

        /// <summary>
        /// Used in test mode to exercise the hardware: each input lights or toggles LEDs instead of
        /// reaching the observer.
        /// </summary>
        private void CommandReceivedTestMode(OxygenPacket packet)
        {
            if (!this.inputEnabled)
                return;

            if (packet.Data.Count < 1)
                return;

            Color colorOn = Color.White;
            Color colorOnLeft = Color.FromArgb(200, 0, 50);
            Color colorOnRight = Color.FromArgb(0, 50, 200);
            Color colorOff = Color.Black;
            OxygenProtocolCategory category = packet.Category;

            int function = packet.Function;
            int index = packet.Index;

            // Test events are not shown on LEDs in test mode.
            if (packet.PacketType == OxygenProtocolType.test_event)
                return;

            if (packet.PacketType == OxygenProtocolType.slider)
            {
                // Fader tests run only on an Oxygen1000DSurface. Other surfaces ignore slider
                // packets in test mode.
                if (!(this is Oxygen1000DSurface))
                    return;
                double val = packet.Data[0] / 1000.0;
                // The fader position is converted to dB, then to an LED step with 11 as the second
                // argument.
                int ledValue = EngineHelper.GetFaderLedValueFromdB(val, 11);
                // The first reading for a fader is only cached, so the LEDs change from the second
                // distinct step onward.
                if (!this.TestModeFaderCache.ContainsKey(index))
                {
                    this.TestModeFaderCache.Add(index, ledValue);
                }
                else
                {
                    if (this.TestModeFaderCache[index] == ledValue)
                        return;
                    this.TestModeFaderCache[index] = ledValue;

                    // Five channel LEDs form a bar with thresholds above 1, 3, 5, 7 and 9. For
                    // example, step 6 lights functions 14, 9 and 8 and turns off 6 and 2.
                    this.SendSurfaceComponentColor(category, (byte)14, index, ledValue > 1 ? colorOn : colorOff);
                    this.SendSurfaceComponentColor(category, (byte)9, index, ledValue > 3 ? colorOn : colorOff);
                    this.SendSurfaceComponentColor(category, (byte)8, index, ledValue > 5 ? colorOn : colorOff);
                    this.SendSurfaceComponentColor(category, (byte)6, index, ledValue > 7 ? colorOn : colorOff);
                    this.SendSurfaceComponentColor(category, (byte)2, index, ledValue > 9 ? colorOn : colorOff);
                }
            }
            else
            {
                // Controls that the converter rejects are ignored. Accepted ones may be redirected
                // to another LED function or given a direction colour.
                if (!this.CommandReceivedTestModeConvertFunction(packet, colorOnLeft, colorOnRight, ref colorOn, ref function, ref index))
                    return;

                // Built the same way as GetTestModeKey, so it matches keys registered by
                // RebuildTestModeLedCache.
                int key = ((int)category << 16) + (function << 8) + index;

                if (!this.TestModeLedCache.ContainsKey(key))
                    return;

                // Each accepted input flips its LED between on and black.
                this.TestModeLedCache[key] = !this.TestModeLedCache[key];
                this.SendSurfaceComponentColor(category, (byte)function, index, this.TestModeLedCache[key] ? colorOn : colorOff);
            }
        }

        /// <summary>
        /// Maps an input control to the LED it toggles in test mode and returns false to ignore the
        /// packet. Controls without a mapping keep their own function and index.
        /// </summary>
        protected virtual bool CommandReceivedTestModeConvertFunction(OxygenPacket packet, Color colorOnLeft, Color colorOnRight, ref Color colorOn, ref int function, ref int index)
        {
            if (packet.PacketType == OxygenProtocolType.button)
            {
                // Button packets count only when their first data value is 1, so each physical
                // press toggles once.
                if (packet.Data[0] != 1)
                    return false;

                if (packet.Category == OxygenProtocolCategory.surface_other)
                {
                    // Buttons in the other category with functions 9, 12, 15 and 18 are redirected
                    // to LED functions 21 to 24.
                    if (packet.Function == 9)
                        function = 21;
                    else if (packet.Function == 12)
                        function = 22;
                    else if (packet.Function == 15)
                        function = 23;
                    else if (packet.Function == 18)
                        function = 24;
                }
                else if (packet.Category == OxygenProtocolCategory.surface_output)
                {
                    if (packet.Function == 5 || packet.Function == 1)
                        function = (int)OxygenProtocolOutputFunction.button_spk;
                }
                else if (packet.Category == OxygenProtocolCategory.surface_channel)
                {
                    if (packet.Function == 3)
                        function = (int)OxygenProtocolChannelFunction.button_chb;
                }
            }
            else if (packet.PacketType == OxygenProtocolType.encoder)
            {
                // Encoder packets also choose a colour by rotation direction, using colorOnLeft
                // for one direction and colorOnRight for the other.
                if (packet.Category == OxygenProtocolCategory.surface_channel)
                {
                    function = (int)OxygenProtocolChannelFunction.button_chb;
                    if (packet.Function == 5)
                        colorOn = colorOnLeft;
                    else if (packet.Function == 4)
                        colorOn = colorOnRight;
                }
                else if (packet.Category == OxygenProtocolCategory.surface_other)
                {
                    // Each pair of encoder functions maps to one LED. For example, 13 and 14 both
                    // toggle function 22, with 13 in the right colour and 14 in the left.
                    if (packet.Function == 11 || packet.Function == 10)
                        function = 21;
                    else if (packet.Function == 14 || packet.Function == 13)
                        function = 22;
                    else if (packet.Function == 17 || packet.Function == 16)
                        function = 23;
                    else if (packet.Function == 20 || packet.Function == 19)
                        function = 24;

                    if (packet.Function == 10 || packet.Function == 13 || packet.Function == 16 || packet.Function == 19)
                        colorOn = colorOnRight;
                    else if (packet.Function == 11 || packet.Function == 14 || packet.Function == 17 || packet.Function == 20)
                        colorOn = colorOnLeft;
                }
                else if (packet.Category == OxygenProtocolCategory.surface_output)
                {
                    // The four output encoder functions listed here all toggle the speaker button
                    // LED, in the left colour for 3 and 7 and the right colour for 2 and 6.
                    if (packet.Function == 3 || packet.Function == 2 || packet.Function == 7 || packet.Function == 6)
                        function = (int)OxygenProtocolOutputFunction.button_spk;

                    if (packet.Function == 3 || packet.Function == 7)
                        colorOn = colorOnLeft;
                    else if (packet.Function == 2 || packet.Function == 6)
                        colorOn = colorOnRight;
                }
            }

            return true;
        }

        /// <summary>
        /// Rotations step the channel gain. Every event passed in for enc_gain_press, whether
        /// press, release or long release, ends in KnobChannelGainPress. enc_gain_value passes an
        /// absolute value in thousandths, so 2500 becomes 2.5.
        /// </summary>
        protected virtual void ManageChannelEncoderEvent(int chIndex, OxygenProtocolChannelFunction function, int dataValue, OxygenProtocolButtonEvent buttonEvent)
        {
            if (function == OxygenProtocolChannelFunction.enc_gain_rot_l)
                (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainLeft(chIndex);
            else if (function == OxygenProtocolChannelFunction.enc_gain_rot_r)
                (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainRight(chIndex);
            else if (function == OxygenProtocolChannelFunction.enc_gain_press)
                (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainPress(chIndex);
            else if (function == OxygenProtocolChannelFunction.enc_gain_value)
                (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainChange(chIndex, dataValue / 1000.0);
        }

        protected virtual void ButtonF1Press(int chIndex, int buttonIndex)
        {
            (this.observer as IF1SurfaceObserver).ButtonFPress(this, chIndex, buttonIndex);
        }

        protected virtual void ButtonF1Release(int chIndex, int buttonIndex)
        {
            (this.observer as IF1SurfaceObserver).ButtonFRelease(chIndex, buttonIndex);
        }

        /// <summary>
        /// Rewrites the packet's function to 0x1E in place before it may be echoed back.
        /// </summary>
        protected void ManageTestEvent(OxygenPacket packet)
        {
            packet.Function = 0x1E;
            // The second data value, when present, is given to the observer as the test-mode
            // configuration change.
            if (packet.Data.Count > 1)
                this.observer.SetTestPacket((TestModeConfigurationChange)packet.Data[1]);

            // The packet is echoed to the surface only when the engine is a Taltavio DSP engine
            // with automatic requests enabled.
            if (AbstractEngine.Instance is AbstractTaltavioDSPEngine && (AbstractEngine.Instance as AbstractTaltavioDSPEngine).AutomaticRequestEnabled)
                this.SendPacket(packet);
        }
        private void ManageHardwareWarning(OxygenPacket packet)
        {
            // Needs seven counters, one per board group. Shorter packets are ignored.
            if (packet.Data.Count < 7)
                return;

            StringBuilder sb = new StringBuilder("Received surface hardware warning, residual counters before reinit (seconds): " + Environment.NewLine);

            sb.AppendLine(string.Format("board 1-2 : {0}", packet.Data[0]));
            sb.AppendLine(string.Format("board 3-4 : {0}", packet.Data[1]));
            sb.AppendLine(string.Format("board 5-6 : {0}", packet.Data[2]));
            sb.AppendLine(string.Format("board 7-8 : {0}", packet.Data[3]));
            sb.AppendLine(string.Format("board 9-10 : {0}", packet.Data[4]));
            sb.AppendLine(string.Format("board master : {0}", packet.Data[5]));
            sb.AppendLine(string.Format("board uDSP : {0}", packet.Data[6]));

            EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, sb.ToString());
        }

        /// <summary>
        /// Handles a fader move from this surface. It maps very low levels to muted on one product,
        /// applies the dB offset, and drops changes smaller than the hysteresis in MIDI steps. It
        /// then updates the cache and either notifies the observer or, when input is disabled,
        /// resends the LED at the engine level.
        /// </summary>
        private void FaderLevelChanged(int chIndex, double db)
        {
            // The default hysteresis of 1 applies only when the channel has a cache entry.
            double faderHysteresisValue = 1;

            double faderLevel = db;

            // When the mixer version is compatible with this product, levels below -60 dB are
            // replaced by the muted level before the offset is applied.
            if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.OxygenMC) &&
                db < -60)
                faderLevel = EngineHelper.MutedBLevel;

            faderLevel = CheckFaderOffset(faderLevel);

            if (this.channelsEngineGain.TryGetValue(chIndex, out FaderLevelCacheEntry cacheEntry))
            {
                // Below 0 dB the subclass hook decides the hysteresis (2 in the base class). At 0
                // dB and above any change of one MIDI step is accepted.
                if (db < 0)
                    faderHysteresisValue = this.GetFaderHysteresisValue(cacheEntry.SetFromThisSurface);
                else
                    faderHysteresisValue = 0x01;

                // After a reset, ThisSurfaceGainValue is MinValue, so the comparison is skipped
                // and the move always passes.
                if (cacheEntry.ThisSurfaceGainValue > double.MinValue)
                {
                    int oldMidiValue = EngineHelper.GetFaderMidiValueFromdB(cacheEntry.ThisSurfaceGainValue);
                    int newMidiValue = EngineHelper.GetFaderMidiValueFromdB(faderLevel);
                    // Compares MIDI steps, not dB. With hysteresis 2 and an old value of 100, a
                    // new value of 101 is ignored and 102 passes.
                    if (Math.Abs(oldMidiValue - newMidiValue) < faderHysteresisValue)
                    {
                        return;
                    }
                    // Counts as user interaction only when a previous reading existed and the move
                    // passed hysteresis.
                    this.UserInteraction();
                }
            }

            // The new level is stored even in input-disabled mode, so hysteresis works against the
            // physical fader position.
            if (cacheEntry != null)
            {
                cacheEntry.ThisSurfaceGainValue = faderLevel;
            }
            else
            {
                cacheEntry = new FaderLevelCacheEntry(faderLevel);
                channelsEngineGain.Add(chIndex, cacheEntry);
            }
            // When fader input is disabled, the flag is cleared and the LED is resent with the
            // engine level, so the display follows the engine rather than the fader.
            if (this.inputDisabledAndFaderRefresh || faderInputDisabledButLedRefresh)
            {
                cacheEntry.SetFromThisSurface = false;
                this.SendFaderLedCommand(chIndex, cacheEntry.Color, cacheEntry.EngineGainValue, false);
            }
            else
                (this.observer as IBasicSurfaceObserver).FaderLevelChange(this as IGainChangerSurface, chIndex, faderLevel);

            // Logs the raw dB value received, not the offset level that was stored.
            EngineLogger.AddLog(ENUM_LogType.LOG_COMMAND, this.GetType().Name + " Fader ch:" + chIndex.ToString() + " value: " + db.ToString("0.0") + " dB " +
                 "Queue len= " + this.socket.SurfaceInputQueue.Count.ToString());
        }

        /// <summary>
        /// Correction due to the current dB offset of the mixer.
        /// </summary>
        /// <param name="faderLevel"></param>
        /// <returns></returns>
        protected virtual double CheckFaderOffset(double faderLevel)
        {
            // The offset is truncated to an int before it is added. For example, DbMaxValue 6.5
            // adds 6, so -20 becomes -14. The muted level is shifted too.
            if (EngineHelper.DbMaxValue != 0)
                faderLevel += (int)EngineHelper.DbMaxValue;

            return faderLevel;
        }

        protected static MonitoringOutput GetMonitoringOutput(BusSingleSelection bus)
        {
            // Unknown bus names fall back to control-room headphones. bus must not be null.
            MonitoringOutput res = MonitoringOutput.control_room_headphones;
            if (bus.Name == "HDP CRM")
                res = MonitoringOutput.control_room_headphones;
            else if (bus.Name == "SPK CRM")
                res = MonitoringOutput.control_room_speaker;
            else if (bus.Name == "HDP STD")
                res = MonitoringOutput.studio_headphones;
            else if (bus.Name == "SPK STD")
                res = MonitoringOutput.studio_speaker;

            return res;
        }

        protected virtual void ManageBoardStatus(int boardIndex, int status)
        {

        }

        /// <summary>
        /// The base class uses 2 MIDI steps whatever the source of the last change.
        /// </summary>
        protected virtual int GetFaderHysteresisValue(bool setFromThisSurface)
        {
            return 2;
        }

        protected bool CheckButtonCache(string buttonId, int state)
        {
            // Returns false when the same state is already recorded. The first call for an id
            // always returns true.
            if (this.buttonCache.TryGetValue(buttonId, out int oldState))
                if (oldState == state)
                    return false;
            // The state is recorded before the caller sends, so it counts as sent even if
            // SendPacket then drops the packet.
            this.buttonCache[buttonId] = state;
            return true;
        }
    }
}
