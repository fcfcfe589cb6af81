/*
 * Connects an eight-strip X-Touch Extender MIDI controller to the mixing engine in both
 * directions. Engine calls (bus and PFL LEDs, fader levels, source gains, meters, names and
 * colours) are mapped from engine channel ids to surface channels 1–8 by the base class, then sent
 * to the device as ids built from a per-group base offset. Device events go the other way: fader,
 * knob, touch and button ids are turned back into surface and engine channels and passed to the
 * observer, cast to the observer interface each action needs. Per-channel display state is kept in
 * ChannelSourceAssignment so each change redraws both name lines and the colour together.
 * InitializeMidi and Initialize must both run before the device starts sending events, and touch
 * flags and recent knob-change times hold back engine feedback while the user is moving a control.
 */
using MidiDevices.Devices;
using MidiDevices.Devices.LaunchControl;
using MidiDevices.InterfaceWrapper;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Attributes;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Channel;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace OxygenEngine.Plugins.Surface
{
    [SurfaceDeviceName("X-Touch-Ext")]
    public class XTouchExtenderSurface : AbstractExternalSurface, IChBSurface, IGainChangerSurface, IBusSelectSurface, IBasicSurface, IInputSurface, IFaderBasicSurface, ISourceChannelSurface, ISourceChannelNameSurface, IChannelSourceVumeterSurface, IVuMeterSurface, IVuMeterManualRefreshSurface, ISourceSelectSurface, IF1Surface, ICustomColorSurface, IMidiSurface, IExternalSurface
    {
        /// <summary>
        /// Base ids of each eight-wide group; a strip's id in a group is base + surface channel −
        /// 1, so PFL on surface channel 3 is 32 + 3 − 1 = 34.
        /// </summary>
        private const int ChBButtonFirst = 0;
        private const int FButtonFirst = 8;
        private const int PgmButtonFirst = 16;
        private const int SubButtonFirst = 24;
        private const int PflButtonFirst = 32;
        private const int FaderControlFirst = 70;
        private const int KnobControlFirst = 80;
        /// <summary>
        /// Knob turns arrive on the same ids 80–87 that the knob LED rings are driven on.
        /// </summary>
        private const int KnobLedFirst = 80;
        private const int VumeterFirst = 90;
        /// <summary>
        /// Touch events report ids from 110, so surface channel = id − 110 + 1.
        /// </summary>
        private const int FaderTouchFirst = 110;

        private ISurfaceObserver observer;
        private XTouchExtenderDevice device;
        private ColorSettings colorSettings;
        /// <summary>
        /// Keyed by surface channel 1–8; true while the user holds or moves that fader, which stops
        /// SetFaderlevel from driving the motor.
        /// </summary>
        private Dictionary<int, bool> touchedFaders;
        /// <summary>
        /// Keyed by engine channel id; SetChannelSourceGain ignores engine gain updates for 1000 ms
        /// after the knob was last turned.
        /// </summary>
        private Dictionary<int, DateTime> sourceGainChangeTimes = new Dictionary<int, DateTime>();

        /// <summary>
        /// Lists the engine channels that show each meter, since several channels can share one
        /// active source; rebuilt in SetChannelActiveSource.
        /// </summary>
        protected Dictionary<VuMeter, List<int>> vuMeterChannelsRouting = new Dictionary<VuMeter, List<int>>();
        /// <summary>
        /// Keyed by engine channel id, not surface channel, so entries exist even for channels not
        /// currently shown on this surface.
        /// </summary>
        private Dictionary<int, ChannelSourceAssignment> channelsSourceAssignmentCache = new Dictionary<int, ChannelSourceAssignment>();
        private MidiDeviceData deviceData;

        private List<int> knobCache = new List<int>() {
            0, 0, 0, 0
        };

        private List<int> gainKnobCache = new List<int>() {
            0, 0, 0, 0, 0, 0, 0, 0
        };

        public XTouchExtenderSurface(MidiDeviceData devData)
        {
            // The base class uses this count when mapping engine channel ids onto surface
            // channels.
            surfaceChannelCount = 8;
            deviceData = devData;
        }

        public void InitializeMidi(string deviceName, IMidiInterface midiInterface)
        {
            // A failure to open the device is rethrown with a fixed label put before its message.
            try
            {
                device = new XTouchExtenderDevice(midiInterface, deviceName);
            }
            catch (Exception e)
            {
                throw new Exception("XTouchExtendedDevice " + e.Message);
            }

            // These handlers stay attached until Dispose removes them.
            device.ButtonPressed += Device_ButtonPressed;
            device.ControlChanged += Device_ControlChanged;
            device.FaderTouched += Device_FaderTouched;
            device.Reset();
        }

        /// <summary>
        /// Must run before the device sends events, because the event handlers read touchedFaders
        /// and the observer set here.
        /// </summary>
        public void Initialize(ISurfaceObserver observer)
        {
            touchedFaders = new Dictionary<int, bool>();
            for (int i = 1; i <= 8; i++)
                touchedFaders.Add(i, false);

            this.observer = observer;
        }

        protected override void ResetChannel(int channelId)
        {
            // The display call takes the 1-based surface channel; the decrement then gives the
            // 0-based offset for the button, knob, fader and meter groups.
            device.SetChannelDisplay(channelId, XTouchExtenderColor.Black, string.Empty, string.Empty);
            channelId--;
            device.SetButtonLed((XTouchExtenderButton)(FButtonFirst + channelId), XTouchExtenderButtonLedValue.Off);
            device.SetButtonLed((XTouchExtenderButton)(PgmButtonFirst + channelId), XTouchExtenderButtonLedValue.Off);
            device.SetButtonLed((XTouchExtenderButton)(SubButtonFirst + channelId), XTouchExtenderButtonLedValue.Off);
            device.SetButtonLed((XTouchExtenderButton)(PflButtonFirst + channelId), XTouchExtenderButtonLedValue.Off);
            device.SendKnobLedValue((XTouchExtenderKnobLed)(KnobLedFirst + channelId), 0);
            device.SendControlChange((XTouchExtenderControl)(FaderControlFirst + channelId), 0);
            device.SendChannelMeterValue((XTouchExtenderVumeter)(VumeterFirst + channelId), 0);
        }

        #region observer

        public void SetBusLed(int id, Bus bus, Source src, FaderChannelState value)
        {
            ButtonLedState state;
            Color c;
            // colorSettings must already be set through SetColorSettings; the colour it returns is
            // passed on but the device LEDs only take on, off or blink.
            colorSettings.GetBusLedColorAndState(this, src, value, false, out c, out state);

            SetBusButtonLed(id, bus.Guid, c, state);
        }

        public void SetBusButtonLed(int id, string busId, Color color, ButtonLedState ledState)
        {
            if (device == null)
                return;

            // The engine id is replaced by the surface channel; channels not on this surface are
            // skipped.
            if (!TryGetSurfaceChannelIdFromEngineId(id, out id))
                return;

            XTouchExtenderButtonLedValue ledValue = XTouchExtenderButtonLedValue.On;
            // Both blink speeds map to the single Blink value the device offers.
            if (ledState == ButtonLedState.blink || ledState == ButtonLedState.blink_fast)
                ledValue = XTouchExtenderButtonLedValue.Blink;
            else if (ledState == ButtonLedState.off)
                ledValue = XTouchExtenderButtonLedValue.Off;

            XTouchExtenderButton group = default(XTouchExtenderButton);
            // Only PGM and SUB have buttons on the strip; any other bus is ignored. For example
            // SUB on surface channel 2 lights 24 + 2 − 1 = 25.
            if (busId.Equals("PGM"))
                group = (XTouchExtenderButton)PgmButtonFirst;
            else if (busId.Equals("SUB"))
                group = (XTouchExtenderButton)SubButtonFirst;
            else
                return;

            device.SetButtonLed((XTouchExtenderButton)(id + (int)group - 1), ledValue);
        }

        public void SetFaderlevel(IGainChangerSurface sender, int channelIndex, double value)
        {
            if (device == null)
                return;

            if (!TryGetSurfaceChannelIdFromEngineId(channelIndex, out int id))
                return;

            // While the fader is touched, engine levels are not sent, so the motor does not pull
            // against the user's hand.
            if (touchedFaders.ContainsKey(id) && touchedFaders[id])
                return;

            device.SendControlChange((XTouchExtenderControl)(id + FaderControlFirst - 1), EngineHelper.GetFaderMidiValueFromdB(value));
        }

        /// <summary>
        /// These LED calls do nothing on this surface.
        /// </summary>
        public void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        { }

        public void SetOnStartButtonLed(int channelIndex, Color color, ButtonLedState value)
        { }

        public void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        { }

        public void SetFaderLedColor(int channelID, Color color)
        {
            // Updates the cached entry or creates one, then redraws the strip so the colour shows.
            if (channelsSourceAssignmentCache.TryGetValue(channelID, out var assignment))
                assignment.ChannelColor = color;
            else
            {
                assignment = new ChannelSourceAssignment() { ChannelColor = color };
                channelsSourceAssignmentCache[channelID] = assignment;
            }

            UpdateSourceDisplay(channelID);
        }

        public void SetChannelSourceGain(int channelId, double gain)
        {
            if (device == null)
                return;

            // The guard uses the engine id, matching the key Device_ControlChanged stores, and
            // must be checked before the id is mapped to a surface channel.
            if (sourceGainChangeTimes.ContainsKey(channelId) && (DateTime.UtcNow - sourceGainChangeTimes[channelId]).TotalMilliseconds < 1000)
                return;

            if (!TryGetSurfaceChannelIdFromEngineId(channelId, out channelId))
                return;

            // Maps −20..+20 dB to 0..127 and the cast truncates: 0 dB gives 20 × 127 / 40 = 63.5 →
            // 63, 10 dB gives 95.25 → 95, and −25 dB gives −15 which is clamped to 0.
            int midiValue = (int)((gain + 20) * 127 / 40);
            if (midiValue < 0)
                midiValue = 0;
            else if (midiValue > 127)
                midiValue = 127;
            device.SendKnobLedValue((XTouchExtenderKnobLed)(channelId + KnobLedFirst - 1), midiValue);
        }

        public void SetPflLed(int channelIndex, FaderChannelState value)
        {
            if (device == null)
                return;

            if (!TryGetSurfaceChannelIdFromEngineId(channelIndex, out channelIndex))
                return;

            XTouchExtenderButtonLedValue ledValue = XTouchExtenderButtonLedValue.On;
            // Only the off state darkens the PFL LED; every other state lights it.
            if (value == FaderChannelState.off)
                ledValue = XTouchExtenderButtonLedValue.Off;

            device.SetButtonLed((XTouchExtenderButton)(PflButtonFirst + channelIndex - 1), ledValue);
        }

        public void SetFButtonLed(int channelIndex, int buttonIndex, Source src, ButtonLedState enable, FModesButton buttonMode)
        {
            if (device == null)
                return;

            // Each strip has a single F button, so only button index 1 is shown.
            if (buttonIndex != 1)
                return;

            if (!TryGetSurfaceChannelIdFromEngineId(channelIndex, out channelIndex))
                return;

            XTouchExtenderButtonLedValue ledValue = XTouchExtenderButtonLedValue.On;
            if (enable == ButtonLedState.blink || enable == ButtonLedState.blink_fast)
                ledValue = XTouchExtenderButtonLedValue.Blink;
            else if (enable == ButtonLedState.off)
                ledValue = XTouchExtenderButtonLedValue.Off;

            device.SetButtonLed((XTouchExtenderButton)(FButtonFirst + channelIndex - 1), ledValue);
        }

        public virtual void SetChannelStateChange(int channelID, Source src, FaderChannelState channelState)
        { }

        public void SetVuMeterLevels(VuMeter sender, double levelL, double levelR)
        {
            if (device == null)
                return;

            // Meters with no channel routed to them on this surface are ignored.
            if (vuMeterChannelsRouting.TryGetValue(sender, out List<int> chs))
            {
                foreach (int i in chs)
                {
                    SetChannelVumeterLevels(i, levelL, levelR);
                }
            }
        }

        public void SetChannelVumeterLevels(int channelId, double valueL, double valueR)
        {
            // Left and right are averaged into the one strip meter with integer division, so 100
            // and 61 give 80.
            if (!TryGetSurfaceChannelIdFromEngineId(channelId, out int ch))
                return;
            int midiValueL = EngineHelper.GetVumeterMidiValueFromdB(valueL);
            int midiValueR = EngineHelper.GetVumeterMidiValueFromdB(valueR);
            device.SendChannelMeterValue((XTouchExtenderVumeter)(ch + VumeterFirst - 1), (midiValueL + midiValueR) / 2);
        }

        public List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode()
        {
            List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> result = new List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>>();
            // Every cached channel whose active source has a post-gain meter asks for that meter
            // at the low sample mode.
            foreach(var item in this.channelsSourceAssignmentCache.Values)
            {
                if (item.ActiveSource?.VuMeterPostGain == null)
                    continue;

                result.Add(new Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>(item.ActiveSource?.VuMeterPostGain, OxygenProtocolMultiFunctionSignalsSampleMode.low));
            }
            return result;
        }

        public void SetChannelActiveSource(int channelID, Source source)
        {
            // A source with no post-gain meter is ignored entirely, so the channel keeps its
            // previous active source and colour.
            if (source == null)
                return;
            if (source.VuMeterPostGain == null)
                return;

            if (channelsSourceAssignmentCache.TryGetValue(channelID, out var assignment))
                assignment.ActiveSource = source;
            else
            {
                assignment = new ChannelSourceAssignment() { ActiveSource = source };
                channelsSourceAssignmentCache[channelID] = assignment;
            }

            // The routing is rebuilt from the whole cache each time, so a channel that changed
            // source drops out of its old meter's list.
            vuMeterChannelsRouting.Clear();
            foreach (int ch in channelsSourceAssignmentCache.Keys)
            {
                if (channelsSourceAssignmentCache[ch].ActiveSource == null)
                    continue;

                var vum = channelsSourceAssignmentCache[ch].ActiveSource.VuMeterPostGain;
                if (vum == null)
                    continue;

                if (vuMeterChannelsRouting.ContainsKey(vum))
                    vuMeterChannelsRouting[vum].Add(ch);
                else
                    vuMeterChannelsRouting.Add(vum, new List<int>() { ch });
            }

            UpdateSourceDisplay(channelID);
        }

        public void SetChannelSourceA(int channelID, Source source)
        {
            // A null source passes a null name on to the cache.
            SetChannelSourceNameA(channelID, source?.DisplayName);
        }
        public void SetChannelSourceB(int channelID, Source source)
        {
            SetChannelSourceNameB(channelID, source?.DisplayName);
        }

        public void SetChannelSourceNameA(int channelID, string sourceName)
        {
            if (channelsSourceAssignmentCache.TryGetValue(channelID, out var assignment))
                assignment.SourceA = sourceName;
            else
            {
                assignment = new ChannelSourceAssignment() { SourceA = sourceName };
                channelsSourceAssignmentCache[channelID] = assignment;
            }

            UpdateSourceDisplay(channelID);
        }

        public void SetChannelSourceNameB(int channelID, string sourceName)
        {
            if (channelsSourceAssignmentCache.TryGetValue(channelID, out var assignment))
                assignment.SourceB = sourceName;
            else
            {
                assignment = new ChannelSourceAssignment() { SourceB = sourceName };
                channelsSourceAssignmentCache[channelID] = assignment;
            }

            UpdateSourceDisplay(channelID);
        }

        public override void ChannelRemove(int channelId)
        {
            // Channels never cached are not passed on to the base removal.
            if (!channelsSourceAssignmentCache.ContainsKey(channelId))
                return;
            channelsSourceAssignmentCache.Remove(channelId);
            base.ChannelRemove(channelId);
        }
        public void SetChBLed(int channelID, Source src, ButtonLedState ledState)
        {
            // Only the on state counts; blinking is stored as off.
            bool isOn = ledState == ButtonLedState.on;
            if (channelsSourceAssignmentCache.TryGetValue(channelID, out var assignment))
                assignment.ChB = isOn;
            else
            {
                assignment = new ChannelSourceAssignment() { ChB = isOn };
                channelsSourceAssignmentCache[channelID] = assignment;
            }

            UpdateSourceDisplay(channelID);
        }

        public void UpdateSourcesList(List<Source> inputs)
        { }

        /// <summary>
        /// Needed by SetBusLed and by UpdateSourceDisplay whenever a channel has a real active
        /// source.
        /// </summary>
        public void SetColorSettings(ColorSettings settings)
        {
            colorSettings = settings;
        }
        #endregion

        public override void ResetTimes()
        { }

        public override void Dispose()
        {
            // Handlers are removed before the device is disposed so no further events reach this
            // instance.
            if (device != null)
            {
                device.ButtonPressed -= Device_ButtonPressed;
                device.ControlChanged -= Device_ControlChanged;
                device.FaderTouched -= Device_FaderTouched;

                device.Dispose();
            }
        }

        public MidiDeviceData DeviceData => deviceData;

        #region device events
        private void Device_ControlChanged(object sender, XTouchExtenderControl control, int value)
        {
            // Fader moves on ids 70–77 also mark the fader touched, so engine feedback stays
            // blocked until a touch release clears the flag.
            if ((int)control >= FaderControlFirst && (int)control <= FaderControlFirst + 7)
            {
                int id = (int)control - FaderControlFirst + 1;
                if (touchedFaders.ContainsKey(id))
                    touchedFaders[id] = true;

                (observer as IBasicSurfaceObserver).FaderLevelChange(GetEngineChannelIdFromSurfaceId(id), EngineHelper.GetGaindBFromFaderMidiValue(value));
            }
            else if ((int)control >= KnobControlFirst && (int)control <= KnobControlFirst + 7)
            {
                int id = (int)control - KnobControlFirst + 1;
                // Inverse of the knob ring scaling: 0 → −20 dB, 127 → +20 dB, 64 → about 0.16 dB.
                // The time is stored before notifying the observer so the echoed gain is held
                // back.
                double gain = value * (40 / 127f) - 20f;
                int engineId = GetEngineChannelIdFromSurfaceId(id);
                sourceGainChangeTimes[engineId] = DateTime.UtcNow;
                (observer as IKnobChannelSurfaceObserver).KnobChannelGainChange(engineId, gain);
            }
        }

        private void Device_ButtonPressed(object sender, XTouchExtenderButton button, int value)
        {
            // Ranges are tested in order F, PGM, SUB, PFL and then ChB at ids 0–7, where the
            // surface channel is simply the id + 1.
            if ((int)button >= FButtonFirst && (int)button <= FButtonFirst + 7)
            {
                (observer as IF1SurfaceObserver).ButtonFPress(this, GetEngineChannelIdFromSurfaceId((int)button - FButtonFirst + 1), 1);
            }
            else if ((int)button >= PgmButtonFirst && (int)button <= PgmButtonFirst + 7)
            {
                (observer as IBusSelectSurfaceObserver).ButtonPgmPress(GetEngineChannelIdFromSurfaceId((int)button - PgmButtonFirst + 1));
            }
            else if ((int)button >= SubButtonFirst && (int)button <= SubButtonFirst + 7)
            {
                (observer as IBusSelectSurfaceObserver).ButtonSubPress(GetEngineChannelIdFromSurfaceId((int)button - SubButtonFirst + 1));
            }
            else if ((int)button >= PflButtonFirst && (int)button <= PflButtonFirst + 7)
            {
                (observer as IBasicSurfaceObserver).ButtonPflPress(GetEngineChannelIdFromSurfaceId((int)button - PflButtonFirst + 1));
            }
            else if ((int)button >= ChBButtonFirst && (int)button <= ChBButtonFirst + 7)
            {
                (observer as IChBSurfaceObserver).ButtonChBPress(GetEngineChannelIdFromSurfaceId((int)button + 1));
            }
        }

        private void Device_FaderTouched(object sender, XTouchExtenderControl control, bool value)
        {
            // No range check is made here; only ids 1–8 update a flag, but the observer is
            // notified for any id.
            int id = (int)control - FaderTouchFirst + 1;
            if (touchedFaders.ContainsKey(id))
                touchedFaders[id] = value;

            (observer as ITouchFadersSurfaceObserver).FaderTouched(GetEngineChannelIdFromSurfaceId(id), value);
        }
        #endregion

        private void UpdateSourceDisplay(int mixerChannelId)
        {
            if (device == null)
                return;

            if (!TryGetSurfaceChannelIdFromEngineId(mixerChannelId, out int surfaceChannelId))
                return;

            // A channel with no cached entry gets a blank black display.
            if (!channelsSourceAssignmentCache.TryGetValue(mixerChannelId, out var src))
            {
                device.SetChannelDisplay(surfaceChannelId, XTouchExtenderColor.Black, string.Empty, string.Empty);
                return;
            }

            string sourceNameA = src.SourceA;
            string sourceNameB = src.SourceB;
            Color c = Color.Red;

            // An active source other than SourceEmpty takes its colour from the colour settings
            // via its fader bar colour; otherwise the cached channel colour (white by default) is
            // used.
            if (src.ActiveSource != null && src.ActiveSource as SourceEmpty == null)
            {
                c = colorSettings.GetColor(this, src.ActiveSource.ColorFaderBar);
            }
            else
                c = src.ChannelColor;

            // The last two flags are always opposite values of ChB, so exactly one of them is set.
            device.SetChannelDisplay(surfaceChannelId, GetSurfaceColor(c), sourceNameA, sourceNameB, !src.ChB, src.ChB);
        }

        private string GetShortDisplayName(string sourceName)
        {
            if (sourceName.Length <= 7)
                return sourceName;

            string numberPart = string.Empty;
            for (int i = sourceName.Length - 1; i >= 0; i--)
            {
                string charPart = sourceName.Substring(i, 1);
                if (!int.TryParse(charPart, out int number))
                {
                    break;
                }
                numberPart = number.ToString() + numberPart;
            }

            if (string.IsNullOrEmpty(numberPart))
                return sourceName;

            string textPart = sourceName.Substring(0, 7 - numberPart.Length) + numberPart;

            return textPart;
        }

        private XTouchExtenderColor GetSurfaceColor(Color c)
        {
            XTouchExtenderColor surfaceColor = XTouchExtenderColor.White;
            // Exact black blanks the strip; colours with saturation at or below 0.3 show white.
            if (c == Color.Black)
                return XTouchExtenderColor.Black;

            float saturation = c.GetSaturation();
            if (saturation > 0.3)
            {
                float h = c.GetHue();
                // Hue bands in degrees: hue 30 gives red, 40 yellow, 180 cyan, 300 magenta; red
                // also covers 320 and up, wrapping round.
                if (h < 35 || h >= 320)
                    surfaceColor = XTouchExtenderColor.Red;
                else if (h >= 35 && h < 77)
                    surfaceColor = XTouchExtenderColor.Yellow;
                else if (h >= 77 && h < 160)
                    surfaceColor = XTouchExtenderColor.Green;
                else if (h >= 160 && h < 200)
                    surfaceColor = XTouchExtenderColor.Cyan;
                else if (h >= 200 && h < 270)
                    surfaceColor = XTouchExtenderColor.Blue;
                else if (h >= 270 && h < 320)
                    surfaceColor = XTouchExtenderColor.Magenta;
            }

            return surfaceColor;
        }
    }

    /// <summary>
    /// Per-engine-channel display state: both name lines, the active source, the fallback colour
    /// and the ChB flag, defaulting to empty names, white and false.
    /// </summary>
    class ChannelSourceAssignment
    {
        public string SourceA { get; set; } = string.Empty;
        public string SourceB { get; set; } = string.Empty;
        public Source ActiveSource { get; set; }
        public Color ChannelColor { get; set; } = Color.White;
        public bool ChB { get; set; } 
    }
}
