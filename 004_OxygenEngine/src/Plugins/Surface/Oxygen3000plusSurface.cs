/*
 * Drives a hardware control surface made of up to four four-channel boards and a master section,
 * talking to it through Oxygen protocol packets. Mixer-side callbacks become LED, display, encoder
 * and brightness packets. Each source-level packet is fanned out to every channel that the base
 * class's sourceChannelAssignment lists for that source. Incoming button and encoder packets are
 * routed to the observer's monitoring, menu, smart-key, snapshot and channel interfaces. Board
 * health reports switch entries in enabledBoards, which CheckBoardEnabled consults per packet, and
 * a 200 ms timer pushes the clock and the two on-air counters. DSPVersionUpdate sets channelCount,
 * which bounds every per-channel loop, so channel-wide refreshes only reach the boards it reports.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Channel;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using OxygenEngine.Plugins.Surface.Interfaces.Compressor;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;
using System.Linq;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Plugins.Surface.Interfaces.Snapshot;
using System.Diagnostics;

namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Extends the 3000D surface and overrides only what differs on this hardware. Most
    /// source-config setters end in SendChannelDisplayLedCommand or SendChannelDisplayCommand, so
    /// one source change updates every channel strip showing it. Many interface members have empty
    /// bodies and send nothing to the surface.
    /// </summary>
    public class Oxygen3000plusSurface : Oxygen3000DSurface,
        IVumeterClippingSurface,
        IDateTimeConfigSurface,
        ISnapshotSurface,
        ISourceConfigSurface,
        ISourceMicMonoSurface,
        IGainChangerSurface,
        OxygenEngine.Plugins.Sources.IDisplayNameSurface,
        ISourceStatusSurface,
        ICompressorEnableStateSurface,
        IDuckingStatusSurface,
        IGraphDisplaySurface,
        IMonitoringVolumeSurface,
        IMonitoringSourceSurface
    {

        /// <summary>
        /// True while RefreshCounters is running from the timer. An Elapsed event that arrives
        /// during that time returns at once instead of running a second refresh alongside it.
        /// </summary>
        private bool timerRunning;
        /// <summary>
        /// Stays null until Initialize creates the timer, and is set back to null by Dispose, so a
        /// later Initialize builds a fresh one.
        /// </summary>
        private Timer timerCounter = null;

        /// <summary>
        /// Holds the same list object that was passed to UpdateSourcesList, not a copy, so later
        /// changes the caller makes to that list are visible here.
        /// </summary>
        private List<Source> availableSources;
        /// <summary>
        /// Starts empty. UpdateChannelSourceSeletctor reads it by position, and while it is empty
        /// every one of the seven name slots it builds comes out as zeros.
        /// </summary>
        private List<Source> enabledSources = new List<Source>();

        /// <summary>
        /// Keyed by 1-based channel index. SetChBLed or SetSetLed creates an entry the first time a
        /// channel is touched, and entries are never removed. ChB holds the last requested ChB LED
        /// state and Edit holds whether the channel is in set/edit mode; the two methods use these
        /// fields to hand the red/blue LED back and forth.
        /// </summary>
        private Dictionary<int, SurfaceChannelStatus> dicChannelCache = new Dictionary<int, SurfaceChannelStatus>();

        // Date and time parameters
        private DateFormat currentDateFormat = DateFormat.dd_mm_yyyy;
        /// <summary>
        /// These defaults give dd-MM-yy dates and a 24-hour clock until SetDateTimeDateFormat or
        /// SetDateTimeTimeFormat replace them.
        /// </summary>
        private TimeFormat currentTimeFormat = TimeFormat.h24;

        public Oxygen3000plusSurface(IOxygenCommunication udp) : base(udp)
        {
            // Names the worker thread after this class so log and thread names identify the
            // 3000plus surface.
            ThreadName = nameof(Oxygen3000plusSurface);
        }

        public override void Initialize(ISurfaceObserver observer)
        {
            // Base initialization runs before the timer starts, so the first tick already finds
            // the base state and observer in place.
            base.Initialize(observer);

            // Init counter timer
            if (timerCounter == null)
            {
                // At 200 ms per tick the time string changes about once every five ticks.
                // RefreshCounters sends only changed strings, so most ticks send nothing.
                var tmrInterval = 200;
                timerCounter = new Timer(tmrInterval);
                timerCounter.Elapsed += TimerCounter_Elapsed;
                timerCounter.Start();
            }

        }

        /// <summary>
        /// Lets the base class process the list first, then keeps a reference to the same list
        /// here.
        /// </summary>
        public override void UpdateSourcesList(List<Source> inputs)
        {
            base.UpdateSourcesList(inputs);
            availableSources = inputs;
        }

        public override void DSPVersionUpdate(TaltavioDSPVersion DSPVersion)
        {
            // Returns without touching any board state unless a version object arrives and its
            // bridge version is the 3000plus bridge type.
            if (DSPVersion == null) return;
            var taltavioDspBv3000plus = DSPVersion.BridgeVersion as TaltavioDSPBridgeVersion3000plus;
            if (taltavioDspBv3000plus == null) return;

            // Board flags are only ever set to true here. A board the bridge reports absent keeps
            // whatever value enabledBoards already has, and may have no entry at all.
            if (taltavioDspBv3000plus.Channel1Presence) enabledBoards[OxygenSurfaceBoard.channelBoard_1] = true;
            if (taltavioDspBv3000plus.Channel2Presence) enabledBoards[OxygenSurfaceBoard.channelBoard_2] = true;
            if (taltavioDspBv3000plus.Channel3Presence) enabledBoards[OxygenSurfaceBoard.channelBoard_3] = true;
            if (taltavioDspBv3000plus.Channel4Presence) enabledBoards[OxygenSurfaceBoard.channelBoard_4] = true;

            // Each channel board carries four strips. For example, a report of 3 boards gives
            // channelCount 12, which then limits SetChBLed, SetAllLeds and RefreshVumeterRouting
            // to channels 1..12.
            channelCount = taltavioDspBv3000plus.ChannelBoardsCount*4;
        }

        #region IOxygen3000Surface implementation

        public override void SetMonitoringBusLed(BusMonitoring bus, string monitoringId, IBusInputEntity inputBus, ButtonLedState ledState)
        {
            // Starts at 0 and is replaced only for the six recognised bus names. Any other name
            // returns before logging or sending anything.
            OxygenProtocolOutputFunction3000plusLed monSelFunction = 0;
            if (inputBus.Name == "PGM") monSelFunction = OxygenProtocolOutputFunction3000plusLed.button_pgm;
            else if (inputBus.Name == "SUB") monSelFunction = OxygenProtocolOutputFunction3000plusLed.button_sub;
            else if (inputBus.Name == "AUX1") monSelFunction = OxygenProtocolOutputFunction3000plusLed.button_aux1;
            else if (inputBus.Name == "AUX2") monSelFunction = OxygenProtocolOutputFunction3000plusLed.button_aux2;
            else if (inputBus.Name == "EXT1") monSelFunction = OxygenProtocolOutputFunction3000plusLed.button_ext1;
            else if (inputBus.Name == "EXT2") monSelFunction = OxygenProtocolOutputFunction3000plusLed.button_ext2;
            else return;

            EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, GetType().Name + " Set monitoring led " + monitoringId + " BUS " + inputBus.Name + " " + ledState);

            // Red is the fallback colour when the bus is neither a speaker nor a headphone
            // monitoring bus. Otherwise the speaker or headphone colour is looked up through
            // colorSettings for the given LED state.
            var color = Color.Red;
            if (bus is IBusMonitoringSpk) color = colorSettings.GetColor(this, colorSettings.SpkColor, ledState);
            else if (bus is IBusMonitoringHdp) color = colorSettings.GetColor(this, colorSettings.HdpColor, ledState);

            // The same LED function sits on two rows of the output section: subindex 1 for "ST"
            // and 2 for "CRM". Any other monitoringId has already been logged but sends nothing.
            if (monitoringId == "ST")
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)monSelFunction, 1, color, ledState);
            else if (monitoringId == "CRM")
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)monSelFunction, 2, color, ledState);

        }

        public override void SetMonitoringSpkLed(BusMonitoring bus, string monitoringId, bool cut, bool mute, bool speakerSelected)
        {
            EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, $"{GetType().Name} Set monitoring SPK {monitoringId} cut={cut} speaker={speakerSelected}");

            // The upper LED is always sent as on in the bus colour. The lower one reports the
            // silencing state: off when neither flag is set, blink when cut, and blink_fast when
            // muted. Mute is tested first, so mute with cut still gives blink_fast.
            var onFunction = Color.Red;
            var onLedState = ButtonLedState.on;
            var bottomLedState = ButtonLedState.off;
            if (mute) bottomLedState = ButtonLedState.blink_fast;
            else if (cut) bottomLedState = ButtonLedState.blink;

            if (bus is IBusMonitoringSpk) onFunction = colorSettings.GetColor(this, colorSettings.SpkColor, onLedState);
            else if (bus is IBusMonitoringHdp) onFunction = colorSettings.GetColor(this, colorSettings.HdpColor, onLedState);

            // Stays 0 when monitoringId is neither "ST" nor "CRM", and both packets are still sent
            // with index 0.
            OxygenProtocolIndexOutput index = 0;
            if (monitoringId == "ST") index = OxygenProtocolIndexOutput.studio;
            else if (monitoringId == "CRM") index = OxygenProtocolIndexOutput.control_room;

            // Function 1 carries the cut/mute indication in red, adjusted by colorSettings for the
            // blink state. Function 2 then lights the selection in the bus colour.
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, 1, (int)index, colorSettings.GetColor(this, Color.Red, bottomLedState), bottomLedState);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, 2, (int)index, onFunction, onLedState);
        }

        public override void SetMonitoringTbLed(int tbIndex, ButtonLedState ledState)
        {
            EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, GetType().Name + " Set TB " + tbIndex + " led " + ledState);

            // Indices 1..4 address a single talkback key in the menu colour. Index 0 is handled
            // further down, and any other index sends nothing.
            if (tbIndex == 1)
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb1, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 2)
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb2, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 3)
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb3, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 4)
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb4, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            else if (tbIndex == 0)
            {
                // Index 0 applies the same state to all four talkback keys in order tb1..tb4.
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb1, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb2, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb3, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb4, 0, colorSettings.GetColor(this, colorSettings.MenuColor), ledState);
            }
        }

        public void SetLoadedSnapshot(string name, SnapShotButton button)
        {
            // The enum value is used as a 1-based key number. Each of the four sends below
            // compares against it, so exactly one snapshot key is lit for values 1..4, and every
            // other value turns all four off.
            int buttonIndex = (int)button;
            EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, GetType().Name + string.Format("Set SNAPSHOT KEY led {0}", buttonIndex));

            Color colorMix = colorSettings.GetColor(this, colorSettings.MenuColor);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other,
                (byte)OxygenProtocolOtherFunction3000plusButton.snap1,
                 0, colorMix,
                 (ButtonLedState)(buttonIndex == 1 ? (int)ButtonLedState.on : (int)ButtonLedState.off));
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other,
                (byte)OxygenProtocolOtherFunction3000plusButton.snap2,
                0, colorMix,
                (ButtonLedState)(buttonIndex == 2 ? (int)ButtonLedState.on : (int)ButtonLedState.off));
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other,
                (byte)OxygenProtocolOtherFunction3000plusButton.snap3,
                0, colorMix,
                (ButtonLedState)(buttonIndex == 3 ? (int)ButtonLedState.on : (int)ButtonLedState.off));
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other,
                (byte)OxygenProtocolOtherFunction3000plusButton.snap4,
                0, colorMix,
                (ButtonLedState)(buttonIndex == 4 ? (int)ButtonLedState.on : (int)ButtonLedState.off));
        }

        #region IChannelSurface implementation

        public override void SetFButtonLed(int channelID, int buttonIndex, Source src, ButtonLedState state, FModesButton buttonMode)
        {
            // The key combines F-button number and channel, e.g. "F2_7" for F2 on channel 7. When
            // the base cache check returns false the method stops before any colour lookup or
            // packet.
            if (!CheckButtonCache(string.Format("F{0}_{1}", buttonIndex, channelID), (int)state)) return;

            // With no source the LED is white. With a source, the colour depends on the button
            // mode, the LED state and the source's own button colour.
            var color = colorSettings.GetColor(this, MixerColor.white);
            if (src != null) color = colorSettings.GetColor(this, buttonMode, state, src.ColorButton);

            // Only F1 and F2 exist on this surface. Any other buttonIndex passes the cache check
            // but sends nothing.
            if (buttonIndex == 1)
            {
                EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, GetType().Name + " Set F1 led idx:" + channelID + " " + state);
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)OxygenProtocolChannelFunction.button_f1, channelID, color, state);
            }
            else if (buttonIndex == 2)
            {
                EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, GetType().Name + " Set F2 led idx:" + channelID + " " + state);
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)OxygenProtocolChannelFunction.button_f2, channelID, color, state);
            }
        }

        public override void SetEqButtonLed(int channelId, Source src, bool eqEnable, bool eqPageShowing)
        {
        }

        #endregion

        #region ISourceConfigSurface implementation
        public override void SetChannelActiveSource(int channelID, Source source)
        {
            // A null source is ignored, so the base assignment is not updated either.
            if (source == null) return;
            base.SetChannelActiveSource(channelID, source);

            // Refresh pushes the source's current state back through this surface's callbacks.
            // Those send to every channel the base assignment lists for the source, so the base
            // call must come first.
            source.Refresh(this);

            // Non-microphone sources have no phantom power, speaker cut, on-air light or automix
            // state. Those indicators are cleared only on channelID, so other strips showing the
            // same source are left as they are.
            if (!(source is SourceMicrophone))
            {
                SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_48v_led, false, channelID);
                SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_spk_croom_led, false, channelID);
                SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_spk_studio_led, false, channelID);
                SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_star_croom_led, false, channelID);
                SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_star_studio_led, false, channelID);
                SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_automix_led, false, channelID);
                // Uses the two-argument overload, whose channelId 0 means every channel the source
                // is assigned to, not just channelID.
                SendSourcePreampValue(source, 0);
            }
        }

        public override void ResetLeds()
        {
            base.ResetLeds();
        }


        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
            // The gain travels as a thousandth-scaled integer, truncated toward zero. For example,
            // 2.5 becomes 2500 and 2.0004 becomes 2000.
            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Function = (short)OxygenProtocolChannelFunction.encoder_sx,
                Subfunction = 0,
                PacketType = OxygenProtocolType.encoder,
                Data = new List<int> { (int)(value * 1000) }
            };

            // channelId 0 sends the packet to every channel assigned to the source, changing the
            // packet's Index before each send.
            SendChannelDisplayCommand(source, packet, 0);
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
        }

        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        {
        }

        public void SetSourceConfigBalPanInstant(Source source, double value)
        {
        }

        public void SetCustomName(OxygenProxy.Models.Interfaces.ICustomNameEntity entity)
        {
            // Only Source entities are shown on the channel displays; any other custom-name entity
            // is ignored.
            var source = entity as Source;
            if (source == null) return;

            var sName = source.DisplayName;
            // Truncating to 15 characters leaves at least one zero byte in the 16-byte field built
            // by GetTftStringData. For example, a 20-character name keeps its first 15 characters.
            if (sName.Length > 15) sName = sName.Substring(0, 15);

            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Function = 0,
                Subfunction = 0,
                PacketType = OxygenProtocolType.tft_source_name,
                Data = GetTftStringData(sName, 16)
            };

            // The name goes to every channel strip currently assigned to the source.
            SendChannelDisplayCommand(source, packet, 0);
        }

        public void SetSourceOnairStatus(Source s, bool on)
        {
        }

        public void SetSourceStereoModeStatus(Source s)
        {
            // Sources that are not stereo-capable, Bluetooth or empty fall through with mono, so
            // their mono LED lights. The type checks run in the order written, so an ISourceStereo
            // match wins over the later ones.
            SourceStereoModeValue stereoMode = SourceStereoModeValue.mono;
            ISourceStereo vsource = s as ISourceStereo;
            if (vsource != null)
            {
                stereoMode = vsource.StereoMode;
            }
            else if (s is SourceBluetooth)
            {
                stereoMode = SourceStereoModeValue.stereo;
            }
            else if (s is SourceEmpty)
            {
                // -1 matches none of the comparisons below, so an empty source turns off every
                // stereo, mono, left, right and phase LED.
                stereoMode = (SourceStereoModeValue)(-1);
            }

            // Stereo and the inverted modes light the stereo LED, while mono and the single-side
            // modes light the mono LED. The four side LEDs then show which side is selected or
            // inverted. For example, inv_lr lights stereo plus both negative LEDs.
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_stereo_led, stereoMode == SourceStereoModeValue.stereo || stereoMode == SourceStereoModeValue.inv_l || stereoMode == SourceStereoModeValue.inv_r || stereoMode == SourceStereoModeValue.inv_lr);
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_mono_led, stereoMode == SourceStereoModeValue.mono || stereoMode == SourceStereoModeValue.only_l || stereoMode == SourceStereoModeValue.only_r);
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_left_led, stereoMode == SourceStereoModeValue.only_l);
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_left_neg_led, stereoMode == SourceStereoModeValue.inv_l || stereoMode == SourceStereoModeValue.inv_lr);
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_right_led, stereoMode == SourceStereoModeValue.only_r);
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_right_neg_led, stereoMode == SourceStereoModeValue.inv_r || stereoMode == SourceStereoModeValue.inv_lr);

            // For stereo sources the phase LED follows any inversion mode. A SourceMicMono
            // overrides this with its own Phase setting, so a mono mic with 180 degrees lights
            // phase even though its stereo mode is mono.
            var phaseLed = (stereoMode == SourceStereoModeValue.inv_l || stereoMode == SourceStereoModeValue.inv_r || stereoMode == SourceStereoModeValue.inv_lr);
            var sourceMic = s as SourceMicMono;
            if (sourceMic != null)
            {
                phaseLed = (sourceMic.Phase == PhaseValue.deg180);
            }
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_phase_led, phaseLed);
        }

        public void SetSourceAux1Mode(Source s, OutputMode mode)
        {
            // Both pre-fader variants light the AUX1 LED; every other output mode leaves it off.
            bool aux1PreFaderLed = (mode == OutputMode.Pre_fader || mode == OutputMode.Pre_fader_always_on);
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_aux1_led, aux1PreFaderLed);
        }

        public void SetSourceAux2Mode(Source s, OutputMode mode)
        {
            // Same rule as AUX1: both pre-fader variants light the AUX2 LED.
            bool aux2PreFaderLed = (mode == OutputMode.Pre_fader || mode == OutputMode.Pre_fader_always_on);
            SendChannelDisplayLedCommand(s, OxygenProtocolChannelFunction.tft_aux2_led, aux2PreFaderLed);
        }

        public void SetSourceEnabled(SourceMicMono source, bool enabled)
        {
        }

        public void SetSourceConfigPreampConfirmed(SourceMicMono source, double value)
        {
            // Reuses the preamp packet from SetChannelActiveSource, sent to every channel of the
            // mic source at thousandth scale.
            SendSourcePreampValue(source, value);
        }

        public void SetSourceConfigPreampInstant(SourceMicMono source, double value)
        {
        }

        public void SetSourceConfigPhase(SourceMicMono source, PhaseValue value)
        {
            // Only 180 degrees lights the phase LED.
            bool phase = (value == PhaseValue.deg180);

            SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_phase_led, phase);
        }

        public void SetSourceConfigPlus48Enable(SourceMicMono source, bool value)
        {
            SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_48v_led, value);
        }

        public void SetSourceConfigSpkCut(SourceMicMono source, StudioControlRoomValue value)
        {
            // st_cr counts as both, so it lights the control room and the studio LED together.
            bool cr = (value == StudioControlRoomValue.cr || value == StudioControlRoomValue.st_cr);
            bool st = (value == StudioControlRoomValue.st || value == StudioControlRoomValue.st_cr);

            SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_spk_croom_led, cr);
            SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_spk_studio_led, st);
        }

        public void SetSourceConfigOnairLight(SourceMicMono source, StudioControlRoomValue value)
        {
            // Same split as speaker cut, applied to the two on-air star LEDs.
            bool cr = (value == StudioControlRoomValue.cr || value == StudioControlRoomValue.st_cr);
            bool st = (value == StudioControlRoomValue.st || value == StudioControlRoomValue.st_cr);

            SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_star_croom_led, cr);
            SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_star_studio_led, st);
        }

        public void SetAutoMixEnabled(SourceMicMono source, bool value)
        {
            SendChannelDisplayLedCommand(source, OxygenProtocolChannelFunction.tft_automix_led, value);
        }

        public void SetSourceConfigPrivateMic(SourceMicMono source, bool value)
        {
        }

        public void SetSourceConfigMicTbMode(SourceMicMono source, MicTBModeValue value)
        {
        }

        
        #endregion

        public void SetCompressorEnable(ICompressorSettings settings, ICompressibleMixerEntity parent)
        {
            // A null settings object is shown as compressor off rather than skipped. A parent that
            // is not a Source is ignored, because display LEDs are addressed through
            // source-to-channel assignments.
            var toggleStatus = false;
            if (settings != null)
                toggleStatus = settings.Enable;

            var src = parent as Source;
            if (src == null) return;

            SendChannelDisplayLedCommand(src, OxygenProtocolChannelFunction.tft_dyn_led, toggleStatus);
        }

        public void SetDuckingStatus(DuckingSourceSettings settings, Source parent)
        {
            // Only the ducking_slave_active status lights the duck LED; every other status turns
            // it off.
            SendChannelDisplayLedCommand(parent, OxygenProtocolChannelFunction.tft_duck_led, settings.Status == DuckingStatus.ducking_slave_active);
        }

        

        public void RefreshEqGraph(EqSettings eq, IEqualizableMixerEntity parent)
        {
            // Only the EQ enable LED is driven. No curve is drawn, and a null EQ or a non-Source
            // parent leaves the LED unchanged.
            if (eq == null) return;

            var src = parent as Source;
            if (src == null) return;

            SendChannelDisplayLedCommand(src, OxygenProtocolChannelFunction.tft_eq_led, eq.Enable);
        }

        public void RefreshCompressorGraph(ICompressorSettings comp, IEqualizableMixerEntity parent)
        {
        }

        public void RefreshNoiseGateGraph(ICompressorSettings comp, IEqualizableMixerEntity parent)
        {
        }
        #endregion

        #region IDateTimeConfigSurface implementation

        public void SetDateTimeNTP(bool value)
        {
        }

        public void SetDateTimeNTPsync(bool visible, bool value)
        {
        }

        public void SetDateTimeDateFormat(DateFormat value)
        {
            // Read by RefreshCounters on its next tick. Only mm_dd_yyyy changes the output; every
            // other value keeps the day-first pattern.
            currentDateFormat = value;
        }

        public void SetDateTimeTimeFormat(TimeFormat value)
        {
            // Only h12 switches to the 12-hour pattern; every other value keeps the 24-hour clock.
            currentTimeFormat = value;
        }

        #endregion
        #region IMonitoringSurface implementation

        public void SetMonitoringInput(BusSingleSelection bus, IBusInputEntity input)
        {
            SurfaceMonitoringStatus busSurfaceStatus;
            // Each monitoring setter creates the bus entry on demand, changes one field and
            // resends the whole state. Fields it does not touch keep their last value, or the
            // defaults of a new SurfaceMonitoringStatus.
            if (!MonitoringStatusCache.TryGetValue(bus, out busSurfaceStatus))
            {
                busSurfaceStatus = new SurfaceMonitoringStatus();
                MonitoringStatusCache.Add(bus, busSurfaceStatus);
            }
            // A null input is allowed and is sent as input index -1.
            busSurfaceStatus.InputEntity = input;
            SendOutputMonitoringUpdatePacket(bus);
        }

        public void SetMonitoringVolume(BusSingleSelection bus, int volume)
        {
            SurfaceMonitoringStatus busSurfaceStatus;
            if (!MonitoringStatusCache.TryGetValue(bus, out busSurfaceStatus))
            {
                busSurfaceStatus = new SurfaceMonitoringStatus();
                MonitoringStatusCache.Add(bus, busSurfaceStatus);
            }
            // The volume is passed to the packet as given, with no range check.
            busSurfaceStatus.Volume = volume;
            SendOutputMonitoringUpdatePacket(bus);
        }

        public void SetMonitoringMute(BusSingleSelection bus, bool mute)
        {
            SurfaceMonitoringStatus busSurfaceStatus;
            if (!MonitoringStatusCache.TryGetValue(bus, out busSurfaceStatus))
            {
                busSurfaceStatus = new SurfaceMonitoringStatus();
                MonitoringStatusCache.Add(bus, busSurfaceStatus);
            }
            // Mute takes precedence over cut when the cut mode is computed in
            // SendOutputMonitoringUpdatePacket.
            busSurfaceStatus.Mute = mute;
            SendOutputMonitoringUpdatePacket(bus);
        }

        public void SetMonitoringCut(BusMonitoring bus, bool value, CutAttLevel cutLevel)
        {
            SurfaceMonitoringStatus busSurfaceStatus;
            if (!MonitoringStatusCache.TryGetValue(bus, out busSurfaceStatus))
            {
                busSurfaceStatus = new SurfaceMonitoringStatus();
                MonitoringStatusCache.Add(bus, busSurfaceStatus);
            }
            // The level is stored even when value is false, but it only affects the packet while
            // Cut is true.
            busSurfaceStatus.Cut = value;
            busSurfaceStatus.CutLevel = cutLevel;
            SendOutputMonitoringUpdatePacket(bus);
        }

        #endregion

        #region IChannelSurface specialized implementation

        public override void SetChBLed(int index, Source src, ButtonLedState ledState)
        {
            // Only an upper bound is checked. With 8 channels, for example, index 9 is ignored,
            // while index 0 or a negative index is cached and sent.
            if (index > channelCount) return;
            var b = (ledState == ButtonLedState.on);
            SurfaceChannelStatus chStatus;
            if (!dicChannelCache.TryGetValue(index, out chStatus))
            {
                chStatus = new SurfaceChannelStatus();
                dicChannelCache.Add(index, chStatus);
            }
            // The requested state is always cached. While the channel is in edit mode the LED is
            // not sent; SetSetLed replays the cached value when edit mode ends.
            chStatus.ChB = b;
            if (chStatus.Edit) return;
            SendChBCommand(index, b, false);
        }

        /// <summary>
        /// Drives the red and blue LEDs as an exclusive pair: chB true switches red on and blue
        /// off, and false the reverse. With refresh true only the first packet, the one switching
        /// on, is sent.
        /// </summary>
        private void SendChBCommand(int index, bool chB, bool refresh)
        {
            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Function = (short)(chB ? OxygenProtocolChannelFunction.red_led : OxygenProtocolChannelFunction.blue_led),
                Subfunction = 0,
                Index = (short)index,
                PacketType = OxygenProtocolType.rgb_led,
                Data = new List<int> { 1 }
            };
            // The on packet goes first, so the strip never has both colours off between the two
            // sends.
            SendPacket(packet, true);
            if (refresh) return;

            // The same packet object is changed and resent, so only Function and the data value
            // differ from the first send.
            packet.Function = (short)(chB ? OxygenProtocolChannelFunction.blue_led : OxygenProtocolChannelFunction.red_led);
            packet.Data[0] = 0;
            SendPacket(packet, true);
        }

        /// <summary>
        /// A source with no channel assignment sends nothing. Otherwise one clip LED packet goes to
        /// each assigned channel, so a source shown on two strips lights both.
        /// </summary>
        public void SetVumeterClipping(Source sender, bool clipping)
        {
            List<int> channels;
            if (!sourceChannelAssignment.TryGetValue(sender, out channels)) return;

            foreach (var ch in channels)
            {
                OxygenPacket packet = new OxygenPacket
                {
                    Command = OxygenProtocolCommand.write,
                    Category = OxygenProtocolCategory.surface_channel,
                    Function = (short)OxygenProtocolChannelFunction.clip_led,
                    Subfunction = 0,
                    Index = (short)ch,
                    PacketType = OxygenProtocolType.rgb_led,
                    Data = new List<int> { (clipping ? 1 : 0) }
                };

                SendPacket(packet, true);
            }
        }

        public override void SetSetLed(int index, Source src, ButtonLedState ledState)
        {
            // Any state other than off counts as selecting, so blink states also enter edit mode.
            bool selecting = !(ledState == ButtonLedState.off);

            SurfaceChannelStatus chStatus;
            if (!dicChannelCache.TryGetValue(index, out chStatus))
            {
                chStatus = new SurfaceChannelStatus();
                dicChannelCache.Add(index, chStatus);
            }
            else
            {
                // The duplicate check applies only to an existing entry. The first call for a
                // channel always sends, even if it is a deselect.
                if (chStatus.Edit == selecting) return;
            }
            chStatus.Edit = selecting;

            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Function = (short)OxygenProtocolChannelFunction.button_encoder,
                Subfunction = 0,
                Index = (short)index,
                PacketType = OxygenProtocolType.rgb_led,
                Data = new List<int> { (selecting ? 1 : 0) }
            };
            // The encoder-button LED shows edit mode on or off for this channel.
            SendPacket(packet, true);
            if (!selecting)
            {
                // Reset ChB led
                SystemHelper.Sleep(17);
                // After leaving edit mode the cached ChB state is replayed with refresh true. Only
                // the switch-on packet is sent, after a 17 ms pause that follows the encoder LED
                // packet.
                SendChBCommand(index, chStatus.ChB, true);
            }
        }


        #endregion

        #region ISurfaceMultifunctionVumeters implementation

        public override List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode()
        {
            // Adds the pre-gain meter of every source currently assigned to a channel, each at the
            // low sample mode, to the list the base surface returns. Sources without a pre-gain
            // meter are skipped.
            var output = base.GetVisibleVuMetersAndSamplingMode();

            // get channel vumeter pre gain
            foreach (var source in channelSourceAssignment.Values)
            {
                if (source.VuMeterPreGain == null) continue;
                output.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(source.VuMeterPreGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));
            }

            return output;
        }

        public override void SetMultifunctionVumeterBus(IMultifunctionVuMeterMixerEntity multifunctionVuMeterBus)
        {
            // The bus argument is not stored; the full routing map is rebuilt from current channel
            // and bus assignments.
            RefreshVumeterRouting();
        }

        #endregion

        #region ISmartKey implementation

        public override void SetBluetoothLedState(ButtonLedState ledState)
        {
        }

        #endregion

        public override void SetOutputLed(bool enabled)
        {
        }

        public override void Dispose()
        {
            // Disable counter timer
            if (timerCounter != null)
            {
                // The timer is stopped and its handler detached before disposal, and the field is
                // nulled so a later Initialize can create a new one.
                timerCounter.Stop();
                timerCounter.Elapsed -= TimerCounter_Elapsed;
                timerCounter.Dispose();
                timerCounter = null;
            }

            base.Dispose();
        }

        public override void SetAllLeds(Color c, bool slow)
        {
            // A slow run waits 100 ms between components. With 16 channels that is 16 channel
            // waits plus 35 fixed waits, about 5.1 s of sleeping, which the two duration logs
            // show.
            var switchDelay = 0;
            if (slow) switchDelay = 100;

            var sw = new Stopwatch();
            sw.Start();
            // Channels are numbered 1..channelCount, so boards not reported by DSPVersionUpdate
            // are not lit.
            for (var i = 1; i <= channelCount; i++)
            {
                SetAllChannelLeds(c, i);
                SystemHelper.Sleep(switchDelay);
            }
            EngineLogger.AddLog(LOG_CODE.SURFACE_TEST, $"SetAllLeds channels duration: {sw.Elapsed.TotalMilliseconds}");
            // The master section follows in a fixed order: four sw keys, speaker and headphone on
            // both rows, the six selector buttons on row 2 then row 1, the snapshot keys, smart
            // keys 1..8 and the talkback keys.
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_sw1, 0, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_sw2, 0, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_sw3, 0, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_sw4, 0, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_spk, 2, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_spk, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_hdp, 2, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_hdp, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_pgm, 2, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_sub, 2, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_aux1, 2, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_aux2, 2, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_ext1, 2, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_ext2, 2, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_pgm, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_sub, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_aux1, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_aux2, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_ext1, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)OxygenProtocolOutputFunction3000plusLed.button_ext2, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.snap1, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.snap2, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.snap3, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.snap4, 1, c);
            // Smart keys are addressed by raw function values 1..8, the same range
            // CommandReceivedEvent accepts as smart-key presses.
            for (var i = 1; i <= 8; i++)
            {
                SystemHelper.Sleep(switchDelay);
                SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)i, 0, c);
            }
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb1, 0, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb2, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb3, 1, c);
            SystemHelper.Sleep(switchDelay);
            SendSurfaceComponentColor(OxygenProtocolCategory.surface_other, (byte)OxygenProtocolOtherFunction3000plusButton.button_tb4, 1, c);
            EngineLogger.AddLog(LOG_CODE.SURFACE_TEST, $"SetAllLeds total duration: {sw.Elapsed.TotalMilliseconds}");
        }

        protected override void AddBaseBoards()
        {
            // Only the always-present boards start enabled. The four channel boards get their
            // entries from DSPVersionUpdate or ManageBoardStatus.
            enabledBoards.Add(OxygenSurfaceBoard.any, true);
            enabledBoards.Add(OxygenSurfaceBoard.master, true);
            enabledBoards.Add(OxygenSurfaceBoard.uDsp, true);
        }

        protected override bool CheckBoardEnabled(OxygenPacket packet)
        {
            // Channel packets are matched to a board by index in groups of four: 1-4 board 1, 5-8
            // board 2, 9-12 board 3, 13-16 board 4. A board with no entry counts as disabled, just
            // like one set to false.
            if (packet.Category == OxygenProtocolCategory.surface_channel)
            {
                if (packet.Index == 1 || packet.Index == 2 || packet.Index == 3 || packet.Index == 4)
                {
                    bool boardEnabled;
                    if (!enabledBoards.TryGetValue(OxygenSurfaceBoard.channelBoard_1, out boardEnabled) || !boardEnabled)
                        return false;
                }
                else if (packet.Index == 5 || packet.Index == 6 || packet.Index == 7 || packet.Index == 8)
                {
                    bool boardEnabled;
                    if (!enabledBoards.TryGetValue(OxygenSurfaceBoard.channelBoard_2, out boardEnabled) || !boardEnabled)
                        return false;
                }
                else if (packet.Index == 9 || packet.Index == 10 || packet.Index == 11 || packet.Index == 12)
                {
                    bool boardEnabled;
                    if (!enabledBoards.TryGetValue(OxygenSurfaceBoard.channelBoard_3, out boardEnabled) || !boardEnabled)
                        return false;
                }
                else if (packet.Index == 13 || packet.Index == 14 || packet.Index == 15 || packet.Index == 16)
                {
                    bool boardEnabled;
                    if (!enabledBoards.TryGetValue(OxygenSurfaceBoard.channelBoard_4, out boardEnabled) || !boardEnabled)
                        return false;
                }
            }

            else if ((packet.Category == OxygenProtocolCategory.surface_output) || (packet.Category == OxygenProtocolCategory.surface_other))
            {
                // Output and other-category packets depend on the master board.
                bool boardEnabled;
                if (!enabledBoards.TryGetValue(OxygenSurfaceBoard.master, out boardEnabled) || !boardEnabled)
                    return false;
            }

            // Packets in any other category, and channel packets with an index outside 1..16, are
            // reported as enabled.
            return true;
        }

        protected override void ManageBoardStatus(int boardIndex, int status)
        {
            // The numeric board index is used directly as a board enum value.
            var board = (OxygenSurfaceBoard)boardIndex;
            // Statuses 0 and 2 both disable the board and differ only in the log text. Any status
            // other than 0, 1 or 2 is ignored.
            if ((status == 0) || (status == 2)) // Board fail
            {
                if (status == 0) EngineLogger.AddLog(LOG_CODE.SURFACE_HARDWARE, GetType().Name + " Detected problem on " + board.GetDescription() + ": block output traffic towards it and wait for recovery");
                else EngineLogger.AddLog(LOG_CODE.SURFACE_HARDWARE, GetType().Name + " Detected problem on " + board.GetDescription() + ": recovery failed");
                // The indexer adds the entry if the board had none, so a failing channel board is
                // recorded even before DSPVersionUpdate reported it.
                enabledBoards[board] = false;
            }
            else if (status == 1) // Board recovered
            {
                // Scales a 200 ms base pause by the system load multiplier; a multiplier of 1.5
                // gives 300 ms. The pause comes after re-enabling and between channel refreshes,
                // so the board has time before each refresh.
                var loadDelay = (int)(200 * SystemHelper.LoadDelayMultiplier);
                EngineLogger.AddLog(LOG_CODE.SURFACE_HARDWARE, GetType().Name + " Recovered problem on " + board.GetDescription() + ": refreshing status");
                enabledBoards[board] = true;
                SystemHelper.Sleep(loadDelay);
                // A channel board refresh covers only its own four strips, using the same grouping
                // as CheckBoardEnabled.
                if (board == OxygenSurfaceBoard.channelBoard_1)
                {
                    (observer as SurfaceObserver).RefreshChannel(this, 1);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 2);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 3);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 4);
                }
                else if (board == OxygenSurfaceBoard.channelBoard_2)
                {
                    (observer as SurfaceObserver).RefreshChannel(this, 5);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 6);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 7);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 8);
                }
                else if (board == OxygenSurfaceBoard.channelBoard_3)
                {
                    (observer as SurfaceObserver).RefreshChannel(this, 9);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 10);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 11);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 12);
                }
                else if (board == OxygenSurfaceBoard.channelBoard_4)
                {
                    (observer as SurfaceObserver).RefreshChannel(this, 13);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 14);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 15);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 16);
                }
                else if (board == OxygenSurfaceBoard.master)
                {
                    (observer as SurfaceObserver).RefreshMaster(this);
                }
                else if (board == OxygenSurfaceBoard.any)
                {
                    (observer as SurfaceObserver).RefreshChannel(this, 1);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 2);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 3);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 4);
                    SystemHelper.Sleep(loadDelay);

                    (observer as SurfaceObserver).RefreshChannel(this, 5);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 6);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 7);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 8);
                    SystemHelper.Sleep(loadDelay);

                    (observer as SurfaceObserver).RefreshChannel(this, 9);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 10);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 11);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 12);
                    SystemHelper.Sleep(loadDelay);

                    (observer as SurfaceObserver).RefreshChannel(this, 13);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 14);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 15);
                    SystemHelper.Sleep(loadDelay);
                    (observer as SurfaceObserver).RefreshChannel(this, 16);
                    SystemHelper.Sleep(loadDelay);

                    (observer as SurfaceObserver).RefreshMaster(this);
                }
            }
        }

        protected override void CommandReceivedEvent(OxygenPacket packet, OxygenProtocolCategory category, int categoryId, OxygenProtocolType type, int dataValue, OxygenProtocolButtonEvent btnEvent)
        {
            // Channel and input events are left entirely to the base surface; only output and
            // other categories are decoded here.
            if (category == OxygenProtocolCategory.surface_channel)
            {
                base.CommandReceivedEvent(packet, category, categoryId, type, dataValue, btnEvent);
            }
            else if (category == OxygenProtocolCategory.surface_input)
            {
                base.CommandReceivedEvent(packet, category, categoryId, type, dataValue, btnEvent);
            }
            else if (category == OxygenProtocolCategory.surface_output)
            {
                // For output packets the category id selects the control room or studio row, and
                // the packet function selects the button or encoder.
                var ioutput = (OxygenProtocolIndexOutput)categoryId;
                if (type == OxygenProtocolType.button)
                {
                    // Presses on the selector buttons, and on button_sel, pick the monitoring
                    // source or speaker for that row. Releases are handled only for the encoder
                    // pushes and the speaker button.
                    var button = (OxygenProtocolOutputFunction3000plusButton)packet.Function;
                    if (btnEvent == OxygenProtocolButtonEvent.press)
                    {
                        if (ioutput == OxygenProtocolIndexOutput.control_room)
                        {
                            if (button == OxygenProtocolOutputFunction3000plusButton.button_pgm) (observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmPgmPress();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_sub) (observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmSubPress();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_aux1) (observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmAux1Press();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_aux2) (observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmAux2Press();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_ext1) (observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmExt1Press();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_ext2) (observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmExt2Press();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_sel) (observer as IMonitoringSurfaceObserver).ButtonMonitoringCrmSpkPress();
                        }
                        else if (ioutput == OxygenProtocolIndexOutput.studio)
                        {
                            if (button == OxygenProtocolOutputFunction3000plusButton.button_pgm) (observer as IMonitoringSurfaceObserver).ButtonMonitoringStPgmPress();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_sub) (observer as IMonitoringSurfaceObserver).ButtonMonitoringStSubPress();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_aux1) (observer as IMonitoringSurfaceObserver).ButtonMonitoringStAux1Press();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_aux2) (observer as IMonitoringSurfaceObserver).ButtonMonitoringStAux2Press();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_ext1) (observer as IMonitoringSurfaceObserver).ButtonMonitoringStExt1Press();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_ext2) (observer as IMonitoringSurfaceObserver).ButtonMonitoringStExt2Press();
                            else if (button == OxygenProtocolOutputFunction3000plusButton.button_sel) (observer as IMonitoringSurfaceObserver).ButtonMonitoringStSpkPress();
                        }
                    }
                    else if (btnEvent == OxygenProtocolButtonEvent.release)
                    {
                        if (ioutput == OxygenProtocolIndexOutput.control_room)
                        {
                            // A normal release calls the knob press handler with false and a long
                            // release with true, so the handler can tell a short push from a long
                            // one.
                            if ((button == OxygenProtocolOutputFunction3000plusButton.enc_spk_press) || (button == OxygenProtocolOutputFunction3000plusButton.button_spk)) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainPress(false);
                            else if (button == OxygenProtocolOutputFunction3000plusButton.enc_hdp_press) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainPress(false);
                        }
                        else if (ioutput == OxygenProtocolIndexOutput.studio)
                        {
                            if ((button == OxygenProtocolOutputFunction3000plusButton.enc_spk_press) || (button == OxygenProtocolOutputFunction3000plusButton.button_spk)) (observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainPress(false);
                            else if (button == OxygenProtocolOutputFunction3000plusButton.enc_hdp_press) (observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainPress(false);
                        }
                    }
                    else if (btnEvent == OxygenProtocolButtonEvent.release_long)
                    {
                        if (ioutput == OxygenProtocolIndexOutput.control_room)
                        {
                            if ((button == OxygenProtocolOutputFunction3000plusButton.enc_spk_press) || (button == OxygenProtocolOutputFunction3000plusButton.button_spk)) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainPress(true);
                            else if (button == OxygenProtocolOutputFunction3000plusButton.enc_hdp_press) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainPress(true);
                        }
                        else if (ioutput == OxygenProtocolIndexOutput.studio)
                        {
                            if ((button == OxygenProtocolOutputFunction3000plusButton.enc_spk_press) || (button == OxygenProtocolOutputFunction3000plusButton.button_spk)) (observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainPress(true);
                            else if (button == OxygenProtocolOutputFunction3000plusButton.enc_hdp_press) (observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainPress(true);
                        }
                    }
                }
                else if (type == OxygenProtocolType.encoder)
                {
                    // Rotation steps become left or right nudges. The gain-value functions pass
                    // the received dataValue on as an absolute setting.
                    var encoder = (OxygenProtocolOutputFunction3000plusEncoder)packet.Function;
                    EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, $"Master Encoder event: index={ioutput}({(int) ioutput}) function={encoder}({(int) encoder})");

                    if (ioutput == OxygenProtocolIndexOutput.control_room)
                    {
                        if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_hdp_rot_l) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainLeft();
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_hdp_rot_r) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainRight();
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_spk_rot_l) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainLeft();
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_spk_rot_r) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainRight();
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_spk_gain_value) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmSpkGainSet(dataValue);
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_hdp_gain_value) (observer as IMonitoringSurfaceObserver).KnobMonitoringCrmHdpGainSet(dataValue);
                    }
                    else if (ioutput == OxygenProtocolIndexOutput.studio)
                    {
                        if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_hdp_rot_l)
                        {
                            (observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainLeft();
                        }
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_hdp_rot_r)
                        {
                            (observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainRight();
                        }
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_spk_rot_l) (observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainLeft();
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_spk_rot_r) (observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainRight();
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_spk_gain_value) (observer as IMonitoringSurfaceObserver).KnobMonitoringStSpkGainSet(dataValue);
                        else if (encoder == OxygenProtocolOutputFunction3000plusEncoder.enc_hdp_gain_value) (observer as IMonitoringSurfaceObserver).KnobMonitoringStHdpGainSet(dataValue);
                    }
                }
            }
            else if (category == OxygenProtocolCategory.surface_other)
            {
                // Buttons in the other category cover smart keys, menu navigation knobs and keys,
                // talkback and snapshots.
                if (type == OxygenProtocolType.button)
                {
                    var iother = (OxygenProtocolOtherFunction3000plusButton)packet.Function;
                    if (btnEvent == OxygenProtocolButtonEvent.press)
                    {
                        // Function values 1..8 are smart keys, and the value itself is passed as
                        // the key number.
                        if (((int)iother >= 1) && ((int)iother <= 8)) (observer as ISmartKeySurfaceObserver).SmartKeyPress((int)iother);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav1_press) (observer as IMenuNavigatorSurfaceObserver).KnobPress(1);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav2_press) (observer as IMenuNavigatorSurfaceObserver).KnobPress(2);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav3_press) (observer as IMenuNavigatorSurfaceObserver).KnobPress(3);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav4_press) (observer as IMenuNavigatorSurfaceObserver).KnobPress(4);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_nav_1) (observer as IMenuNavigatorSurfaceObserver).ButtonMenuHomePress();
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_nav_2) (observer as IMenuNavigatorSurfaceObserver).ButtonMenuLeftPress();
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_nav_3) (observer as IMenuNavigatorSurfaceObserver).ButtonMenuRightPress();
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_nav_4) (observer as IMenuNavigatorSurfaceObserver).ButtonMenuEscPress();
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_tb1) (observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(1);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_tb2) (observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(2);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_tb3) (observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(3);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_tb4) (observer as IMonitoringSurfaceObserver).ButtonMonitoringTbPress(4);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap1) (observer as ISnapshotSurfaceObserver).SnapshotButtonPress(1, false);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap2) (observer as ISnapshotSurfaceObserver).SnapshotButtonPress(2, false);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap3) (observer as ISnapshotSurfaceObserver).SnapshotButtonPress(3, false);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap4) (observer as ISnapshotSurfaceObserver).SnapshotButtonPress(4, false);
                    }
                    else if (btnEvent == OxygenProtocolButtonEvent.release ||
                             btnEvent == OxygenProtocolButtonEvent.release_very_long ||
                             btnEvent == OxygenProtocolButtonEvent.release_after_very_long)
                    {
                        // All three release kinds end the press. Only the two very-long ones set
                        // veryLong, which matters just for the snapshot keys.
                        bool veryLong = (btnEvent == OxygenProtocolButtonEvent.release_very_long ||
                                     btnEvent == OxygenProtocolButtonEvent.release_after_very_long);
                        if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav1_press) (observer as IMenuNavigatorSurfaceObserver).KnobRelease(1);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav2_press) (observer as IMenuNavigatorSurfaceObserver).KnobRelease(2);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav3_press) (observer as IMenuNavigatorSurfaceObserver).KnobRelease(3);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav4_press) (observer as IMenuNavigatorSurfaceObserver).KnobRelease(4);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_tb1) (observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(1);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_tb2) (observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(2);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_tb3) (observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(3);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.button_tb4) (observer as IMonitoringSurfaceObserver).ButtonMonitoringTbRelease(4);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap1) (observer as ISnapshotSurfaceObserver).SnapshotButtonRelease(1, veryLong);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap2) (observer as ISnapshotSurfaceObserver).SnapshotButtonRelease(2, veryLong);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap3) (observer as ISnapshotSurfaceObserver).SnapshotButtonRelease(3, veryLong);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap4) (observer as ISnapshotSurfaceObserver).SnapshotButtonRelease(4, veryLong);
                    }
                    else if (btnEvent == OxygenProtocolButtonEvent.very_long_press)
                    {
                        // A very long press on a snapshot key calls the press handler again with
                        // true, after the plain press already reported false.
                        if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav1_press) (observer as IMenuNavigatorSurfaceObserver).KnobLongPress(1);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav2_press) (observer as IMenuNavigatorSurfaceObserver).KnobLongPress(2);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav3_press) (observer as IMenuNavigatorSurfaceObserver).KnobLongPress(3);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.enc_nav4_press) (observer as IMenuNavigatorSurfaceObserver).KnobLongPress(4);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap1) (observer as ISnapshotSurfaceObserver).SnapshotButtonPress(1, true);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap2) (observer as ISnapshotSurfaceObserver).SnapshotButtonPress(2, true);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap3) (observer as ISnapshotSurfaceObserver).SnapshotButtonPress(3, true);
                        else if (iother == OxygenProtocolOtherFunction3000plusButton.snap4) (observer as ISnapshotSurfaceObserver).SnapshotButtonPress(4, true);
                    }
                }
                else if (type == OxygenProtocolType.encoder)
                {
                    // Each navigation knob has its own left and right rotation function, mapped
                    // here to knob numbers 1..4.
                    var iother = (OxygenProtocolOtherFunction3000plusEncoder)packet.Function;
                    if (iother == OxygenProtocolOtherFunction3000plusEncoder.enc_nav1_rot_l) (observer as IMenuNavigatorSurfaceObserver).KnobLeft(1);
                    else if (iother == OxygenProtocolOtherFunction3000plusEncoder.enc_nav2_rot_l) (observer as IMenuNavigatorSurfaceObserver).KnobLeft(2);
                    else if (iother == OxygenProtocolOtherFunction3000plusEncoder.enc_nav3_rot_l) (observer as IMenuNavigatorSurfaceObserver).KnobLeft(3);
                    else if (iother == OxygenProtocolOtherFunction3000plusEncoder.enc_nav4_rot_l) (observer as IMenuNavigatorSurfaceObserver).KnobLeft(4);
                    else if (iother == OxygenProtocolOtherFunction3000plusEncoder.enc_nav1_rot_r) (observer as IMenuNavigatorSurfaceObserver).KnobRight(1);
                    else if (iother == OxygenProtocolOtherFunction3000plusEncoder.enc_nav2_rot_r) (observer as IMenuNavigatorSurfaceObserver).KnobRight(2);
                    else if (iother == OxygenProtocolOtherFunction3000plusEncoder.enc_nav3_rot_r) (observer as IMenuNavigatorSurfaceObserver).KnobRight(3);
                    else if (iother == OxygenProtocolOtherFunction3000plusEncoder.enc_nav4_rot_r) (observer as IMenuNavigatorSurfaceObserver).KnobRight(4);
                }
                else if (type == OxygenProtocolType.hw_fail)
                {
                    // A hardware fail report needs at least two data values. Shorter reports, and
                    // every report while ignoreHardwareErrors is set, are dropped without logging.
                    if (packet.Data.Count < 2) return;
                    if (ignoreHardwareErrors) return;
                    var data0 = 0;
                    var data1 = 0;
                    data0 = (int)packet.Data[0];
                    data1 = (int)packet.Data[1];
                    EngineLogger.AddLog(LOG_CODE.SURFACE_HARDWARE, $"Hardware fail received: data[0]={data0} data[1]={data1}");
                    ManageHardwareFailCommand(data0, data1);
                }
                else if (type == OxygenProtocolType.test_event) ManageTestEvent(packet);
                // These two checks run for any type in this category, after the type-specific
                // handling above.
                if (packet.Function == 240)
                {
                    EngineLogger.AddLog(LOG_CODE.OXYGEN_PROTOCOL, "HEARTBEAT: Heartbeat received");
                }
                // A packet with function 160 in this category asks the observer to refresh all
                // channels and then the master section.
                if (packet.Category == OxygenProtocolCategory.surface_other && packet.Function == 160)
                {
                    // Refresh all channel status
                    (observer as SurfaceObserver).RefreshChannels(this);
                    (observer as SurfaceObserver).RefreshMaster(this);
                }
            }
        }

        protected override void ManageChannelEncoderEvent(int chIndex, OxygenProtocolChannelFunction function, int dataValue, OxygenProtocolButtonEvent buttonEvent)
        {
            // A short release of the channel encoder acts as a gain press, and a long release acts
            // as the set button. Press events are dropped, and every other event, such as
            // rotation, goes to the base handler.
            if (buttonEvent == OxygenProtocolButtonEvent.release)
            {
                (observer as IKnobChannelSurfaceObserver).KnobChannelGainPress(chIndex);
            }
            else if (buttonEvent == OxygenProtocolButtonEvent.release_long)
            {
                (observer as IMenuNavigatorSurfaceObserver).ButtonSetPress(chIndex);
            }
            else if (buttonEvent != OxygenProtocolButtonEvent.press)
            {
                base.ManageChannelEncoderEvent(chIndex, function, dataValue, buttonEvent);
            }
        }

        #region IEQGraph implementation

    protected override void RefreshVumeterRouting()
        {
            // The routing map has 42 slots. Channel strips use slots 0..31 at two per channel,
            // which covers 16 channels, and buses start at slot 32.
            int autoInputsIndex = 32;
            List<int> map = new List<int>(new int[autoInputsIndex + 10]);
            List<int> mode = new List<int>(new int[autoInputsIndex + 10]);

            // Channel i+1 fills slots 2i and 2i+1 with its post-gain left and right ids; channel
            // 3, for example, uses slots 4 and 5. Channels with no source or no post-gain meter
            // keep 0 in both slots.
            for (int i = 0; i < channelCount; i++)
            {
                Source src; 
                if (!channelSourceAssignment.TryGetValue(i + 1, out src)) continue;

                if (src == null) continue;
                if (src.VuMeterPostGain == null) continue;
                // Only channel slots get the low sample mode; every other slot in the mode map
                // stays 0.
                map[i * 2] = src.VuMeterPostGain.EngineIdL;
                map[(i * 2) + 1] = src.VuMeterPostGain.EngineIdR;
                mode[i * 2] = (int) OxygenProtocolMultiFunctionSignalsSampleMode.low;
                mode[(i * 2) + 1] = (int)OxygenProtocolMultiFunctionSignalsSampleMode.low;
            }

            // buses
            if (busVumeterEntities != null)
            {
                IVuMeteredMixerEntity mixElement = null;
                // The buses take fixed pairs: PGM 32-33, SUB 34-35, AUX1 36-37, AUX2 38-39 and PFL
                // 40-41. A bus that is not registered leaves its pair at 0.
                if (busVumeterEntities.TryGetValue("PGM", out mixElement))
                {
                    map[autoInputsIndex] = mixElement.VuMeterPostGain.EngineIdL;
                    map[autoInputsIndex + 1] = mixElement.VuMeterPostGain.EngineIdR;
                }
                if (busVumeterEntities.TryGetValue("SUB", out mixElement))
                {
                    map[autoInputsIndex + 2] = mixElement.VuMeterPostGain.EngineIdL;
                    map[autoInputsIndex + 3] = mixElement.VuMeterPostGain.EngineIdR;
                }
                if (busVumeterEntities.TryGetValue("AUX1", out mixElement))
                {
                    map[autoInputsIndex + 4] = mixElement.VuMeterPostGain.EngineIdL;
                    map[autoInputsIndex + 5] = mixElement.VuMeterPostGain.EngineIdR;
                }
                if (busVumeterEntities.TryGetValue("AUX2", out mixElement))
                {
                    map[autoInputsIndex + 6] = mixElement.VuMeterPostGain.EngineIdL;
                    map[autoInputsIndex + 7] = mixElement.VuMeterPostGain.EngineIdR;
                }
                if (busVumeterEntities.TryGetValue("PFL", out mixElement))
                {
                    map[autoInputsIndex + 8] = mixElement.VuMeterPostGain.EngineIdL;
                    map[autoInputsIndex + 9] = mixElement.VuMeterPostGain.EngineIdR;
                }
            }
       

            // The routing map is sent before the sample-mode map, and the engine is asked to
            // update vumeter sampling after both.
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = (short)OxygenProtocolMultiDataFunction.vumeter_routing_map,
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,
                Data = map
            };

            SendPacket(packet, true);
            EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, string.Format("Vumeter routing map sent: {0}", packet));

            packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = (short)OxygenProtocolMultiDataFunction.vumeter_sample_mode_map,
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,
                Data = mode
            };

            SendPacket(packet, true);
            EngineLogger.AddLog(LOG_CODE.ENGINE_SURFACE, string.Format("Vumeter mode map sent: {0}", packet));

            // The engine update is requested only when the running engine instance implements
            // IOxygenEngine.
            if (AbstractEngine.Instance is IOxygenEngine) (AbstractEngine.Instance as IOxygenEngine).UpdateVuMeterSignalsSamplingAndMode();

        }

        protected override void ButtonEqLongPress(int chIndex)
        {
        }

        /// <summary>
        /// The EQ key on this surface acts as F button 2, so its release and press go to the
        /// F-button observer handlers with button number 2.
        /// </summary>
        protected override void ButtonEqRelease(int chIndex)
        {
            (observer as IF1SurfaceObserver).ButtonFRelease(chIndex, 2);
        }

        protected override void ButtonEqPress(int chIndex)
        {
            // switch the equalization enabled for the selected channel
            (observer as IF1SurfaceObserver).ButtonFPress(this, chIndex, 2);
        }
        #endregion
        protected override void SendDimmerLevel(OxygenProtocolOtherSubFunction function, double level)
        {
            // Requests for the vumeter dimmer send nothing. Any other function value produces the
            // same main TFT brightness packet.
            if (function == OxygenProtocolOtherSubFunction.pwn_vumeter) return;
            var intLevel = (int)level;
            if (intLevel < 0) intLevel = 0;
            // The level is truncated and clamped to 0..98. For example, 45.9 becomes 45, 120
            // becomes 98 and -3 becomes 0.
            if (intLevel > 98) intLevel = 98;
            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_output,
                PacketType = OxygenProtocolType.tft_main_brightness,
                Data = new List<int> { intLevel }
            };
            SendPacket(packet, false);
        }

        protected override void SendTFTDimmerLevel(double dimValue)
        {
            var intLevel = (int)dimValue;
            if (intLevel < 0) intLevel = 0;
            if (intLevel > 98) intLevel = 98;
            // Each packet carries four copies of the clamped level. It is sent to indexes 1, 5, 9
            // and 13, the first channel of each board in the grouping CheckBoardEnabled uses, and
            // then to the output section.
            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = 1,
                PacketType = OxygenProtocolType.tft_brightness_block,
                Data = new List<int> { intLevel, intLevel, intLevel, intLevel }
            };
            SendPacket(packet, false);
            // The same packet object is reused, so only Index, and for the last send Category,
            // change between sends.
            packet.Index = 5;
            SendPacket(packet, false);
            packet.Index = 9;
            SendPacket(packet, false);
            packet.Index = 13;
            SendPacket(packet, false);
            packet.Category = OxygenProtocolCategory.surface_output;
            packet.Index = 0;
            SendPacket(packet, false);
            
        }


        protected override void RebuildTestModeLedCache()
        {
            // The base entries are rebuilt first, and then twenty more keys for this surface are
            // added.
            base.RebuildTestModeLedCache();
            
            // Pulsanti 3000
            TestModeLedCache.Add(0x040102, true);
            TestModeLedCache.Add(0x040101, true);
            TestModeLedCache.Add(0x040202, true);
            TestModeLedCache.Add(0x040201, true);
            TestModeLedCache.Add(0x040302, true);
            TestModeLedCache.Add(0x040502, true);
            TestModeLedCache.Add(0x040602, true);
            TestModeLedCache.Add(0x040702, true);
            TestModeLedCache.Add(0x040301, true);
            TestModeLedCache.Add(0x040501, true);
            TestModeLedCache.Add(0x040601, true);
            TestModeLedCache.Add(0x040701, true);

            TestModeLedCache.Add(0x050901, true);
            TestModeLedCache.Add(0x050A01, true);
            TestModeLedCache.Add(0x050B01, true);
            TestModeLedCache.Add(0x050C01, true);
            TestModeLedCache.Add(0x050D01, true);
            TestModeLedCache.Add(0x050E01, true);
            TestModeLedCache.Add(0x050F01, true);
            TestModeLedCache.Add(0x051001, true);
            
        }

        /// <summary>
        /// True only for a write button packet in the other category with function 10. Every other
        /// packet, including other commands or types for the same function, returns false.
        /// </summary>
        protected override bool TestModeBreakCommand(OxygenPacket packet)
        {
            if (packet.Command != OxygenProtocolCommand.write) return false;
            if (packet.PacketType != OxygenProtocolType.button) return false;
            if (packet.Category != OxygenProtocolCategory.surface_other) return false;
            if (packet.Function != 10) return false;
            return true;
        }


        protected override bool CommandReceivedTestModeConvertFunction(OxygenPacket packet, Color colorOnLeft, Color colorOnRight, ref Color colorOn, ref int function, ref int index)
        {
            // Remaps function numbers of incoming test-mode input before the caller lights the
            // LED. Button packets are accepted only when the first data value is 1.
            if (packet.PacketType == OxygenProtocolType.button)
            {
                if (packet.Data[0] != 1) return false; //solo on
                if (packet.Category == OxygenProtocolCategory.surface_other)
                {
                    // Functions 9, 10, 13, 14 and 15..18 fold onto 21..24, so two buttons can
                    // share one test target: 9 and 15 both give 21. Functions 19..26 are moved the
                    // other way, to 9..16.
                    if (packet.Function == 9) function = 21;
                    else if (packet.Function == 10) function = 22;
                    else if (packet.Function == 13) function = 23;
                    else if (packet.Function == 14) function = 24;
                    else if (packet.Function == 15) function = 21;
                    else if (packet.Function == 16) function = 22;
                    else if (packet.Function == 17) function = 23;
                    else if (packet.Function == 18) function = 24;


                    else if (packet.Function == 23) function = 9;
                    else if (packet.Function == 24) function = 10;
                    else if (packet.Function == 25) function = 11;
                    else if (packet.Function == 26) function = 12;
                    else if (packet.Function == 19) function = 13;
                    else if (packet.Function == 20) function = 14;
                    else if (packet.Function == 21) function = 15;
                    else if (packet.Function == 22) function = 16;
                }
                else if (packet.Category == OxygenProtocolCategory.surface_output)
                {
                    // Functions 1, 3 and 4 all map to 1, and 5..10 map to 3..8. Any other function
                    // value keeps its incoming number.
                    if (packet.Function == 4 || packet.Function == 1)
                        function = 1;
                    else if (packet.Function == 3)
                        function = 1;
                    else if (packet.Function == 5)
                        function = 3;
                    else if (packet.Function == 6)
                        function = 4;
                    else if (packet.Function == 7)
                        function = 5;
                    else if (packet.Function == 8)
                        function = 6;
                    else if (packet.Function == 9)
                        function = 7;
                    else if (packet.Function == 10)
                        function = 8;
                }
                else if (packet.Category == OxygenProtocolCategory.surface_channel)
                {
                    if (packet.Function == 3) function = 6;
                }
            }
            else if (packet.PacketType == OxygenProtocolType.encoder)
            {
                if (packet.Category == OxygenProtocolCategory.surface_channel)
                {
                    // Every channel encoder event maps to function 6. Functions 5 and 4 also
                    // choose the left or right colour.
                    function = 6;
                    if (packet.Function == 5) colorOn = colorOnLeft;
                    else if (packet.Function == 4) colorOn = colorOnRight;
                }
                else if (packet.Category == OxygenProtocolCategory.surface_other)
                {
                    if (packet.Function == 11 || packet.Function == 10)
                        function = 21;
                    else if (packet.Function == 14 || packet.Function == 13)
                        function = 22;
                    else if (packet.Function == 17 || packet.Function == 16)
                        function = 23;
                    else if (packet.Function == 20 || packet.Function == 19)
                        function = 24;

                    // Each navigation knob's pair maps to one target in 21..24. The lower value of
                    // each pair chooses the right colour and the higher one the left colour.
                    if (packet.Function == 10 ||
                        packet.Function == 13 ||
                        packet.Function == 16 ||
                        packet.Function == 19) colorOn = colorOnRight;
                    else if (packet.Function == 11 ||
                             packet.Function == 14 ||
                             packet.Function == 17 ||
                             packet.Function == 20) colorOn = colorOnLeft;
                }
                else if (packet.Category == OxygenProtocolCategory.surface_output)
                {
                    if (packet.Function == 11 ||
                        packet.Function == 12 ||
                        packet.Function == 13 ||
                        packet.Function == 14)
                        function = 1;
                    // The four output encoder functions all map to 1. 11 and 13 choose the left
                    // colour, and 12 and 14 the right.
                    if (packet.Function == 11 ||
                        packet.Function == 13) colorOn = colorOnLeft;
                    else if (packet.Function == 12 ||
                        packet.Function == 14) colorOn = colorOnRight;
                }
            }
            // Non-button packets, and button packets in categories with no mapping, return true
            // with function and colour unchanged.
            return true;
        }

        #region TIMER COUNTER

        private void TimerCounter_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The flag is checked and set without a lock, so it only skips ticks that find a
            // refresh already marked as running.
            if (timerRunning) return;
            timerRunning = true;
            RefreshCounters();
            timerRunning = false;
        }

        /// <summary>
        /// Last strings sent to the surface. Starting empty makes the first refresh send the
        /// date/time and both counters.
        /// </summary>
        private string lastDateString = string.Empty;
        private string lastTimeString = string.Empty;

        private string lastCounter1String = string.Empty;
        private string lastCounter2String = string.Empty;

        private void RefreshCounters()
        {
            TimeSpan onair;
            bool crOn;
            // Studio and control room on-air times feed the two timers.
            observer.GetOnAirTimeSpan(StudioControlRoomValue.st, out crOn, out onair);

            // The hh specifier shows only the hours part of the span, 0..23, so the day count is
            // not shown.
            string stCounter = onair.ToString("hh\\:mm\\:ss");

            observer.GetOnAirTimeSpan(StudioControlRoomValue.cr, out crOn, out onair);

            string crCounter = onair.ToString("hh\\:mm\\:ss");

            // Both date patterns give 8 characters, for example 05-03-24. Together with the
            // 8-character time that fills the 16-byte field sent below.
            var dateFormatStringTemplate = "dd\\-MM\\-yy";
            if (currentDateFormat == DateFormat.mm_dd_yyyy) dateFormatStringTemplate = "MM\\-dd\\-yy";
            var timeFormatStringTemplate = "HH\\:mm\\:ss";
            // The 12-hour pattern has no AM/PM marker, so 13:05:00 is shown as 01:05:00.
            if (currentTimeFormat == TimeFormat.h12) timeFormatStringTemplate = "hh\\:mm\\:ss";

            var dateTimeNow = DateTime.UtcNow;
            dateTimeNow = dateTimeNow.ToLocalTime();
            var dateString = dateTimeNow.ToString(dateFormatStringTemplate);
            dateTimeNow = DateTime.UtcNow;
            dateTimeNow = dateTimeNow.ToLocalTime();
            var timeString = dateTimeNow.ToString(timeFormatStringTemplate);

            // One packet addressed to the sw_keys index is reused for all three fields, changing
            // only PacketType and Data before each send.
            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_output,
                Index = (int)OxygenProtocolIndexOutput.sw_keys,
                Function = 0,
                Subfunction = 0
            };

            // Date and time are sent together whenever either string changes, so in practice once
            // per second.
            if (!dateString.Equals(lastDateString) || !timeString.Equals(lastTimeString))
            {
                lastDateString = dateString;
                lastTimeString = timeString;
                packet.PacketType = OxygenProtocolType.tft_time_date;
                // Concatenated without a separator into 16 bytes, or 4 ints.
                packet.Data = GetTftStringData(lastDateString + lastTimeString, 16);
                SendPacket(packet, false);
            }
            if (!stCounter.Equals(lastCounter1String))
            {
                lastCounter1String = stCounter;
                packet.PacketType = OxygenProtocolType.tft_timer1;
                // Each counter such as 00:12:34 is 8 characters, packed into 2 ints.
                packet.Data = GetTftStringData(lastCounter1String, 8);
                SendPacket(packet, false);
            }
            if (!crCounter.Equals(lastCounter2String))
            {
                lastCounter2String = crCounter;
                packet.PacketType = OxygenProtocolType.tft_timer2;
                packet.Data = GetTftStringData(lastCounter2String, 8);
                SendPacket(packet, false);
            }
        }

        #endregion

        #region ISourceAssignment and ISourceConfig specific implementation

        private void SendChannelDisplayLedCommand(Source s, OxygenProtocolChannelFunction function, bool on)
        {
            // channelId 0 sends to every channel the source is assigned to.
            SendChannelDisplayLedCommand(s, function, on, 0);
        }

        private void SendChannelDisplayLedCommand(Source s, OxygenProtocolChannelFunction function, bool on, int channelId)
        {
            // The LED packet leaves Index unset; SendChannelDisplayCommand fills it in for each
            // target channel.
            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Function = (short)function,
                Subfunction = 0,
                PacketType = OxygenProtocolType.rgb_led,
                Data = new List<int> { on ? 1 : 0 }
            };
            SendChannelDisplayCommand(s, packet, channelId);
        }

        private void UpdateChannelSourceSeletctor(int channelIndex, int selectedSourceIndex)
        {
            // Builds a window of seven names centred on the selected position, from three before
            // it to three after it.
            if (enabledSources == null) return;
            var allData = new List<int>();
            for (var i = -3; i <= 3; i++)
            {
                var idx = selectedSourceIndex + i;
                List<int> stringData;
                // Positions before the start or past the end of enabledSources become 4 zero ints.
                // Each packet therefore holds 7 × 4 = 28 ints, with the selected name in ints
                // 12..15.
                if ((idx < 0) || (idx >= enabledSources.Count)) stringData = new List<int> { 0, 0, 0, 0 };
                else stringData = GetTftStringData(enabledSources[idx].DisplayName, 16);
                allData.AddRange(stringData);
            }

            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Function = 0,
                Subfunction = 0,
                Index = (short)channelIndex,
                PacketType = OxygenProtocolType.tft_source_edit_all,
                Data = allData
            };

            SendPacket(packet, false);
        }

        /// <summary>
        /// Nothing is sent for a null source, a null packet or a source with no channel assignment.
        /// </summary>
        private void SendChannelDisplayCommand(Source s, OxygenPacket packet, int channelId)
        {
            if (s == null) return;
            if (packet == null) return;
            List<int> chs;
            if (!sourceChannelAssignment.TryGetValue(s, out chs)) return;

            foreach (var ch in chs)
            {
                // A positive channelId limits the send to that one channel, and only if the source
                // is assigned there. Zero or a negative value sends to all assigned channels.
                if (channelId > 0 && channelId != ch) continue;
                // Index is overwritten on the caller's packet, which is left pointing at the last
                // channel sent.
                packet.Index = (short)ch;
                SendPacket(packet, true);
            }
        }

        private void SendSourcePreampValue(Source source, double value)
        {
            // Sends the preamp value to every channel of the source.
            SendSourcePreampValue(source, value, 0);
        }

        private void SendSourcePreampValue(Source source, double value, int channelId)
        {
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Function = (short)OxygenProtocolChannelFunction.preamp_value,
                Subfunction = 0,
                PacketType = OxygenProtocolType.encoder,
                Data = new List<int> { (int)(value * 1000) }
            };
            SendChannelDisplayCommand(source, packet, channelId);
        }

        private List<int> GetTftStringData(string sourceName, int totalCharDataLen)
        {
            // Four characters are packed per int, so 16 bytes give 4 ints and 8 bytes give 2. A
            // length that is not a multiple of 4 leaves the last bytes with no slot.
            var intCount = totalCharDataLen / 4;
            var data = new List<int>(intCount);
            for (var i = 0; i < intCount; i++) data.Add(0);

            byte[] rawData = System.Text.Encoding.ASCII.GetBytes(sourceName);
            byte[] blankData = new byte[totalCharDataLen];
            // Encodes the text as ASCII, cuts it to the field length and pads it with zero bytes.
            Array.Copy(rawData, blankData, Math.Min(rawData.Length, blankData.Length));
            for (var i = 0; i < blankData.Length; i++)
            {
                var intPos = i / 4;
                var bitPos = i % 4;
                // Byte i goes into int i/4, shifted by 8 × (i mod 4), so the first character of
                // each group is the low byte. For example, "AB" gives data[0] = 65 + 66 × 256 =
                // 16961, and the other ints stay 0.
                data[intPos] += (blankData[i] << (8 * bitPos));
            }

            return data;
        }

        #endregion

        #region IMonitoringSurfaceStatus specialized implementation

        /// <summary>
        /// Keyed by monitoring bus object. It holds input, volume, mute, cut and cut level, so each
        /// packet can carry the full state of its bus.
        /// </summary>
        private Dictionary<BusSingleSelection, SurfaceMonitoringStatus> MonitoringStatusCache = new Dictionary<BusSingleSelection, SurfaceMonitoringStatus>();
        private void SendOutputMonitoringUpdatePacket(BusSingleSelection bus)
        {
            SurfaceMonitoringStatus busSurfaceStatus;
            if (!MonitoringStatusCache.TryGetValue(bus, out busSurfaceStatus)) return;
            // The base mode reflects the bus type: 1 for control room speaker, 2 for studio
            // headphone, 3 for studio speaker and 0 for anything else.
            int cutMode = 0;
            if (bus is BusMonitoringControlRoomSpk) cutMode = 1;
            else if (bus is BusMonitoringStudioHdp) cutMode = 2;
            else if (bus is BusMonitoringStudioSpk) cutMode = 3;
            // Mute overrides both cut and the base mode: 6 for speaker buses and 7 otherwise. Cut
            // is used only when not muted: 4 for a full cut and 5 for any other level. For
            // example, a muted and cut studio speaker sends 6.
            if (busSurfaceStatus.Mute)
            {
                if ((bus is BusMonitoringControlRoomSpk) || (bus is BusMonitoringStudioSpk)) cutMode = 6;
                else cutMode = 7;
            }
            else if (busSurfaceStatus.Cut)
            {
                if (busSurfaceStatus.CutLevel == CutAttLevel.cut) cutMode = 4;
                else cutMode = 5;
            }
            // The data is the input index, the volume and the mode, in that order, with the
            // function chosen from the bus type.
            var packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_output,
                Function = (short)GetOutputFunctionFromMonitoringBus(bus),
                PacketType = OxygenProtocolType.tft_out_service,
                Data = new List<int> { GetMonitoringInputIndex(busSurfaceStatus.InputEntity), busSurfaceStatus.Volume, cutMode }
            };

            SendPacket(packet, true);
        }

        private OxygenProtocolOutputFunction GetOutputFunctionFromMonitoringBus(BusSingleSelection bus)
        {
            if ((bus is IBusMonitoringControlRoom) && (bus is IBusMonitoringHdp)) return OxygenProtocolOutputFunction.crm_hdp;
            else if ((bus is IBusMonitoringControlRoom) && (bus is IBusMonitoringSpk)) return OxygenProtocolOutputFunction.crm_spk;
            else if ((bus is IBusMonitoringStudio) && (bus is IBusMonitoringHdp)) return OxygenProtocolOutputFunction.std_hdp;
            else if ((bus is IBusMonitoringStudio) && (bus is IBusMonitoringSpk)) return OxygenProtocolOutputFunction.std_spk;
            // A bus that is not both control room or studio and speaker or headphone gets function
            // 0.
            return (OxygenProtocolOutputFunction)0;
        }

        private int GetMonitoringInputIndex(IBusInputEntity input)
        {
            // A null input, or one whose name is not listed, gives -1. The known inputs map to
            // 0..8 in the order listed, PFL first.
            if (input == null) return -1;
            else if (input.Name.Equals("PFL")) return 0;
            else if (input.Name.Equals("PGM")) return 1;
            else if (input.Name.Equals("SUB")) return 2;
            else if (input.Name.Equals("AUX1")) return 3;
            else if (input.Name.Equals("AUX2")) return 4;
            else if (input.Name.Equals("EXT1")) return 5;
            else if (input.Name.Equals("EXT2")) return 6;
            else if (input.Name.Equals("TB CR")) return 7;
            else if (input.Name.Equals("TB ST")) return 8;
            return -1;
        }

        #endregion
    }
}
