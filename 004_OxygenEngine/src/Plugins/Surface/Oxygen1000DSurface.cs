/*
 * Drives the LEDs of a control surface and routes its knob and button events. The surface has one
 * or two six-channel boards and a master section, and the class is built on AbstractOxygenSurface.
 * Every outgoing packet passes through SendPacket, which drops traffic for boards that
 * enabledBoards marks as unavailable. Hardware-fail commands update that map through
 * ManageBoardStatus, which also asks the observer to redraw a board once it recovers. When the
 * observer's MenuOnHdmiOut flag is set, the last four channels act as a menu navigator, so their
 * knobs and F1 buttons go to IMenuNavigatorSurfaceObserver instead of gain handling. A
 * ChannelBusLedState per channel remembers active buses, source and F1 state, so LEDs can be
 * redrawn or restored later. DSPVersionUpdate must run before the second board and channels 7 to
 * 12 become usable.
 */
namespace OxygenEngine.Plugins.Surface
{
    using GalvoRo;
    using GalvoRo.Colors;
    using OxygenEngine.Model;
    using OxygenEngine.Model.Sources;
    using OxygenEngine.Plugins.Communication;
    using OxygenEngine.Plugins.Engine.TaltavioDSP;
    using OxygenEngine.Plugins.Engine.Interfaces;
    using OxygenEngine.Plugins.Surface.Interfaces;
    using OxygenProxy.Logger;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// channelCount is the number of physical channels, either 6 or 12. Menu-navigator features are
    /// positioned relative to it, so the same code serves both board layouts.
    /// </summary>
    public class Oxygen1000DSurface : AbstractOxygenSurface,
                                  IPhysicalOxygenSurface,
                                  IOxygenSurface,
                                  IGainChangerSurface,
                                  ITestModeSurface,
                                  IMenuNavigatorSurface,
                                  IInputSurface,
                                  IVumeterClippingSurface,
                                  IVuMeterSurface,
                                  ILoadBalancingSurface
    {
        /// <summary>
        /// Holds the channel of a knob pressed while no other knob was held, and 0 otherwise. Base
        /// release handling runs only for this channel.
        /// </summary>
        private int lastPressedChannelKnob = 0;

        /// <summary>
        /// SendPacket lets traffic through for a board only when its key is present and its value
        /// is true. ManageBoardStatus flips the value as board health reports arrive.
        /// </summary>
        private Dictionary<OxygenSurfaceBoardO1k, bool> enabledBoards = new Dictionary<OxygenSurfaceBoardO1k, bool>();

        /// <summary>
        /// Created lazily, one entry per channel id, by SetBusLed, SetFButtonLed or
        /// SetChannelStateChange. Entries are never removed.
        /// </summary>
        private Dictionary<int, ChannelBusLedState> channelStateCache = new Dictionary<int, ChannelBusLedState>();

        /// <summary>
        /// The animation loop started by SetChrstmasLights reads this after every frame and stops
        /// once it is false.
        /// </summary>
        private bool christmasLights = false;

        /// <summary>
        /// Knob held state per channel. An entry is added on its first press, set false on any
        /// later non-press event, and never removed.
        /// </summary>
        private Dictionary<int, bool> pressedChannelKnobs = new Dictionary<int, bool>();

        public Oxygen1000DSurface(IOxygenCommunication udp) : base(udp)
        {
            this.channelCount = 6;// number of channels = 6 + 6
            this.ThreadName = "Oxygen1000DSurface";

            // channelBoard_2 gets no entry here. SendPacket therefore drops every packet for
            // channels 7 to 12 until DSPVersionUpdate adds it.
            this.enabledBoards.Add(OxygenSurfaceBoardO1k.any, true);
            this.enabledBoards.Add(OxygenSurfaceBoardO1k.channelBoard_1, true);
            this.enabledBoards.Add(OxygenSurfaceBoardO1k.master, true);
            this.enabledBoards.Add(OxygenSurfaceBoardO1k.uDsp, true);
        }

        /// <summary>
        /// Only ever enlarges the surface. A later report with fewer than two boards leaves
        /// channelCount at 12 and board 2 enabled.
        /// </summary>
        public override void DSPVersionUpdate(TaltavioDSPVersion DSPVersion)
        {
            if (DSPVersion == null) return;
            if (DSPVersion.BridgeVersion.ChannelBoardsCount >= 2)
            {
                this.enabledBoards[OxygenSurfaceBoardO1k.channelBoard_2] = true;
                this.channelCount = 12;
            }
        }

        /// <summary>
        /// Starting while already on, or stopping while already off, does nothing. See
        /// SetChrstmasLights.
        /// </summary>
        public void ToggleChristmasLights(bool on)
        {
            this.SetChrstmasLights(on);
        }

        /// <summary>
        /// Goes through SetAllLeds, so components on disabled boards stay as they were.
        /// </summary>
        public override void ResetLeds()
        {
            this.SetAllLeds(Color.Black);
        }

        /// <summary>
        /// For each channel, six channel components are painted in turn, then the master
        /// components. With slow set, a 500 ms pause follows each channel, so 12 channels take
        /// about 6 seconds.
        /// </summary>
        public override void SetAllLeds(Color c, bool slow = false)
        {
            int sleeptms = 0;
            if (slow) sleeptms = 500;
            for (int i = 1; i <= this.channelCount; i++)
            {
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)2, i, c);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)6, i, c);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)8, i, c);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)9, i, c);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)14, i, c);
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)12, i, c);
                SystemHelper.Sleep(sleeptms);
            }

            //master
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_input, (byte)2, 1, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)4, 2, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)8, 2, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)9, 2, c);
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_output, (byte)12, 2, c);
        }

        /// <summary>
        /// Returns early for channels beyond channelCount, for channels with no engine gain cache
        /// entry, and when CheckFaderLedRefreshNeeded reports nothing to redraw.
        /// </summary>
        public override void SetFaderlevel(IGainChangerSurface sender, int channelIndex, double value)
        {
            if (channelIndex > this.channelCount) return;
            FaderLevelCacheEntry gainCache;
            if (!this.channelsEngineGain.TryGetValue(channelIndex, out gainCache)) return;

            if (!this.CheckFaderLedRefreshNeeded(sender, channelIndex, value)) return;

            // remoteControlled here ends up meaning the gain was set from this surface.
            // BlinkChannelLeds receives the inverse, so it gets true when the gain came from
            // elsewhere.
            bool remoteControlled = true;
            if (!gainCache.SetFromThisSurface) remoteControlled = false;
            this.BlinkChannelLeds(channelIndex, !remoteControlled);
        }

        public override void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        { //1k do not have on buttons
        }

        public override void SetEqButtonLed(int channelId, Source src, bool eqEnable, bool eqPageShowing)
        { //1k do not have buttons
        }

        public override void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        { //not manage fader leds
        }

        /// <summary>
        /// Channels beyond channelCount, null sources and sources without a post-gain VU meter are
        /// ignored, and the previous assignment is kept.
        /// </summary>
        public override void SetChannelActiveSource(int channelID, Source source)
        {
            if (channelID > this.channelCount) return;
            if (source == null) return;
            if (source.VuMeterPostGain == null) return;

            this.channelSourceAssignment[channelID] = source;

            // The reverse map is rebuilt from scratch so a channel moved to a new source does not
            // linger in its old source's list. If channels 1 and 3 both carry source S, the result
            // is S -> [1, 3].
            this.sourceChannelAssignment.Clear();

            foreach (int ch in this.channelSourceAssignment.Keys)
            {
                List<int> chList;
                if (this.sourceChannelAssignment.TryGetValue(this.channelSourceAssignment[ch], out chList)) chList.Add(ch);
                else this.sourceChannelAssignment.Add(this.channelSourceAssignment[ch], new List<int>() { ch });
            }
        }

        /// <summary>
        /// Buses named AUX1 and AUX2 get no LED handling on this surface.
        /// </summary>
        public override void SetBusLed(int id, Bus bus, Source src, FaderChannelState value)
        {
            if (bus.Name == "AUX1") return;
            if (bus.Name == "AUX2") return;

            bool remoteControlled = false;
            ChannelBusLedState cblState;
            // A new entry starts with BusesBlinkOverride false, so the first report for a channel
            // never passes the remote flag.
            if (!this.channelStateCache.TryGetValue(id, out cblState))
            {
                cblState = new ChannelBusLedState();
                this.channelStateCache.Add(id, cblState);
                if (value != FaderChannelState.off) cblState.ActiveBuses.Add(bus);
            }
            else
            {
                //check if bus off, and remove from active buses
                if (value == FaderChannelState.off)
                {
                    // A bus switched off leaves the active list. Any other state adds it once, so
                    // the list has no duplicates.
                    if (cblState.ActiveBuses.Contains(bus)) cblState.ActiveBuses.Remove(bus);
                }
                else
                {
                    if (!cblState.ActiveBuses.Contains(bus)) cblState.ActiveBuses.Add(bus);
                    // While BlinkChannelLeds has the channel in override, new bus LEDs are drawn
                    // with the same remote flag, so they match the others.
                    if (cblState.BusesBlinkOverride) remoteControlled = true;
                }
            }
            cblState.ActiveSource = src;
            // Off is not stored, so DefaultState keeps the last lit state for BlinkChannelLeds to
            // redraw with.
            if (value != FaderChannelState.off) cblState.DefaultState = value;

            base.SetBusLed(id, bus, src, value, remoteControlled);
        }

        /// <summary>
        /// Menu-mode channels are skipped so the navigator's F1 LEDs are not overwritten by channel
        /// state.
        /// </summary>
        public override void SetFButtonLed(int channelID, int buttonId, Source src, ButtonLedState state, FModesButton buttonMode)
        {
            if (this.IsHdmiOutMenuChannel(channelID)) return;
            ChannelBusLedState cblState;
            if (!this.channelStateCache.TryGetValue(channelID, out cblState))
            {
                cblState = new ChannelBusLedState();
                this.channelStateCache.Add(channelID, cblState);
            }
            // State and mode are stored even while a blink override is active, so
            // SetChannelStateChange can restore them when the override ends.
            cblState.F1DefaultState = state;
            cblState.F1DefaultMode = buttonMode;
            if (cblState.F1BlinkOverride) return; //blink overriden. Do not light it up.

            base.SetFButtonLed(channelID, buttonId, src, state, buttonMode);
        }

        /// <summary>
        /// snapshot_ready makes F1 (component 6) blink magenta. Any other state ends that blink and
        /// replays the F1 state that was stored meanwhile. Repeated reports of the same kind return
        /// without sending anything.
        /// </summary>
        public override void SetChannelStateChange(int channelID, Source src, FaderChannelState channelState)
        {
            ChannelBusLedState cblState;
            if (!this.channelStateCache.TryGetValue(channelID, out cblState))
            {
                cblState = new ChannelBusLedState();
                this.channelStateCache.Add(channelID, cblState);
            }

            if (channelState == FaderChannelState.snapshot_ready)
            {
                if (cblState.F1BlinkOverride) return; //at the same time, both F1 ON-CALL and event mode are activated.
                cblState.F1BlinkOverride = true;
            }
            else
            {
                if (!cblState.F1BlinkOverride) return;
                cblState.F1BlinkOverride = false;//check if the activations page was left, if so, reset the flag
            }

            if (cblState.F1BlinkOverride)
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)6, channelID, this.colorSettings.GetColor(this, MixerColor.magenta), ButtonLedState.blink);
            else
            {
                // For channel 5 the key is "F1_5". The entry is dropped before the stored state is
                // replayed through SetFButtonLed.
                string cacheKey = string.Format("F{0}_{1}", 1, channelID);
                if (this.buttonCache.ContainsKey(cacheKey)) this.buttonCache.Remove(cacheKey);
                this.SetFButtonLed(channelID, 1, src, cblState.F1DefaultState, cblState.F1DefaultMode);//restore current led state for this button
            }
        }

        public void SetHomeLed(bool enabled)
        {
            // The menu buttons are the last four channels. Home is channel 3 on a 6-channel
            // surface and channel 9 on a 12-channel one. Left, Right and Esc follow in order.
            int chIndex = 1 + (this.channelCount - 4);
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(GalvoRo.ENUM_LogType.system_report, this.GetType().Name + " Set MENU HOME led "+(enabled ? "on" : "off"));
            // Uses component 6, the same component SetChannelStateChange blinks for F1, in the
            // configured menu colour.
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)6, chIndex, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }

        public void SetLeftLed(bool enabled)
        {
            int chIndex = 2 + (this.channelCount - 4);
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(GalvoRo.ENUM_LogType.system_report, this.GetType().Name + " Set MENU LEFT led " + (enabled ? "on" : "off"));
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)6, chIndex, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }
        public void SetRightLed(bool enabled)
        {
            int chIndex = 3 + (this.channelCount - 4);
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(GalvoRo.ENUM_LogType.system_report, this.GetType().Name + " Set MENU RIGHT led " + (enabled ? "on" : "off"));
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)6, chIndex, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }

        public void SetEscLed(bool enabled)
        {
            int chIndex = 4 + (this.channelCount - 4);
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            EngineLogger.AddLog(GalvoRo.ENUM_LogType.system_report, this.GetType().Name + " Set MENU ESC led " + (enabled ? "on" : "off"));
            this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)6, chIndex, c, enabled ? ButtonLedState.on : ButtonLedState.off);
        }

        public void FlashMenuButtons()
        {
            Color c = this.colorSettings.GetColor(this, this.colorSettings.MenuColor);
            // From channelCount - 3 to channelCount, which is channels 3 to 6 or 9 to 12.
            for (int i = this.channelCount - 3; i <= this.channelCount; i++)
            {
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)6, i, c, ButtonLedState.blink_fast);
            }
        }

        public void ClearMenuButtons()
        {
            for (int i = this.channelCount - 3; i <= this.channelCount; i++)
            {
                this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)6, i, Color.Black, ButtonLedState.off);
            }
            // Empties the whole button cache, not just the menu entries. Later F1 updates then go
            // through as new.
            this.buttonCache.Clear();
        }

        public void SetSetLed(int index, Source source, ButtonLedState enable)
        {
        }

        public void SetOutputLed(bool enabled)
        {
        }

        /// <summary>
        /// Every meter is requested at high sampling. The program post-gain meter comes first, then
        /// the pre-gain meter of each source that has at least one assigned channel, then the SUB
        /// and PFL bus post-gain meters when present.
        /// </summary>
        public override List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode()
        {
            List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> vmToUpdate = new List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>>();

            if (this.pgmVumeterEntity != null && this.pgmVumeterEntity.VuMeterPostGain != null) vmToUpdate.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(this.pgmVumeterEntity.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.high));
            // Each source is a dictionary key, so it is listed once however many channels carry
            // it.
            foreach (KeyValuePair<Source, List<int>> kvp in this.sourceChannelAssignment)
            {
                if (kvp.Key.VuMeterPreGain == null) continue;
                if (kvp.Value == null) continue;
                if (kvp.Value.Count == 0) continue;
                vmToUpdate.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(kvp.Key.VuMeterPreGain, OxygenProtocolMultiFunctionSignalsSampleMode.high));
            }
            if (this.busVumeterEntities != null)
            {
                if (this.busVumeterEntities.ContainsKey("SUB") && this.busVumeterEntities["SUB"].VuMeterPostGain != null) vmToUpdate.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(this.busVumeterEntities["SUB"].VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.high));
                if (this.busVumeterEntities.ContainsKey("PFL") && this.busVumeterEntities["PFL"].VuMeterPostGain != null) vmToUpdate.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(this.busVumeterEntities["PFL"].VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.high));
            }
            return vmToUpdate;
        }

        /// <summary>
        /// A source with no assigned channels is ignored. Otherwise every channel it feeds has
        /// component 2 updated.
        /// </summary>
        public void SetVumeterClipping(Source sender, bool clipping)
        {
            List<int> ch;
            if (!this.sourceChannelAssignment.TryGetValue(sender, out ch)) return;
            foreach (int i in ch)
            {
                // On clipping, component 2 blinks red fast. Once clipping ends, the colour and
                // state cached in chBledsCache are restored, or the LED goes black and off when
                // nothing is cached.
                if (clipping) this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)2, i, Color.Red, ButtonLedState.blink_fast);
                else
                {
                    Tuple<Color, ButtonLedState> ledValues;
                    if (this.chBledsCache.TryGetValue(i, out ledValues)) this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)2, i, ledValues.Item1, ledValues.Item2);
                    else this.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)2, i, Color.Black, ButtonLedState.off);
                }
            }
        }

        /// <summary>
        /// Sends a single logged write on the multi_data category with function 20. Its one data
        /// value is the limit's enum value. SendPacket does not gate multi_data, so board state
        /// never blocks it.
        /// </summary>
        public void SetVuMeterRefreshLimiter(VuMeterRefreshLimit limit)
        {
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = 20,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int>() { (int)limit }
            };

            this.SendPacket(packet, true);
        }

        /// <summary>
        /// surface_channel indexes 1 to 6 require board 1. Indexes 7 to 12 require board 2, whose
        /// key may still be absent. Other indexes pass.
        /// </summary>
        protected override void SendPacket(OxygenPacket packet, bool log)
        {
            if (packet.Category == OxygenProtocolCategory.surface_channel)
            {
                if (packet.Index >= 1 && packet.Index <= 6)
                {
                    if (!this.enabledBoards.ContainsKey(OxygenSurfaceBoardO1k.channelBoard_1)) return;
                    if (!this.enabledBoards[OxygenSurfaceBoardO1k.channelBoard_1]) return;
                }
                else if (packet.Index >= 7 && packet.Index <= 12)
                {
                    if (!this.enabledBoards.ContainsKey(OxygenSurfaceBoardO1k.channelBoard_2)) return;
                    if (!this.enabledBoards[OxygenSurfaceBoardO1k.channelBoard_2]) return;
                }
            }
            else if (packet.Category == OxygenProtocolCategory.surface_output ||
                    packet.Category == OxygenProtocolCategory.surface_other)
            {
                // Direct indexing is used because the constructor adds the master key. Categories
                // not listed here, such as surface_input and multi_data, are never blocked.
                if (!this.enabledBoards[OxygenSurfaceBoardO1k.master]) return;
            }

            base.SendPacket(packet, log);
        }

        protected override void ManageBoardStatus(int boardIndex, int status)
        {
            // Board indexes with no entry in enabledBoards are ignored. This includes
            // channelBoard_2 before DSPVersionUpdate.
            OxygenSurfaceBoardO1k idx = (OxygenSurfaceBoardO1k)boardIndex;
            if (!this.enabledBoards.ContainsKey(idx)) return;

            // Statuses other than 0, 1 and 2 change nothing.
            if (status == 0 || status == 2)//Major problem || minor problem
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.info, this.GetType().Name + " Detected problem on channel board " + idx.ToString() + " Blocking output traffic towards it");
                this.enabledBoards[idx] = false;
            }
            else if (status == 1)//OK
            {
                int sleep = 200;
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.system_info, this.GetType().Name + " Recovered problem on channel board " + idx.ToString() + " Refreshing LEDs");
                // The flag is re-enabled before the refresh so the refresh packets pass
                // SendPacket.
                this.enabledBoards[idx] = true;
                SystemHelper.Sleep(sleep); //it is simpler to wait, that check for every message its status

                // After recovery the board's channels are redrawn one at a time with 200 ms gaps.
                // Counting the first wait, a six-channel board takes about 1.2 seconds. The 'any'
                // index redraws channels 1 to 6. uDsp is re-enabled without a redraw.
                if (idx == OxygenSurfaceBoardO1k.channelBoard_1)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 1);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 2);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 3);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 4);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 5);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 6);
                }
                else if (idx == OxygenSurfaceBoardO1k.channelBoard_2)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 7);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 8);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 9);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 10);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 11);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 12);
                }
                else if (idx == OxygenSurfaceBoardO1k.master)
                {
                    (this.observer as SurfaceObserver).RefreshMaster(this);
                }
                else if (idx == OxygenSurfaceBoardO1k.any)
                {
                    (this.observer as SurfaceObserver).RefreshChannel(this, 1);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 2);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 3);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 4);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 5);
                    SystemHelper.Sleep(sleep);
                    (this.observer as SurfaceObserver).RefreshChannel(this, 6);
                }
            }
        }

        /// <summary>
        /// Does nothing without a cache entry, or when the override already has the requested
        /// value, so repeated fader moves do not resend. It calls base.SetBusLed directly, so this
        /// class's SetBusLed does not change the cached bus list.
        /// </summary>
        private void BlinkChannelLeds(int channelIndex, bool remoteControlled)
        {
            if (!this.channelStateCache.ContainsKey(channelIndex)) return;
            if (this.channelStateCache[channelIndex].BusesBlinkOverride == remoteControlled) return;
            // Each active bus is redrawn with the last lit state and source recorded by SetBusLed.
            FaderChannelState chState = this.channelStateCache[channelIndex].DefaultState;
            this.channelStateCache[channelIndex].BusesBlinkOverride = remoteControlled;
            
            for (int i = 0; i < this.channelStateCache[channelIndex].ActiveBuses.Count; i++)
                base.SetBusLed(channelIndex, this.channelStateCache[channelIndex].ActiveBuses[i],
                    this.channelStateCache[channelIndex].ActiveSource, chState,
                    remoteControlled);
        }

        protected override void ManageChannelEncoderEvent(int chIndex, OxygenProtocolChannelFunction function, int dataValue, OxygenProtocolButtonEvent buttonEvent)
        {
            // A very long press on a gain knob is reported with its menu-relative index even
            // outside menu mode. Processing then continues to the checks below.
            if (buttonEvent == OxygenProtocolButtonEvent.very_long_press && function == OxygenProtocolChannelFunction.enc_gain_press)
            {
                // Converts to menu-relative numbers 1 to 4. With 12 channels, channel 9 becomes 1.
                // With 6 channels, channel 3 becomes 1.
                int realIndex = chIndex - (this.channelCount - 4);
                (this.observer as IMenuNavigatorSurfaceObserver).KnobLongPress(realIndex);
            }

            if (buttonEvent == OxygenProtocolButtonEvent.press)
            {
                // If another knob is already held, lastPressedChannelKnob is set to 0. No later
                // release then matches it, so multi-knob gestures reach no base release handling.
                if (this.pressedChannelKnobs.Values.Where((knob) => knob).Any())
                    this.lastPressedChannelKnob = 0;
                else this.lastPressedChannelKnob = chIndex;
                if (!this.pressedChannelKnobs.ContainsKey(chIndex)) this.pressedChannelKnobs.Add(chIndex, true);
                else this.pressedChannelKnobs[chIndex] = true;
            }
            else
            {
                // Any event other than press clears the held flag, including a release.
                if (this.pressedChannelKnobs.ContainsKey(chIndex)) this.pressedChannelKnobs[chIndex] = false;
            }

            // Only events from the last four channels can complete the chord. A release clears its
            // flag before this check, so the toggle happens once, on the press that completes the
            // chord.
            if (this.channelCount >= 4 && chIndex <= this.channelCount && chIndex >= this.channelCount - 3)
            {
                bool allChMasterPressed = true;
                for (int i = this.channelCount; i >= this.channelCount - 3; i--)
                {
                    if (!this.pressedChannelKnobs.ContainsKey(i) || !this.pressedChannelKnobs[i])
                    {
                        allChMasterPressed = false;
                        break;
                    }
                }
                if (allChMasterPressed)
                {
                    (this.observer as IMenuNavigatorSurfaceObserver).MenuOnHdmiOut = !(this.observer as IMenuNavigatorSurfaceObserver).MenuOnHdmiOut;
                    return;
                }
            }

            // In menu mode, the last four knobs drive the navigator and then return, so they never
            // change gain.
            if (this.IsHdmiOutMenuChannel(chIndex))
            {
                int realIndex = chIndex - (this.channelCount - 4);
                if (buttonEvent == OxygenProtocolButtonEvent.press && function == OxygenProtocolChannelFunction.enc_gain_press)
                    (this.observer as IMenuNavigatorSurfaceObserver).KnobPress(realIndex);
                // Left rotation is checked only when the event is not a gain-knob release. Right
                // rotation is tested separately.
                if (buttonEvent == OxygenProtocolButtonEvent.release && function == OxygenProtocolChannelFunction.enc_gain_press)
                    (this.observer as IMenuNavigatorSurfaceObserver).KnobRelease(realIndex);
                else
                {
                    if (function == OxygenProtocolChannelFunction.enc_gain_rot_l)
                        (this.observer as IMenuNavigatorSurfaceObserver).KnobLeft(realIndex);
                }
                if (function == OxygenProtocolChannelFunction.enc_gain_rot_r)
                    (this.observer as IMenuNavigatorSurfaceObserver).KnobRight(realIndex);
                return;
            }

            bool remoteControlled = false;
            // The gain observer is told when the turned channel is the one currently selecting a
            // source.
            if (this.selectingSourceChannelIndex == chIndex) remoteControlled = true;
            if (function == OxygenProtocolChannelFunction.enc_gain_rot_l)
                (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainLeft(this, chIndex, remoteControlled);
            else if (function == OxygenProtocolChannelFunction.enc_gain_rot_r)
                (this.observer as IKnobChannelSurfaceObserver).KnobChannelGainRight(this, chIndex, remoteControlled);
            else if (chIndex == lastPressedChannelKnob && (buttonEvent == OxygenProtocolButtonEvent.release ||
                buttonEvent == OxygenProtocolButtonEvent.release_very_long ||
                buttonEvent == OxygenProtocolButtonEvent.release_after_very_long))
                base.ManageChannelEncoderEvent(chIndex, function, dataValue, buttonEvent);
        }

        /// <summary>
        /// Only button 1 is handled. In menu mode, the last four F1 buttons map to Home, Left,
        /// Right and Esc in ascending channel order. Otherwise the base class handles the press.
        /// </summary>
        protected override void ButtonF1Press(int chIndex, int buttonIndex)
        {
            if (buttonIndex != 1) return;
            if (this.IsHdmiOutMenuChannel(chIndex))
            {
                if (chIndex == this.channelCount - 3)
                    (this.observer as IMenuNavigatorSurfaceObserver).ButtonMenuHomePress();
                else if (chIndex == this.channelCount - 2)
                    (this.observer as IMenuNavigatorSurfaceObserver).ButtonMenuLeftPress();
                else if (chIndex == this.channelCount - 1)
                    (this.observer as IMenuNavigatorSurfaceObserver).ButtonMenuRightPress();
                else if (chIndex == this.channelCount)
                    (this.observer as IMenuNavigatorSurfaceObserver).ButtonMenuEscPress();
            }
            else base.ButtonF1Press(chIndex, buttonIndex);
        }

        protected override void ManageHardwareFailCommand(int status, int boardIdx)
        {
            // While the background task runs, ignoreHardwareErrors is set. The task reports status
            // 0, waits 3 seconds, reports status 1, then clears the flag. The caller does not wait
            // for it.
            if (boardIdx == 0x7F)//communication with our Hardware
            {
                this.ignoreHardwareErrors = true;
                Task.Run(() =>
                {
                    IOxygenEngine engine = AbstractEngine.Instance as IOxygenEngine;
                    if (engine != null)
                    {
                        engine.ManageHardwareStatus(0, EnumHelper.GetDescription((OxygenSurfaceBoardO1k)boardIdx));
                        SystemHelper.Sleep(3000);
                        engine.ManageHardwareStatus(1, EnumHelper.GetDescription((OxygenSurfaceBoardO1k)boardIdx));
                    }
                    this.ignoreHardwareErrors = false;
                });
            }
            else if ((boardIdx & 0b111) > 0)
            {
                IOxygenEngine engine = AbstractEngine.Instance as IOxygenEngine;
                if (engine != null) engine.ManageHardwareStatus(status, EnumHelper.GetDescription((OxygenSurfaceBoardO1k)boardIdx));
            }
            else
            {
                if (boardIdx == 0) this.ManageBoardStatus(boardIdx, status);//This means any
                else
                {
                    // Each enum value whose bits overlap boardIdx gets ManageBoardStatus, so one
                    // command can disable or recover several boards.
                    foreach (int i in Enum.GetValues(typeof(OxygenSurfaceBoardO1k)))
                    {
                        if ((boardIdx & i) > 0) this.ManageBoardStatus(i, status);
                    }
                }
            }

            // After a fault status of 0 or 2, whatever the branch, the diagnostic report is
            // logged.
            if (status == 0 || status == 2)
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.system_report, "Diagnostic report: " + Environment.NewLine + MixerInterfaceDiagnosticReport.Instance.ToString(), true);
        }

        /// <summary>
        /// Casts the observer to IMenuNavigatorSurfaceObserver, so the observer must implement it.
        /// True only in menu mode and only for the last four channels.
        /// </summary>
        private bool IsHdmiOutMenuChannel(int chIndex)
        {
            if (!(this.observer as IMenuNavigatorSurfaceObserver).MenuOnHdmiOut) return false;
            return (chIndex >= this.channelCount - 3 && chIndex <= this.channelCount);
        }

        private void SetChrstmasLights(bool on)
        {
            // Calls that match the current state return at once, so repeated ons do not start
            // another loop.
            if (on == this.christmasLights) return;
            if (on)
            {
                this.christmasLights = true;
                Action comm = () =>
                {
                    // The hue position moves by 2 every 300 ms and bounces. At 254 it still rises
                    // to 256, then reverses on the next frame, so it ranges from 0 to 256.
                    int chKnobPos = 0;
                    bool positive = true;
                    this.SetAllLeds(Color.White);

                    while (true)
                    {
                        SystemHelper.Sleep(300);
                        if (chKnobPos >= 255) positive = false;
                        else if (chKnobPos <= 0) positive = true;

                        if (positive) chKnobPos += 2;
                        else chKnobPos -= 2;

                        Color chKnobC;
                        // Lightness is 0.5 times |sin(2*pi*pos/255)| plus 0.4, so it ranges from
                        // 0.4 to 0.9. At pos 64 the sine is about 1, giving 0.9. At pos 128 it is
                        // about 0.01, giving about 0.405.
                        double sin_light = Math.Abs(Math.Sin(2.0 * Math.PI * chKnobPos / 255.0));
                        HSL chKnobhsl = new HSL(chKnobPos, 1.0, 0.5 * sin_light + 0.4);
                        chKnobC = ColorSpaceHelper.HSLtoColor(chKnobhsl);

                        this.SetAllLeds(chKnobC);

                        // The flag is read only after each frame has been sent, so switching off
                        // takes effect within one frame.
                        if (!this.christmasLights)
                            break;
                    }
                };
                Task.Run(comm);
            }
            else this.christmasLights = false;

        }

        /// <summary>
        /// True only for a button data packet on surface_channel, function 3, from channel
        /// channelCount - 2. That is channel 4 of 6 or channel 10 of 12.
        /// </summary>
        protected override bool TestModeBreakCommand(OxygenPacket packet)
        {
            if (packet.Command != OxygenProtocolCommand.data) return false;
            if (packet.PacketType != OxygenProtocolType.button) return false;
            if (packet.Category != OxygenProtocolCategory.surface_channel) return false;
            if (packet.Function != 3) return false;
            if (packet.Index != this.channelCount - 2) return false;
            return true;
        }
    }

    /// <summary>
    /// Per-channel memory that lets LEDs be redrawn after overrides end, without asking the engine
    /// again. A new instance starts off, with no buses and both overrides false.
    /// </summary>
    internal class ChannelBusLedState
    {
        public ChannelBusLedState()
        {
            this.ActiveBuses = new List<Bus>();
            this.DefaultState = FaderChannelState.off;
            this.F1DefaultState = ButtonLedState.off;
            this.F1DefaultMode = FModesButton.none;
        }

        public List<Bus> ActiveBuses { get; set; }

        public Source ActiveSource { get; set; }

        /// <summary>
        /// The last remote flag applied by BlinkChannelLeds. SetBusLed copies it when lighting new
        /// buses.
        /// </summary>
        public bool BusesBlinkOverride { get; set; }

        public FaderChannelState DefaultState { get; set; }

        /// <summary>
        /// True while the snapshot_ready blink is shown. The two fields below hold the F1 state to
        /// restore once it ends.
        /// </summary>
        public bool F1BlinkOverride { get; set; }
        public ButtonLedState F1DefaultState { get; set; }
        public FModesButton F1DefaultMode { get; set; }
    }
}
