/*
 * Colours and dimmers of the surface lights. Mixer colours map to RGB (four of them are custom
 * colours set by the user); button, fader and LED-meter brightness follow their dimmers (dB, 0 = full), lowered
 * further while energy saving is active. The led helpers give the colour and state of the on/start,
 * PFL, bus and jingle buttons for a channel state. Web surfaces get their own colour rendering.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Surface;
using System;
using System.ComponentModel;
using System.Drawing;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// Colour changes raise FullChannelsRefresh. The button dimmer raises ChannelsButtonColorEdit
    /// and a full refresh, while the fader dimmer raises FaderColorEdit only. The LED meter dimmer
    /// bypasses the events and goes straight to the surfaces.
    /// </summary>
    public class ColorSettings : AbstractMixerEntity
    {
        #region delegates and events

        public delegate void ColorEditDelegate();

        /// <summary>
        /// Raised only by the button dimmer setter, before the full refresh.
        /// </summary>
        public event ColorEditDelegate ChannelsButtonColorEdit;
        public event ColorEditDelegate FaderColorEdit;
        /// <summary>
        /// Raised through FullSurfaceRefresh after a colour, a custom colour or the button dimmer
        /// changes.
        /// </summary>
        public event ColorEditDelegate FullChannelsRefresh;

        #endregion

        #region members

        /// <summary>
        /// Linear brightness of an on_dim LED relative to a fully lit one, multiplied by the dimmer
        /// factor.
        /// </summary>
        private const double DimLevelFactor = 0.3;

        private MixerColor menuColor = MixerColor.white;
        private MixerColor hdpColor = MixerColor.green;
        private MixerColor spkColor = MixerColor.yellow;
        private MixerColor smartKeyColor = MixerColor.cyan;

        /// <summary>
        /// Kept as ARGB integers so they serialise as plain numbers; entries 0 to 3 back color_1 to
        /// color_4.
        /// </summary>
        private int[] customColors = new int[]
        {
            Color.Orange.ToArgb(), Color.Purple.ToArgb(), Color.HotPink.ToArgb(), Color.SkyBlue.ToArgb()
        };

        #endregion

        #region constructors

        public ColorSettings()
        {
            this.name = "COLORS";
            this.guid = "COLORS";
            // Dimmers run from -40 to 0 dB, and 0 means full brightness. GetDimmerFactor turns
            // them into 10^(dB/20), so -40 dB gives 0.01.
            this.ButtonDimmer = new RangeValue() { MinValue = -40, MaxValue = 0, Step = 1, SavedValue = 0 };
            this.FaderDimmer = new RangeValue() { MinValue = -40, MaxValue = 0, Step = 1, SavedValue = 0 };
            this.VuMeterDimmer = new RangeValue() { MinValue = -40, MaxValue = 0, Step = 1, SavedValue = 0 };
        }

        #endregion

        #region properties

        [JsonIgnore]
        [Browsable(false)]
        public DisplaySettings DisplaySettings { get; set; }

        [DisplayName("Menu color")]
        [TypeConverter(typeof(EnumDescConverter))]
        public MixerColor MenuColor
        {
            get { return this.menuColor; }
            // SetColor refreshes the surfaces only when the colour really changes.
            set { this.SetColor(ref this.menuColor, value); }
        }

        [DisplayName("Headphones color")]
        [TypeConverter(typeof(EnumDescConverter))]
        public MixerColor HdpColor
        {
            get { return this.hdpColor; }
            set { this.SetColor(ref this.hdpColor, value); }
        }

        [DisplayName("Speaker color")]
        [TypeConverter(typeof(EnumDescConverter))]
        public MixerColor SpkColor
        {
            get { return this.spkColor; }
            set { this.SetColor(ref this.spkColor, value); }
        }

        [DisplayName("Smart key color")]
        [TypeConverter(typeof(EnumDescConverter))]
        public MixerColor SmartKeyColor
        {
            get { return this.smartKeyColor; }
            set { this.SetColor(ref this.smartKeyColor, value); }
        }

        [Browsable(false)]
        public RangeValue ButtonDimmer { get; set; }

        [Browsable(false)]
        public RangeValue FaderDimmer { get; set; }

        [Browsable(false)]
        public RangeValue VuMeterDimmer { get; set; }

        [JsonIgnore]
        [DisplayName("Button dimmer")]
        [TypeConverter(typeof(DimmerConverter))]
        public double ButtonDimmerValue
        {
            get { return this.ButtonDimmer.SavedValue; }
            set
            {
                // Unchanged values are skipped so the channels are not repainted for nothing.
                if (this.ButtonDimmer.SavedValue == value)
                    return;

                this.ButtonDimmer.SavedValue = value;
                this.ChannelsButtonColorEdit?.Invoke();
                this.FullSurfaceRefresh();
            }
        }

        [JsonIgnore]
        [DisplayName("Fader dimmer")]
        [TypeConverter(typeof(DimmerConverter))]
        public double FaderDimmerValue
        {
            get { return this.FaderDimmer.SavedValue; }
            set
            {
                if (this.FaderDimmer.SavedValue == value)
                    return;

                this.FaderDimmer.SavedValue = value;
                // Only the fader colours are repainted; there is no full refresh.
                this.FaderColorEdit?.Invoke();
            }
        }

        [JsonIgnore]
        [DisplayName("Led meter dimmer")]
        [TypeConverter(typeof(DimmerConverter))]
        public double VuMeterDimmerValue
        {
            get { return this.VuMeterDimmer.SavedValue; }
            set
            {
                // No change check: every assignment, CopyFrom included, pushes the value to all
                // surfaces.
                this.VuMeterDimmer.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetVumeterDimmerValue", value);
            }
        }

        /// <summary>
        /// Button dimmer applied while energy saving is active (0 = not active)
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public double ButtonDimmerValueSaveEnergy { get; set; }

        /// <summary>
        /// Fader dimmer applied while energy saving is active (0 = not active)
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public double FaderDimmerValueSaveEnergy { get; set; }

        /// <summary>
        /// RGB of the custom colours COLOR-1 .. COLOR-4
        /// </summary>
        [Browsable(false)]
        public int[] CustomColors
        {
            // The live array is returned, so callers can change entries without any refresh.
            get { return this.customColors; }
            set
            {
                // Arrays that are null or not four long are ignored and the current colours stay.
                // Accepting an array does not refresh the surfaces.
                if (value != null && value.Length == this.customColors.Length)
                    this.customColors = value;
            }
        }

        #endregion

        #region colors

        /// <summary>
        /// Custom colour 1 .. 4
        /// </summary>
        public Color GetCustomColor(int index)
        {
            // The index is 1-based: 1 reads entry 0, and 0 or 5 throws IndexOutOfRangeException.
            return Color.FromArgb(this.customColors[index - 1]);
        }

        public void SetCustomColor(int index, Color color)
        {
            // Alpha is forced to 255, so a translucent colour is stored opaque.
            this.customColors[index - 1] = Color.FromArgb(255, color.R, color.G, color.B).ToArgb();
            this.FullSurfaceRefresh();
        }

        public Color ToColor(MixerColor color)
        {
            switch (color)
            {
                case MixerColor.red: return Color.Red;
                case MixerColor.blue: return Color.Blue;
                // MixerColor.green maps to Lime (0,255,0), not Color.Green (0,128,0).
                case MixerColor.green: return Color.Lime;
                case MixerColor.yellow: return Color.Yellow;
                case MixerColor.cyan: return Color.Cyan;
                case MixerColor.magenta: return Color.Magenta;
                case MixerColor.white: return Color.White;
                case MixerColor.color_1: return this.GetCustomColor(1);
                case MixerColor.color_2: return this.GetCustomColor(2);
                case MixerColor.color_3: return this.GetCustomColor(3);
                case MixerColor.color_4: return this.GetCustomColor(4);
                // Unknown values come out black, which reads as unlit.
                default: return Color.Black;
            }
        }

        public Color GetColor(ISurface surface, MixerColor color)
        {
            // Full brightness, scaled only by the button dimmer.
            return this.GetColor(surface, ToColor(color), 1, DimmerType.button);
        }

        public Color GetColor(ISurface surface, MixerColor color, double dimming, DimmerType type)
        {
            return this.GetColor(surface, ToColor(color), dimming, type);
        }

        public Color GetColor(ISurface surface, MixerColor color, ButtonLedState state)
        {
            return this.GetColor(surface, ToColor(color), state);
        }

        public Color GetColor(ISurface surface, Color color, ButtonLedState state)
        {
            // Off is black whatever the colour. on_dim uses 0.3, and on and blink use full level.
            if (state == ButtonLedState.off)
                return Color.Black;

            return this.GetColor(surface, color, state == ButtonLedState.on_dim ? DimLevelFactor : 1, DimmerType.button);
        }

        /// <summary>
        /// Colour of an F button: the source colour when the button has no function, else the menu colour
        /// </summary>
        public Color GetColor(ISurface surface, FModesButton buttonMode, ButtonLedState state, MixerColor sourceColor)
        {
            // For example, a button with no function on a red channel lights red; any other
            // function lights the menu colour.
            return this.GetColor(surface, buttonMode == FModesButton.none ? sourceColor : this.menuColor, state);
        }

        private Color GetColor(ISurface surface, Color color, double dimming, DimmerType type)
        {
            // Web surfaces get only the state dimming, so the dimmers and energy saving leave them
            // unchanged.
            double factor = dimming * this.GetDimmerFactor(type);
            if (surface is OxygenWebSurface)
                return EngineHelper.GetColorWeb(color, dimming);

            return EngineHelper.GetColor(color, factor);
        }

        /// <summary>
        /// Linear brightness of a dimmer (dB, 0 = full), energy saving included
        /// </summary>
        private double GetDimmerFactor(DimmerType type)
        {
            double db = 0;
            switch (type)
            {
                case DimmerType.button:
                    // The darker of the two values wins. For example, a dimmer of -10 with energy
                    // saving at -30 gives -30 dB, a factor of about 0.032. With energy saving at 0
                    // and a dimmer of 0 or below, the dimmer alone applies.
                    db = Math.Min(this.ButtonDimmer.SavedValue, this.ButtonDimmerValueSaveEnergy);
                    break;
                case DimmerType.fader:
                    db = Math.Min(this.FaderDimmer.SavedValue, this.FaderDimmerValueSaveEnergy);
                    break;
                case DimmerType.vumeter:
                    // The LED meter dimmer has no energy-saving value.
                    db = this.VuMeterDimmer.SavedValue;
                    break;
            }
            // dB to linear: -20 dB gives 0.1 and 0 dB gives 1. An unknown type stays at 0 dB,
            // which is full brightness.
            return Math.Pow(10, db / 20.0);
        }

        #endregion

        #region leds

        public void GetOnStartColorAndState(ISurface surface, Source src, FaderChannelState value, out Color color, out ButtonLedState state)
        {
            this.GetOnStartColorAndState(surface, src, value, out color, out state, true);
        }

        /// <summary>
        /// On/start button: lit when the channel is active, dim when warm, off otherwise
        /// </summary>
        public void GetOnStartColorAndState(ISurface surface, Source src, FaderChannelState value, out Color color, out ButtonLedState state, bool applyDimmer)
        {
            // Blink needs the value to equal snapshot_ready, and it is tested inside the active
            // branch. It therefore applies only if snapshot_ready carries the active bit; any
            // other active state is fully lit.
            if ((value & FaderChannelState.active) != 0)
                state = value == FaderChannelState.snapshot_ready ? ButtonLedState.blink : ButtonLedState.on;
            else if ((value & (FaderChannelState.warm_under | FaderChannelState.warm_over)) != 0)
                state = ButtonLedState.on_dim;
            else
                state = ButtonLedState.off;

            // Without a source, the menu colour is used.
            color = this.GetLedColor(surface, src != null ? src.ColorButton : this.menuColor, state, applyDimmer);
        }

        public void GetPFLColor(ISurface surface, FaderChannelState value, out Color color, out ButtonLedState state)
        {
            // Any state but off lights the PFL button yellow at full level.
            state = value == FaderChannelState.off ? ButtonLedState.off : ButtonLedState.on;
            color = this.GetColor(surface, MixerColor.yellow, state);
        }

        public void GetBusLedColorAndState(ISurface surface, Source src, FaderChannelState value, bool blinkOverride, out Color color, out ButtonLedState state)
        {
            this.GetBusLedColorAndState(surface, src, value, blinkOverride, out color, out state, true);
        }

        /// <summary>
        /// Bus button: off when the channel is not routed to the bus, lit when routed and active, dim otherwise
        /// </summary>
        public void GetBusLedColorAndState(ISurface surface, Source src, FaderChannelState value, bool blinkOverride, out Color color, out ButtonLedState state, bool applyDimmer)
        {
            // The check order matters: off beats blinkOverride, and blinkOverride beats the active
            // state.
            if (value == FaderChannelState.off)
                state = ButtonLedState.off;
            else if (blinkOverride)
                state = ButtonLedState.blink;
            else if ((value & FaderChannelState.active) != 0)
                state = ButtonLedState.on;
            else
                state = ButtonLedState.on_dim;

            color = this.GetLedColor(surface, src != null ? src.ColorButton : this.menuColor, state, applyDimmer);
        }

        public void GetJingleLedColorAndState(ISurface surface, AudioTrack track, out Color color, out ButtonLedState state)
        {
            // A null track is treated as no media, so the button is off and black.
            switch (track != null ? track.State : TrackState.no_media)
            {
                case TrackState.playing:
                    state = ButtonLedState.on;
                    color = this.GetColor(surface, MixerColor.green, state);
                    break;
                case TrackState.ready:
                    state = ButtonLedState.on_dim;
                    // A ready track glows dim in the menu colour; a playing one is full green.
                    color = this.GetColor(surface, this.menuColor, state);
                    break;
                case TrackState.error:
                    state = ButtonLedState.blink;
                    color = this.GetColor(surface, MixerColor.red, state);
                    break;
                default:
                    state = ButtonLedState.off;
                    color = Color.Black;
                    break;
            }
        }

        private Color GetLedColor(ISurface surface, MixerColor mixerColor, ButtonLedState state, bool applyDimmer)
        {
            if (state == ButtonLedState.off)
                return Color.Black;

            double dim = state == ButtonLedState.on_dim ? DimLevelFactor : 1;
            // Without the dimmer, the web-style colour is returned for any surface, with the state
            // dimming only.
            if (!applyDimmer)
                return EngineHelper.GetColorWeb(ToColor(mixerColor), dim);

            return this.GetColor(surface, ToColor(mixerColor), dim, DimmerType.button);
        }

        #endregion

        #region methods

        /// <summary>
        /// Repaint every channel of the surfaces with the current colours
        /// </summary>
        public void FullSurfaceRefresh()
        {
            // Does nothing when no handler is attached.
            this.FullChannelsRefresh?.Invoke();
        }

        private void SetColor(ref MixerColor field, MixerColor value)
        {
            // Equal values return early, so no repaint is triggered.
            if (field == value)
                return;

            field = value;
            this.FullSurfaceRefresh();
        }

        public void CopyFrom(ColorSettings settings)
        {
            if (settings == null)
                return;

            // Fields are set directly, so the colours raise no refresh events. The custom colours
            // are cloned so the two settings do not share one array. The settings' CustomColors
            // and dimmers must not be null.
            this.menuColor = settings.MenuColor;
            this.hdpColor = settings.HdpColor;
            this.spkColor = settings.SpkColor;
            this.smartKeyColor = settings.SmartKeyColor;
            this.CustomColors = (int[])settings.CustomColors.Clone();
            this.ButtonDimmer.SavedValue = settings.ButtonDimmer.SavedValue;
            this.FaderDimmer.SavedValue = settings.FaderDimmer.SavedValue;
            // Unlike the other dimmers, this goes through the property and so is pushed to the
            // surfaces.
            this.VuMeterDimmerValue = settings.VuMeterDimmer.SavedValue;
        }

        #endregion
    }
}
