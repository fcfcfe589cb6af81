/*
 * Mirrors mixer state into one in-memory status object, exposed as the public Status property, and
 * turns string-encoded web input into observer calls. On the way out, the engine calls the Set and
 * Refresh methods. These look up per-channel entries with Status.GetChannel and write LED colors
 * and states, fader levels and source flags; changes that belong to a whole source go through
 * ApplyChannelSourceProperty, which writes to each channel the inherited sourceChannelAssignment
 * lists for that source. On the way in, each string property setter parses its value with
 * ParseWebSurfaceEvent and dispatches to surfaceObserver by event type, while every such getter
 * returns an empty string. A 200 ms timer created in Initialize rebuilds the clock and on-air
 * counter strings, and Dispose stops it. State shared across calls is Status, the A/B source
 * dictionaries, the Bluetooth press time and several inherited maps such as vuMeterChannelsRouting
 * and busVumeterEntities.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Channel;
using OxygenEngine.Plugins.Surface.Interfaces.Compressor;
using OxygenEngine.Plugins.Surface.Interfaces.Monitoring;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using OxygenEngine.Plugins.Surface.Interfaces.Snapshot;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using OxygenUpdater;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Timers;

namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Many interface members below have empty bodies. Every listed interface is still implemented,
    /// so the engine can call this surface the same way it calls the others; the ones that do work
    /// only update Status or forward web input.
    /// </summary>
    public class OxygenWebSurface : AbstractOxygenSurface,
                                          IWebSurface,
                                          IGainChangerSurface,
                                          IVuMeterManualRefreshSurface,
                                          ISourceChannelSurface,
                                          IMonitoringVolumeSurface,
                                          IMonitoringSourceSurface,
                                          IMultifunctionVuMeterSurface,
                                          ICounterSurface,
                                          ILogoDisplaySurface,
                                          IChannelSurface,
                                          ISnapshotSurface,
                                          ISourceStatusSurface,
                                          ISourceMicMonoSurface,
                                          ISourceConfigSurface,
                                          ICompressorEnableStateSurface,
                                          IInputSurface,
                                          IDuckingStatusSurface,
                                          IGraphDisplaySurface,
                                          IDateTimeConfigSurface,
                                          IDisplayNameSurface,
                                          IChBSurface,
                                          IVumeterClippingSurface,
                                          IMenuNavigatorSurface,
                                          ITelBtSurface

    {
        // Action type taken by ApplyChannelSourceProperty. It receives one status channel and
        // changes it in place, so callers compute their values first and capture them in a lambda
        // that runs once per matching channel.
        private delegate void OxygenWebSurfaceStatusChannelDelegate(OxygenWebSurfaceStatusChannel channel);

        // Single status object written by every Set method and by the timer thread through
        // RefreshCounters. The setter is private and the object is created once, so readers always
        // see the same instance.
        [WcfIgnore]
        public OxygenWebSurfaceStatus Status {get; private set;} = new OxygenWebSurfaceStatus();
        // Channel id to the source last passed to SetChannelSourceA. An entry is written only when
        // Status already holds that channel, and SetCustomName reads it to refresh SourceNameA.
        protected Dictionary<int, Source> channelSourceAssignmentA = new Dictionary<int, Source>();
        // Same as the A map but filled by SetChannelSourceB and used to refresh SourceNameB.
        protected Dictionary<int, Source> channelSourceAssignmentB = new Dictionary<int, Source>();

        // Created once by Initialize and set back to null by Dispose, so a later Initialize can
        // build a fresh timer.
        private Timer timerCounter = null;
        // Set while RefreshCounters runs, so a tick that arrives during a slow refresh returns at
        // once instead of running a second refresh alongside it.
        private bool timerRunning = false;
        // Time of the last Bluetooth Press event. It starts at MinValue, so a Release with no
        // earlier Press gives a huge difference and is treated as a long press.
        private DateTime dtLastBtPress = DateTime.MinValue;

        public OxygenWebSurface() : base(null) {}

        // Runs base initialization first, then starts the counter timer only if none exists yet,
        // so calling Initialize twice does not attach a second Elapsed handler.
        public override void Initialize(ISurfaceObserver observer)
        {
            base.Initialize(observer);

            if(timerCounter == null)
            {
                // At 200 ms the counters and clock are rebuilt five times a second. Their strings
                // have one-second resolution, so a displayed second lags the real change by at
                // most about one interval.
                int Counter_time = 200;
                timerCounter = new Timer(Counter_time);
                timerCounter.Elapsed += TimerCounter_Elapsed;
                timerCounter.Start();
            }
        }

        // Stops the timer, unhooks the handler, disposes the timer and nulls the field before base
        // cleanup. A tick already running when Stop is called may still finish.
        public override void Dispose()
        {
            if(this.timerCounter != null)
            {
                this.timerCounter.Stop();
                this.timerCounter.Elapsed -= TimerCounter_Elapsed;
                this.timerCounter.Dispose();
                this.timerCounter = null;
            }
            base.Dispose();
        }

        // Builds the meter list for this surface. It takes the post-gain meter of each source
        // value in channelSourceAssignment, then each bus meter from busVumeterEntities; every
        // entry uses the low sampling mode. Null meters are skipped.
        public override List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode()
        {
            List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> toRet 
                = new List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>>();

            // Source meters come first and bus meters after them, so the order of the list follows
            // that grouping.
            foreach (Source src in channelSourceAssignment.Values)
            {
                if (src.VuMeterPostGain == null)
                    continue;
                toRet.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(src.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));
            }

            // A null bus map leaves the result with only the source meters.
            if (busVumeterEntities != null)
            {
                foreach (IVuMeteredMixerEntity ent in busVumeterEntities.Values)
                {
                    if (ent.VuMeterPostGain != null)
                        toRet.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(ent.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));
                }
            }

            return toRet;
        }

        // Only stores the value in Status. The counter timer's 200 ms interval is unaffected.
        public void SetWebSurfaceRefreshInternal(int value)
        {
            Status.WebSurfacePollingIntervalMsec = value;
        }

        public void SetWebSurfaceRefreshMode(WebSurfaceMode mode)
        {
            Status.WebSurfaceMode = mode;
        }

        // Null, virtual and VjPro channels never get a status entry. Later Set calls for their ids
        // then stop at the GetChannel lookup.
        public void AddFaderChannel(FaderChannel fc)
        {
            if (fc == null)
                return;
            if (fc.IsVirtual)
                return;
            if (fc.IsVjPro)
                return;

            // From here on, GetChannel succeeds for this channel's id, which is what every
            // per-channel Set method below depends on.
            Status.AddChannel(fc);
        }

        // After removal, Set calls for this id fall through at GetChannel. The A/B source
        // dictionaries keep their entries, but SetCustomName then finds no channel and writes
        // nothing.
        public void RemoveChannel(int channelId)
        {
            Status.RemoveChannel(channelId);
        }

        public void SetChannelSourceGain(int channelId, double gain)
        {
            // The bound is inclusive: with channelCount 8, id 8 is accepted and id 9 is dropped.
            // The same check opens most per-channel methods below.
            if (channelId > channelCount)
                return;

            OxygenWebSurfaceStatusChannel channelStatus;
            // A channel without a status entry drops the gain without error.
            if(Status.GetChannel(channelId, out channelStatus))
                channelStatus.SourceStatus.Gain = gain;
        }

        // Unlike its neighbours, this method has no channelCount bound; only the Status lookup
        // filters the index.
        public virtual void SetSetLed(int index, Source src, ButtonLedState ledState)
        {
            var color = colorSettings.GetColor(this, MixerColor.white);
            // White is the fallback color for a null source; otherwise the source's button color
            // is used.
            if (src != null)
                color = colorSettings.GetColor(this, src.ColorButton);

            // The log line is written before the channel lookup, so calls for unknown indexes are
            // still logged.
            OxygenProxy.Logger.EngineLogger.AddLog(ENUM_LogType.InputOutput, this.GetType().Name + " Set SET led idx: " + index + " " + ledState);

            OxygenWebSurfaceStatusChannel channelStatus;
            // The null test also covers a lookup that succeeds but returns a null entry.
            if (!Status.GetChannel(index, out channelStatus) || channelStatus == null)
                return;
            channelStatus.Set.LedColor = color;
            channelStatus.Set.LedState = ledState;
        }

        // Updates one of the channel's four bus buttons. The bus is chosen by exact,
        // case-sensitive name; any other name, such as EXT, changes nothing.
        public override void SetBusLed(int id, Bus bus, Source src, FaderChannelState value)
        {
            if (bus == null)
                return;

            if (id > channelCount)
                return;

            OxygenWebSurfaceStatusChannel channelStatus;
            if(!Status.GetChannel(id, out channelStatus) || channelStatus == null)
                return;

            OxygenWebSurfaceStatusButton wsb;
            if (bus.Name == "PGM")
                wsb = channelStatus.PGM;
            else if (bus.Name == "SUB")
                wsb = channelStatus.SUB;
            else if (bus.Name == "AUX1")
                wsb = channelStatus.AUX1;
            else if (bus.Name == "AUX2")
                wsb = channelStatus.AUX2;
            else
                return;

            ButtonLedState newState;
            Color newColor;

            // Both the color and the blink/on/off state come from the color settings, based on the
            // source and the channel state.
            colorSettings.GetBusLedColorAndState(this, src, value, false, out newColor, out newState, false);
            wsb.LedColor = newColor;
            wsb.LedState = newState;
        }

        // Besides lighting the ChB button, this method keeps the SourceA and SourceB flags
        // opposite to each other, based on the LED state.
        public override void SetChBLed(int index, Source src, ButtonLedState ledState)
        {
            if (index > channelCount)
                return;

            Color color = colorSettings.GetColor(this, MixerColor.white);
            if (src != null)
                color = colorSettings.GetColor(this, src.ColorButton);

            OxygenWebSurfaceStatusChannel channelStatus;
            if (!Status.GetChannel(index, out channelStatus))
                return;

            channelStatus.ChB.LedState = ledState;
            channelStatus.ChB.LedColor = color;
            // Only the on state selects B. For example, blink or off set SourceB false and SourceA
            // true.
            channelStatus.SourceStatus.SourceB = ledState == ButtonLedState.on;
            channelStatus.SourceStatus.SourceA = ledState != ButtonLedState.on;
        }

        public void SetVumeterClipping(Source sender, bool clipping)
        {
            List<int> assignedChannels;
            // The inherited map goes from a source to the list of channel ids that show it. A
            // source with no entry changes nothing.
            if (!sourceChannelAssignment.TryGetValue(sender, out assignedChannels))
                return;

            foreach(int id in assignedChannels)
            {
                OxygenWebSurfaceStatusChannel channel;
                if (Status.GetChannel(id, out channel))
                    channel.SourceStatus.Clip = clipping;
            }
        }

        // Selects F1 or F2 for the channel and sets its LED. When a source is given, the color
        // depends on the button mode, the state and the source color.
        public override void SetFButtonLed(int channelID, int buttonIndex, Source src,
            ButtonLedState state, FModesButton buttonMode)
        {

            if (channelID > channelCount)
                return;

            if (channelID > channelCount)
                return;

            var color = colorSettings.GetColor(this, MixerColor.white);
            if (src != null)
                color = colorSettings.GetColor(this, buttonMode, state, src.ColorButton);

            OxygenWebSurfaceStatusButton button;
            OxygenWebSurfaceStatusChannel channelStatus;
            if (!Status.GetChannel(channelID, out channelStatus))
                return;

            // Index 1 selects F1 and any other index selects F2, so 0 or 3 would also write F2.
            if (buttonIndex == 1)
                button = channelStatus.F1;
            else
                button = channelStatus.F2;

            button.LedState = state;
            button.LedColor = color;
        }

        // The EQ button is on when EQ is enabled and off otherwise. The color is the source button
        // color, or white without a source.
        public override void SetEqButtonLed(int channelId, Source src,
            bool eqEnable, bool eqPageShowing)
        {
            if (channelId > channelCount)
                return;

            Color color = colorSettings.GetColor(this, MixerColor.white);
            if (src != null)
                color = colorSettings.GetColor(this, src.ColorButton);

            ButtonLedState state = ButtonLedState.off;
            if (eqEnable)
                state = ButtonLedState.on;

            OxygenWebSurfaceStatusChannel channelStatus;
            if (!Status.GetChannel(channelId, out channelStatus))
                return;
            channelStatus.EQ.LedState = state;
            channelStatus.EQ.LedColor = color;
        }

        // The color and state come from onByFaderValue together with the source; a null source is
        // passed to the color settings unchanged.
        public override void SetOnStartLed(int channelIndex, Source src,
            FaderChannelState value, FaderChannelState onByFaderValue)
        {
            if (channelIndex > channelCount)
                return;

            Color color;
            ButtonLedState state;

            // The color is resolved before the channel lookup, so that work is done even when the
            // channel has no entry.
            colorSettings.GetOnStartColorAndState(this, src, onByFaderValue, out color, out state, false);

            OxygenWebSurfaceStatusChannel channelStatus;
            if (!Status.GetChannel(channelIndex, out channelStatus))
                return;
            channelStatus.OnStart.LedColor = color;
            channelStatus.OnStart.LedState = state;
        }

        // Stores only a color for the fader bar, taken from the fader dimmer. The source's fader
        // color is used when a source is given; otherwise mixer red is used.
        public override void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        {
            if (channelIndex > channelCount)
                return;

            Color color = Color.Red;
            if (src != null)
                color = colorSettings.GetColor(this, src.ColorFaderBar, 1, DimmerType.fader);
            else
                color = colorSettings.GetColor(this, MixerColor.red, 1, DimmerType.fader);

            OxygenWebSurfaceStatusChannel channelStatus;
            if(Status.GetChannel(channelIndex, out channelStatus))
                channelStatus.FaderColor = color;
        }

        // The bound check comes before the base call, so ids above channelCount reach neither base
        // nor Status.
        public override void SetFaderlevel(IGainChangerSurface sender, int channelIndex, double value)
        {
            if (channelIndex > channelCount)
                return;

            // Base runs first; the status level is then written only if the channel has an entry.
            base.SetFaderlevel(sender, channelIndex, value);

            OxygenWebSurfaceStatusChannel channelStatus;
            if (Status.GetChannel(channelIndex, out channelStatus))
                channelStatus.FaderLevel = value;
        }

        public override void SetPflLed(int channelIndex, FaderChannelState value)
        {
            if (channelIndex > channelCount)
                return;

            Color color;
            ButtonLedState state;

            // The PFL color and state depend only on the channel state, not on any source.
            colorSettings.GetPFLColor(this, value, out color, out state);

            OxygenWebSurfaceStatusChannel channelStatus;
            if (!Status.GetChannel(channelIndex, out channelStatus))
                return; 
            channelStatus.PFL.LedColor = color;
            channelStatus.PFL.LedState = state;
        }

        // A null source is ignored entirely, and base is not told either. Otherwise base records
        // the new active source before the flags below are reset.
        public override void SetChannelActiveSource(int channelID, Source source)
        {
            if (source == null)
                return;

            base.SetChannelActiveSource(channelID, source);
            source.Refresh(this); // Force an entire settings refresh only on the surface linked to the channel

            if (!(source is SourceMicrophone))  // Microphone-only lights are reset on non-microphone sources
            {
                // These resets go through ApplyChannelSourceProperty, so they reach every channel
                // that sourceChannelAssignment lists for this source, not only channelID.
                ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Plus48 = false);
                ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Spk_CRoom = false);
                ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Spk_Studio = false);
                ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Star_CRoom = false);
                ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Star_Studio = false);
                ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.AutoMix = false);
                // The preamp value returns to 0 because a non-microphone source has no preamp to
                // show.
                ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Preamp = 0);
            }
        }


        public override void SetChannelSourceA(int channelID, Source source)
        {
            if (source == null)
                return;

            base.SetChannelSourceA(channelID, source);

            OxygenWebSurfaceStatusChannel channelStatus;
            if (!Status.GetChannel(channelID, out channelStatus))
                return;

            // Base is updated even when Status has no entry for the channel; in that case neither
            // the name nor the A map changes.
            channelStatus.SourceStatus.SourceNameA = source.DisplayName;
            // Recording the source here lets SetCustomName find this channel when the source is
            // renamed later.
            channelSourceAssignmentA[channelID] = source;
        }

        public override void SetChannelSourceB(int channelID, Source source)
        {
            if (source == null)
                return;

            base.SetChannelSourceB(channelID, source);

            OxygenWebSurfaceStatusChannel channelStatus;
            if (!Status.GetChannel(channelID, out channelStatus))
                return;

            channelStatus.SourceStatus.SourceNameB = source.DisplayName;
            channelSourceAssignmentB[channelID] = source;
        }

        // Derives the stereo-mode flags of a source and writes them to each channel showing it.
        // For example, inv_l gives Stereo, Left_neg and PhaseInv true, with Mono, Left, Right and
        // Right_neg false; only_r gives Mono and Right true, and the rest false.
        public void SetSourceStereoModeStatus(Source source)
        {
            // Sources that are neither ISourceStereo nor Bluetooth fall back to mono; a Bluetooth
            // source always counts as stereo.
            SourceStereoModeValue value = SourceStereoModeValue.mono;
            if (source is ISourceStereo)
                value = (source as ISourceStereo).StereoMode;
            else if(source is SourceBluetooth)
                value = SourceStereoModeValue.stereo;

            // Stereo is true for plain stereo and for the three phase-inverted variants; the
            // only_l and only_r modes count as mono.
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Stereo = value == SourceStereoModeValue.stereo ||
                                                                                           value == SourceStereoModeValue.inv_l ||
                                                                                           value == SourceStereoModeValue.inv_r ||
                                                                                           value == SourceStereoModeValue.inv_lr);
            ApplyChannelSourceProperty(source, (channel) =>
            {
                // An empty source shows Mono false. If it also falls to the mono default, Stereo
                // is false as well, so neither flag lights.
                if (source is SourceEmpty)
                    channel.SourceStatus.Mono = false;
                else
                    channel.SourceStatus.Mono = value == SourceStereoModeValue.mono ||
                                                value == SourceStereoModeValue.only_l ||
                                                value == SourceStereoModeValue.only_r;
            });
            // Left and Right mark single-side modes, while Left_neg and Right_neg mark the
            // inverted sides. With inv_lr, both negative flags are set.
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Left = value == SourceStereoModeValue.only_l);
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Left_neg = value == SourceStereoModeValue.inv_l ||
                                                                                            value == SourceStereoModeValue.inv_lr);
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Right = value == SourceStereoModeValue.only_r);
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Right_neg = value == SourceStereoModeValue.inv_r ||
                                                                                             value == SourceStereoModeValue.inv_lr);

            // The phase flag first follows the inverted stereo modes.
            bool phaseInv = value == SourceStereoModeValue.inv_l ||
                            value == SourceStereoModeValue.inv_r ||
                            value == SourceStereoModeValue.inv_lr;
            SourceMicMono micMono = source as SourceMicMono;
            // For a mono microphone, its Phase setting replaces the mode-based value, so deg180
            // lights PhaseInv even when the mode is mono.
            if (micMono != null)
                phaseInv = micMono.Phase == PhaseValue.deg180;
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.PhaseInv = phaseInv);
        }

        public void SetSourceAux1Mode(Source s, OutputMode mode)
        {
            // Both pre-fader modes light the AUX1 flag; every other output mode clears it.
            bool value = mode == OutputMode.Pre_fader || mode == OutputMode.Pre_fader_always_on;
            ApplyChannelSourceProperty(s, (channel) => channel.SourceStatus.Aux1 = value);
        }

        public void SetSourceAux2Mode(Source s, OutputMode mode)
        {
            bool value = mode == OutputMode.Pre_fader || mode == OutputMode.Pre_fader_always_on;
            ApplyChannelSourceProperty(s, (channel) => channel.SourceStatus.Aux2 = value);
        }

        public void SetSourceConfigPhase(SourceMicMono source, PhaseValue value)
        {
            bool phaseInv = value == PhaseValue.deg180;
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.PhaseInv = phaseInv);
        }

        public void SetSourceConfigPlus48Enable(SourceMicMono source, bool value)
        {
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Plus48 = value);
        }

        public void SetSourceConfigSpkCut(SourceMicMono source, StudioControlRoomValue value)
        {
            // cr lights only the control room flag, st only the studio flag, and st_cr both; any
            // other value clears both.
            bool spkCr = value == StudioControlRoomValue.cr || value == StudioControlRoomValue.st_cr;
            bool spkSt = value == StudioControlRoomValue.st || value == StudioControlRoomValue.st_cr;
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Spk_CRoom = spkCr);
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Spk_Studio = spkSt);
        }

        public void SetSourceConfigOnairLight(SourceMicMono source, StudioControlRoomValue value)
        {
            // Same mapping as the speaker cut, but for the on-air light flags.
            bool oaCr = value == StudioControlRoomValue.cr || value == StudioControlRoomValue.st_cr;
            bool oaSt = value == StudioControlRoomValue.st || value == StudioControlRoomValue.st_cr;
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Star_CRoom = oaCr);
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Star_Studio = oaSt);
        }

        public void SetAutoMixEnabled(SourceMicMono source, bool value)
        {
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.AutoMix = value);
        }

        public void SetCompressorEnable(ICompressorSettings settings, ICompressibleMixerEntity parent)
        {
            // A null settings object shows the compressor as off.
            bool cmprParam = false;
            if (settings != null)
                cmprParam = settings.Enable;

            // Parents that are not a Source, such as buses, return before any channel is touched.
            Source source = parent as Source;
            if (source == null)
                return;

            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Dyn_comp = cmprParam);
        }

        public void SetDuckingStatus(DuckingSourceSettings settings, Source parent)
        {
            // Only the ducking_slave_active status lights the Ducking flag; every other status
            // clears it.
            ApplyChannelSourceProperty(parent, (channel) => channel.SourceStatus.Ducking = settings.Status == DuckingStatus.ducking_slave_active);
        }

        // A null EQ or a parent that is not a Source leaves Status unchanged; otherwise only the
        // EQ enable flag is shown.
        public void RefreshEqGraph(EqSettings eq, IEqualizableMixerEntity parent)
        {
            if (eq == null)
                return;

            Source source = parent as Source;
            if (source == null)
                return;

            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Eq = eq.Enable);
        }

        // Spreads a new display name to three places: the active source name of each channel
        // showing the source, and the A and B names of each channel whose A/B entry holds it.
        public void SetCustomName(ICustomNameEntity entity)
        {
            Source source = entity as Source;
            if (source == null)
                return;

            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.SourceName = source.DisplayName);

            // Entries are compared with ==. A channel listed in the A map but removed from Status
            // is skipped by the lookup.
            foreach (int idx in channelSourceAssignmentA.Keys)
            {
                if (channelSourceAssignmentA[idx] == source)
                {
                    OxygenWebSurfaceStatusChannel channel;
                    if (Status.GetChannel(idx, out channel))
                        channel.SourceStatus.SourceNameA = source.DisplayName;
                }
            }

            foreach (int idx in channelSourceAssignmentB.Keys)
            {
                if (channelSourceAssignmentB[idx] == source)
                {
                    OxygenWebSurfaceStatusChannel channel;
                    if (Status.GetChannel(idx, out channel))
                        channel.SourceStatus.SourceNameB = source.DisplayName;
                }
            }
        }

        // The central fan-out step. It looks up the channel ids listed for the source and runs the
        // action once for each id that Status holds. Example: a source listed for channels 2 and
        // 5, with only 2 in Status, runs the action once.
        private void ApplyChannelSourceProperty(Source source, OxygenWebSurfaceStatusChannelDelegate applyAction)
        {
            if (source == null)
                return;

            List<int> assignedChannels;
            // A source not assigned to any channel is a quiet no-op.
            if (!sourceChannelAssignment.TryGetValue(source, out assignedChannels))
                return;

            foreach (int id in assignedChannels)
            {
                OxygenWebSurfaceStatusChannel channel;
                // Ids without a status entry are skipped, not treated as errors, so the remaining
                // channels still get the update.
                if (!Status.GetChannel(id, out channel))
                    continue;

                applyAction.Invoke(channel);
            }
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
            // No instant value applied on non-operator surfaces
        }

        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
            // Only the confirmed gain reaches Status. SetChannelSourceGain writes the same field,
            // but by channel id rather than by source.
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Gain = value);
        }

        public void SetSourceEnabled(SourceMicMono source, bool enabled)
        {
            // Leds are managed using "SetSourceConfigGainConfirmed"
        }

        public void SetSourceConfigPreampInstant(SourceMicMono source, double value)
        {
            // Not done in Web Surface
        }

        public void SetSourceConfigPreampConfirmed(SourceMicMono source, double value)
        {
            // The confirmed preamp value is mirrored for every channel showing the microphone;
            // SetChannelActiveSource resets it to 0 for other sources.
            ApplyChannelSourceProperty(source, (channel) => channel.SourceStatus.Preamp = value);
        }

        public void SetSourceConfigPrivateMic(SourceMicMono source, bool value)
        {
            // Not done in Web Surface
        }

        public void SetSourceConfigMicTbMode(SourceMicMono source, MicTBModeValue value)
        {
            // Not done in Web Surface
        }

        public void SetSourceConfigBalPanInstant(Source source, double value)
        {
            // Not done in Web Surface
        }

        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        {
            // Not done in Web Surface
        }

        public void RefreshCompressorGraph(ICompressorSettings comp, IEqualizableMixerEntity parent)
        {
            // Not done in Web Surface
        }

        public void RefreshNoiseGateGraph(ICompressorSettings comp, IEqualizableMixerEntity parent)
        {
            // Not done in Web Surface
        }

        public override void SetBluetoothLedState(ButtonLedState ledState)
        {
            // The Bluetooth button always shows blue, whatever the color settings hold.
            Status.MasterMiscButtons.BtButton.LedState = ledState;
            Status.MasterMiscButtons.BtButton.LedColor = Color.Blue;
        }

        public override void SetTelephoneLedState(ButtonLedState ledState)
        {
            Status.MasterMiscButtons.TelButton.LedState = ledState;
            // The telephone button follows the menu color from the color settings.
            Status.MasterMiscButtons.TelButton.LedColor = colorSettings.GetColor(this, colorSettings.MenuColor);
        }

        public void SetOutputLed(bool enabled)
        {
            // The output button also uses the menu color; enabled maps to on and disabled to off.
            var newColor = colorSettings.GetColor(this, colorSettings.MenuColor);
            Status.MasterMiscButtons.OutputButton.LedState = enabled ? ButtonLedState.on : ButtonLedState.off;
            Status.MasterMiscButtons.OutputButton.LedColor = newColor;
        }

        // Only stored here; the next timer tick in RefreshCounters uses it to format the date.
        public void SetDateTimeDateFormat(DateFormat value)
        {
            Status.CurrentDateFormat = value;
        }
        public void SetDateTimeTimeFormat(TimeFormat value)
        {
            Status.CurrentTimeFormat = value;
        }

        private void TimerCounter_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Skips this tick when the previous refresh has not yet cleared the flag.
            // System.Timers raises Elapsed on pool threads, so ticks can overlap.
            if (timerRunning)
                return;

            timerRunning = true;
            RefreshCounters();
            timerRunning = false;
        }

        private void RefreshCounters()
        {
            TimeSpan span;
            bool running;
            // Reads the studio span, then the control room span, from the observer; the running
            // output is overwritten by the second call.
            observer.GetOnAirTimeSpan(StudioControlRoomValue.st, out running, out span);
            // The hh format takes only the hours part of the span and drops whole days, so 1 day 2
            // h 3 min 4 s renders as 02:03:04.
            string studioCounter = span.ToString(@"hh\:mm\:ss");

            observer.GetOnAirTimeSpan(StudioControlRoomValue.cr, out running, out span);
            string controlRoomCounter = span.ToString(@"hh\:mm\:ss");

            // The default is day first; the mm_dd_yyyy setting swaps day and month. Both formats
            // print a two-digit year, so day 7 of month 3 shows 07-03-yy or 03-07-yy.
            string dateFormat = @"dd\-MM\-yy";
            if (Status.CurrentDateFormat == DateFormat.mm_dd_yyyy)
                dateFormat = @"MM\-dd\-yy";

            // The default is a 24-hour clock; the h12 setting uses hh with no AM/PM marker, so
            // 15:04:05 shows as 03:04:05.
            string timeFormat = @"HH\:mm\:ss";
            if (Status.CurrentTimeFormat == TimeFormat.h12)
                timeFormat = @"hh\:mm\:ss";

            string dateString;
            string timeString;
            
            // The local time is taken from UtcNow converted with ToLocalTime, once for the date
            // string and once for the time string.
            dateString = DateTime.UtcNow.ToLocalTime().ToString(dateFormat);
            timeString = DateTime.UtcNow.ToLocalTime().ToString(timeFormat);

            // All four strings are computed first and stored together at the end, so Status never
            // holds a half-built set from this tick.
            Status.CurrentDate = dateString;
            Status.CurrentTime = timeString;
            Status.CounterControlRoom.TimeString = controlRoomCounter;
            Status.CounterStudio.TimeString = studioCounter;
        }

        public void SetCounterRunning(StudioControlRoomValue stcr, bool running, TimeSpan time)
        {
            // Only the Running flag is stored. Any value other than st and cr, including st_cr,
            // changes nothing, and the shown time still comes from RefreshCounters.
            if (stcr == StudioControlRoomValue.st)
            {
                Status.CounterStudio.Running = running;
            }
            else if (stcr == StudioControlRoomValue.cr)
            {
                Status.CounterControlRoom.Running = running;
            }
        }

        protected override void ManageHardwareFailCommand(int status, int boardIdx)
        {
            //Not implemented;
        }

        protected override bool TestModeBreakCommand(OxygenPacket packet)
        {
            return false;
        }

        public override void ResetLeds()
        {
            // Not done in Web Surface
        }

        public void RefreshChannel(int channelId)
        {
            // Not used
        }

        public void RefreshChannels(int channelCount)
        {
            // Not used
        }

        public override void SetAllLeds(Color c, bool pause)
        {
        }

        public void SetLoadedSnapshot(string name, SnapShotButton button)
        {
            // Creates snapshot buttons 1 to 4 on first use, then lights the one matching the
            // button value with the menu color. The others are switched off and keep their last
            // color. A button value outside 1 to 4 switches all four off.
            for (int i = 1; i <= 4; i++)
            {
                if(!Status.SnapshotButtons.ContainsKey(i))
                    Status.SnapshotButtons.Add(i, new OxygenWebSurfaceStatusButton());
                if (i == (int)button)
                {
                    Status.SnapshotButtons[i].LedState = ButtonLedState.on;
                    Status.SnapshotButtons[i].LedColor = colorSettings.GetColor(this, colorSettings.MenuColor);
                }
                else
                    Status.SnapshotButtons[i].LedState = ButtonLedState.off;
            }
        }

        public void SetSourceOnairStatus(Source s, bool on)
        {
        }

        public override void SetSmartKeyLed(int channelIndex, ButtonLedState ledState)
        {
            // Only keys already present in SmartKeyButtons are updated; no entry is created here.
            // The color depends on both the smart key color and the LED state.
            var color = colorSettings.GetColor(this, colorSettings.SmartKeyColor, ledState);
            OxygenWebSurfaceStatusButton button;
            if (!Status.SmartKeyButtons.TryGetValue(channelIndex, out button))
                return;
            button.LedState = ledState;
            button.LedColor = color;
        }

        public override void SetSmartKeyLedError(int keyIndex)
        {
            // The error display is a fast blink in the smart key color; the key's previous state
            // is overwritten.
            var color = colorSettings.GetColor(this, colorSettings.SmartKeyColor);
            OxygenWebSurfaceStatusButton button;
            if (!Status.SmartKeyButtons.TryGetValue(keyIndex, out button))
                return;
            button.LedState = ButtonLedState.blink_fast;
            button.LedColor = color;
        }

        // Shows the speaker selection and the cut/mute state for one monitoring section. The
        // layout depends on the product, and ids other than ST and CRM are ignored.
        public override void SetMonitoringSpkLed(BusMonitoring bus, string monitoringId, bool cut,
            bool mute, bool speakerSelected)
        {
            // FallBackLeds
            var color = Color.Red;
            // The selection LED is on when this speaker is selected.
            ButtonLedState state = speakerSelected ? ButtonLedState.on : ButtonLedState.off;
            // Mute wins over cut: with both true the LED blinks fast, with only cut it blinks, and
            // with neither it is off.
            ButtonLedState cutLedState = ButtonLedState.off;
            if (mute)
                cutLedState = ButtonLedState.blink_fast;
            else if (cut)
                cutLedState = ButtonLedState.blink;

            // The speaker or headphone color depends on the bus kind; any other bus keeps the red
            // fallback.
            if (bus is IBusMonitoringSpk)
                color = colorSettings.GetColor(this, colorSettings.SpkColor, state);
            else if (bus is IBusMonitoringHdp)
                color = colorSettings.GetColor(this, colorSettings.HdpColor, state);

            OxygenWebSurfaceMonitoringButtons statusButtons;
            if (monitoringId == "ST")
                statusButtons = Status.MonitoringStudioButtons;
            else if (monitoringId == "CRM")
                statusButtons = Status.MonitoringControlRoomButtons;
            else
                return;

            // On LX182T-compatible mixers, SPK shows cut/mute in red and SEL shows the selection.
            // Elsewhere SPK shows the selection, and cut/mute is not displayed.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.LX182T))
            {
                statusButtons.SPK.LedColor = Color.Red;
                statusButtons.SPK.LedState = cutLedState;
                statusButtons.SEL.LedColor = color;
                statusButtons.SEL.LedState = state;
            }
            else
            {
                statusButtons.SPK.LedColor = color;
                statusButtons.SPK.LedState = state;
            }
        }

        // Lights one bus button of a monitoring section. The button is chosen first by section id,
        // then by the input bus name.
        public override void SetMonitoringBusLed(BusMonitoring bus, string monitoringId, IBusInputEntity inputBus,
            ButtonLedState ledState)
        {
            var color = Color.Red;
            if (bus is IBusMonitoringSpk)
                color = colorSettings.GetColor(this, colorSettings.SpkColor, ledState);
            else if (bus is IBusMonitoringHdp)
                color = colorSettings.GetColor(this, colorSettings.HdpColor, ledState);

            OxygenWebSurfaceMonitoringButtons statusButtons;
            if (monitoringId == "ST")
                statusButtons = Status.MonitoringStudioButtons;
            else if (monitoringId == "CRM")
                statusButtons = Status.MonitoringControlRoomButtons;
            else
                return;

            OxygenWebSurfaceStatusButton button = null;

            // Both EXT1 and EXT map to the EXT1 button; names outside the listed ones change
            // nothing.
            if (inputBus.Name == "PGM")
                button = statusButtons.PGM;
            else if (inputBus.Name == "SUB")
                button = statusButtons.SUB;
            else if (inputBus.Name == "AUX1")
                button = statusButtons.AUX1;
            else if (inputBus.Name == "AUX2")
                button = statusButtons.AUX2;
            else if (inputBus.Name == "EXT1" || inputBus.Name == "EXT")
                button = statusButtons.EXT1;
            else if (inputBus.Name == "EXT2")
                button = statusButtons.EXT2;
            else
                return;

            button.LedColor = color;
            button.LedState = ledState;
        }

        public void SetMonitoringCut(BusMonitoring bus, bool value, CutAttLevel cutLevel)
        {
            var monitoringOutput = GetMonitoringOutput(bus);
            // GetMonitoringOutput maps the bus to the key used by Status. Only the cut flag is
            // stored, not the cut level.
            Status.GetMonitoringOutput(monitoringOutput).Cut = value;
        }

        public void SetMonitoringMute(BusSingleSelection bus, bool mute)
        {
            var monitoringOutput = GetMonitoringOutput(bus);
            Status.GetMonitoringOutput(monitoringOutput).Mute = mute;
        }

        public void SetMonitoringVolume(BusSingleSelection bus, int volume)
        {
            var monitoringOutput = GetMonitoringOutput(bus);
            Status.GetMonitoringOutput(monitoringOutput).Volume = volume;
        }

        public void SetMonitoringInput(BusSingleSelection bus, IBusInputEntity input)
        {
            var monitoringOutput = GetMonitoringOutput(bus);
            // A null input is shown as an empty name.
            string inputName = string.Empty;
            if (input != null)
                inputName = input.Name;

            Status.GetMonitoringOutput(monitoringOutput).Input = inputName;
        }

        public override void SetMonitoringTbLed(int tbIndex, ButtonLedState ledState)
        {
            var color = colorSettings.GetColor(this, colorSettings.MenuColor, ledState);

            // Index 0 acts as "all": every talkback button gets the state and color. Any other
            // index updates only that button, and only if it exists.
            if (tbIndex == 0)
            {
                foreach (var btn in Status.TalkBackButtons.Values)
                {
                    btn.LedState = ledState;
                    btn.LedColor = color;
                }
            }
            else
            {
                OxygenWebSurfaceStatusButton button;
                if (!Status.TalkBackButtons.TryGetValue(tbIndex, out button))
                    return;

                button.LedState = ledState;
                button.LedColor = color;
            }
        }

        public void RefreshLogo()
        {
            Status.LogoDate = MonotonicClock.UtcNow;
        }

        public void SetVuMeterLevels(VuMeter sender, double levelL, double levelR)
        {
            List<int> assignedChannels;
            // Channel routing is checked first. Only a meter with no channel routing is tried as a
            // bus meter by name.
            if (vuMeterChannelsRouting.TryGetValue(sender, out assignedChannels))
            {
                foreach (int id in assignedChannels)
                {
                    // The same inclusive channelCount bound as the per-channel methods.
                    if (id > channelCount)
                        continue;

                    OxygenWebSurfaceStatusChannel channel;
                    if (!Status.GetChannel(id, out channel))
                        continue;

                    channel.SourceStatus.VuMeter.LevelL = levelL;
                    channel.SourceStatus.VuMeter.LevelR = levelR;
                }
            }
            else if(busVumeterEntities.ContainsKey(sender.Name))
            {
                // Both the bus map in busVumeterEntities and the Status.BusVumeters entry must
                // hold the name; any exception is caught and discarded, so a level update never
                // throws to the caller.
                try
                {
                    OxygenWebSurfaceStatusVuMeter busVumeter;
                    if (!Status.BusVumeters.TryGetValue(sender.Name, out busVumeter))
                        return;

                    busVumeter.LevelL = levelL;
                    busVumeter.LevelR = levelR;
                }
                catch
                {
                }
            }
        }

        public void SetMultifunctionVumeterBus(IMultifunctionVuMeterMixerEntity multifunctionVuMeterBus)
        {
            // Stores the selected entity in the inherited field; null clears the selection.
            if (multifunctionVuMeterBus == null)
                multifunctionVumeterEntity = null;
            else
                multifunctionVumeterEntity = multifunctionVuMeterBus;

            // The base method then updates the selection LED for this entity.
            SendOutputVumeterSelectionLed(multifunctionVuMeterBus);
        }

        // Writes the meter-selection button and the label of the selected bus. The control room
        // selection wins over the multi-select one, and with both Off the label is empty.
        protected override void SendOutputVumeterSelectionLedCommand(OxygenProtocolVumeterMultiSel multiselIndex,
            OxygenProtocolVumeterCrmSel crmIndex, Color color, ButtonLedState buttonState)
        {
            Status.MasterMiscButtons.VuMeterButton.LedColor = color;
            Status.MasterMiscButtons.VuMeterButton.LedState = buttonState;

            // The label is the description text of the enum value, read through EnumHelper.
            if (crmIndex != OxygenProtocolVumeterCrmSel.Off)
                Status.MultiFunctionVumeterBus = EnumHelper.GetDescription(crmIndex);
            else if (multiselIndex != OxygenProtocolVumeterMultiSel.Off)
                Status.MultiFunctionVumeterBus = EnumHelper.GetDescription(multiselIndex);
            else
                Status.MultiFunctionVumeterBus = string.Empty;
        }

        private WebSurfaceEvent ParseWebSurfaceEvent(string value)
        {
            // Returns null while there is no surface observer, so every input property drops its
            // event until one is set.
            if (surfaceObserver == null)
                return null;

            // Builds a new event object for each write and fills it from the string.
            WebSurfaceEvent evt = new WebSurfaceEvent();
            evt.Parse(value);
            return evt;
        }

        // Pattern for all the input properties below: writing a string delivers one encoded event,
        // and reading always returns an empty string. Here ValueChange sets the channel gain to
        // the event value, while Left and Right step it.
        public string ChannelKnobGain
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                // evt.Index is the channel id; other event types are ignored.
                if (evt.EventType == WebSurfaceEventType.ValueChange)
                    surfaceObserver.KnobChannelGainChange(evt.Index, evt.Value);
                else if (evt.EventType == WebSurfaceEventType.Left)
                    surfaceObserver.KnobChannelGainLeft(evt.Index);
                else if (evt.EventType == WebSurfaceEventType.Right)
                    surfaceObserver.KnobChannelGainRight(evt.Index);
            }
        }

        public string ChannelButtonChB
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonChBPress(evt.Index);
            }
        }

        public string ChannelFader
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                // The fader move is reported with this surface as the sender. Status is not
                // touched here; a later SetFaderlevel call writes FaderLevel.
                if (evt.EventType == WebSurfaceEventType.ValueChange)
                    surfaceObserver.FaderLevelChange((IGainChangerSurface)this, evt.Index, evt.Value);
            }
        }

        public string ChannelButtonF1
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                // The button number is fixed by the property, 1 here and 2 in ChannelButtonF2,
                // while evt.Index carries the channel.
                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonFPress(this, evt.Index, 1);
            }
        }

        public string ChannelButtonF2
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonFPress(this, evt.Index, 2);
            }
        }

        public string ChannelButtonPGM
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonPgmPress((ISurface)this, evt.Index);
            }
        }

        public string ChannelButtonSUB
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonSubPress((ISurface)this, evt.Index);
            }
        }

        public string ChannelButtonAUX1
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonAux1Press(evt.Index);
            }
        }

        public string ChannelButtonAUX2
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonAux2Press(evt.Index);
            }
        }

        public string ChannelButtonOnStart
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonOnStartPress(evt.Index);
            }
        }

        public string ChannelButtonPFL
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonPflPress(evt.Index);
            }
        }

        public string ChannelButtonSet
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonSetPress(evt.Index);
            }
        }

        public string MasterButtonSnapshot
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                // Press and LongPress both go to SnapshotButtonPress, differing only in the long
                // flag; Release always reports a short release.
                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.SnapshotButtonPress(evt.Index, false);
                else if (evt.EventType == WebSurfaceEventType.LongPress)
                    surfaceObserver.SnapshotButtonPress(evt.Index, true);
                else if (evt.EventType == WebSurfaceEventType.Release)
                    surfaceObserver.SnapshotButtonRelease(evt.Index, false);
            }
        }

        public string MasterButtonSmartkey
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.SmartKeyPress(evt.Index);
            }
        }

        public string MasterButtonTalkback
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonMonitoringTbPress(evt.Index);
                else if (evt.EventType == WebSurfaceEventType.Release)
                    surfaceObserver.ButtonMonitoringTbRelease(evt.Index);
            }
        }

        public string MasterButtonOutput
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.ButtonOutputPress();
            }
        }

        public string MasterButtonBluetooth
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                // Press only records the time; the choice between short and long press is made on
                // Release.
                if (evt.EventType == WebSurfaceEventType.Press)
                    dtLastBtPress = MonotonicClock.UtcNow;
                else if (evt.EventType == WebSurfaceEventType.Release)
                {
                    // Strictly more than 1000 ms counts as long. A release after 1500 ms calls
                    // BluetoothLongPress, while one after exactly 1000 ms calls BluetoothPress.
                    if ((MonotonicClock.UtcNow - dtLastBtPress).TotalMilliseconds > 1000)
                        surfaceObserver.BluetoothLongPress();
                    else
                        surfaceObserver.BluetoothPress();
                }
            }
        }

        public string MasterButtonTelephone
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.TelephonePress();
            }
        }

        public string MasterButtonMultifunctionVumeter
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.MultifunctionVuMeterButtonPress();
            }
        }

        public string MasterMonitoringButtonPGM
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                // Monitoring buttons react only to Press; every other event type is dropped.
                if (evt == null || evt.EventType != WebSurfaceEventType.Press)
                    return;

                // Index 1 selects the control room and any other index selects the studio, the
                // same split used by all monitoring buttons below.
                if (evt.Index == 1)
                    surfaceObserver.ButtonMonitoringCrmPgmPress();
                else
                    surfaceObserver.ButtonMonitoringStPgmPress();
            }
        }

        public string MasterMonitoringButtonSUB
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null || evt.EventType != WebSurfaceEventType.Press)
                    return;

                if (evt.Index == 1)
                    surfaceObserver.ButtonMonitoringCrmSubPress();
                else
                    surfaceObserver.ButtonMonitoringStSubPress();
            }
        }

        public string MasterMonitoringButtonAUX1
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null || evt.EventType != WebSurfaceEventType.Press)
                    return;

                if (evt.Index == 1)
                    surfaceObserver.ButtonMonitoringCrmAux1Press();
                else
                    surfaceObserver.ButtonMonitoringStAux1Press();
            }
        }

        public string MasterMonitoringButtonAUX2
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null || evt.EventType != WebSurfaceEventType.Press)
                    return;

                if (evt.Index == 1)
                    surfaceObserver.ButtonMonitoringCrmAux2Press();
                else
                    surfaceObserver.ButtonMonitoringStAux2Press();
            }
        }

        public string MasterMonitoringButtonEXT1
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null || evt.EventType != WebSurfaceEventType.Press)
                    return;

                // OxygenClassic-compatible mixers use the single Ext calls; others use the Ext1
                // calls.
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.OxygenClassic))
                {
                    if (evt.Index == 1)
                        surfaceObserver.ButtonMonitoringCrmExtPress();
                    else
                        surfaceObserver.ButtonMonitoringStExtPress();
                }
                else
                {
                    if (evt.Index == 1)
                        surfaceObserver.ButtonMonitoringCrmExt1Press();
                    else
                        surfaceObserver.ButtonMonitoringStExt1Press();
                }
            }
        }

        public string MasterMonitoringButtonEXT2
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null || evt.EventType != WebSurfaceEventType.Press)
                    return;

                if (evt.Index == 1)
                    surfaceObserver.ButtonMonitoringCrmExt2Press();
                else
                    surfaceObserver.ButtonMonitoringStExt2Press();
            }
        }

        public string MasterMonitoringButtonSPK
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null || evt.EventType != WebSurfaceEventType.Press)
                    return;

                // On LX182T-compatible mixers the SPK button acts as a press on the speaker gain
                // knob, matching the cut/mute LED layout in SetMonitoringSpkLed. Elsewhere it
                // selects the speaker.
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.LX182T))
                {
                    if (evt.Index == 1)
                        surfaceObserver.KnobMonitoringCrmSpkGainPress(false);
                    else
                        surfaceObserver.KnobMonitoringStSpkGainPress(false);
                }
                else
                {
                    if (evt.Index == 1)
                        surfaceObserver.ButtonMonitoringCrmSpkPress();
                    else
                        surfaceObserver.ButtonMonitoringStSpkPress();
                }
            }
        }

        public string MasterMonitoringButtonSEL
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null || evt.EventType != WebSurfaceEventType.Press)
                    return;

                // SEL always sends the speaker select press, which on LX182T is the control whose
                // LED shows the selection.
                if (evt.Index == 1)
                    surfaceObserver.ButtonMonitoringCrmSpkPress();
                else
                    surfaceObserver.ButtonMonitoringStSpkPress();
            }
        }

        public string MasterMonitoringKnobSpeakerCr
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                // The value is cast to int, which truncates toward zero: 12.7 becomes 12 and -3.9
                // becomes -3. Knob Press sends a press with the flag false.
                if (evt.EventType == WebSurfaceEventType.ValueChange)
                    surfaceObserver.KnobMonitoringCrmSpkGainSet((int)evt.Value);
                else if (evt.EventType == WebSurfaceEventType.Left)
                    surfaceObserver.KnobMonitoringCrmSpkGainLeft();
                else if (evt.EventType == WebSurfaceEventType.Right)
                    surfaceObserver.KnobMonitoringCrmSpkGainRight();
                else if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.KnobMonitoringCrmSpkGainPress(false);
            }
        }

        public string MasterMonitoringKnobSpeakerSt
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                // Same event mapping as the control room speaker knob, but for the studio speaker.
                if (evt.EventType == WebSurfaceEventType.ValueChange)
                    surfaceObserver.KnobMonitoringStSpkGainSet((int)evt.Value);
                else if (evt.EventType == WebSurfaceEventType.Left)
                    surfaceObserver.KnobMonitoringStSpkGainLeft();
                else if (evt.EventType == WebSurfaceEventType.Right)
                    surfaceObserver.KnobMonitoringStSpkGainRight();
                else if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.KnobMonitoringStSpkGainPress(false);
            }
        }

        public string MasterMonitoringKnobHeadphoneCr
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                // Same mapping again for the headphone knobs, with control room here and studio
                // below.
                if (evt.EventType == WebSurfaceEventType.ValueChange)
                    surfaceObserver.KnobMonitoringCrmHdpGainSet((int)evt.Value);
                else if (evt.EventType == WebSurfaceEventType.Left)
                    surfaceObserver.KnobMonitoringCrmHdpGainLeft();
                else if (evt.EventType == WebSurfaceEventType.Right)
                    surfaceObserver.KnobMonitoringCrmHdpGainRight();
                else if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.KnobMonitoringCrmHdpGainPress(false);
            }
        }

        public string MasterMonitoringKnobHeadphoneSt
        {
            get { return string.Empty; }
            set
            {
                WebSurfaceEvent evt = ParseWebSurfaceEvent(value);
                if (evt == null)
                    return;

                if (evt.EventType == WebSurfaceEventType.ValueChange)
                    surfaceObserver.KnobMonitoringStHdpGainSet((int)evt.Value);
                else if (evt.EventType == WebSurfaceEventType.Left)
                    surfaceObserver.KnobMonitoringStHdpGainLeft();
                else if (evt.EventType == WebSurfaceEventType.Right)
                    surfaceObserver.KnobMonitoringStHdpGainRight();
                else if (evt.EventType == WebSurfaceEventType.Press)
                    surfaceObserver.KnobMonitoringStHdpGainPress(false);
            }
        }

        // Each property here hides the base member with new, carries WcfIgnore, and passes reads
        // and writes straight to base. IsActive and ThreadName stay read-only.
        [WcfIgnore]
        public new int Interval
        {
            get { return base.Interval; }
            set { base.Interval = value; }
        }

        [WcfIgnore]
        public new bool IsActive
        {
            get { return base.IsActive; }
        }

        [WcfIgnore]
        public new bool BlockFadersMovement
        {
            get { return base.BlockFadersMovement; }
            set { base.BlockFadersMovement = value; }
        }

        [WcfIgnore]
        public new bool IsBusy
        {
            get { return base.IsBusy; }
            set { base.IsBusy = value; }
        }

        [WcfIgnore]
        public new bool IsBackground
        {
            get { return base.IsBackground; }
            set { base.IsBackground = value; }
        }

        [WcfIgnore]
        public new string ThreadName
        {
            get { return base.ThreadName; }
        }

        [WcfIgnore]
        public new bool Cancel
        {
            get { return base.Cancel; }
            set { base.Cancel = value; }
        }

        public void SetDateTimeNTP(bool value)
        {
        }

        public void SetDateTimeNTPsync(bool visible, bool value)
        {
        }

        public void FlashMenuButtons()
        {
            // Menu buttons do not exist on Web Surface
        }

        public void ClearMenuButtons()
        {
            // Menu buttons do not exist on Web Surface
        }

        public void SetHomeLed(bool enabled)
        {
            // Menu buttons do not exist on Web Surface
        }

        public void SetLeftLed(bool enabled)
        {
            // Menu buttons do not exist on Web Surface
        }

        public void SetRightLed(bool enabled)
        {
            // Menu buttons do not exist on Web Surface
        }

        public void SetEscLed(bool enabled)
        {
            // Menu buttons do not exist on Web Surface
        }
    }
}
