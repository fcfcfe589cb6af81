/*
 * A peaking band of the parametric equalizer: frequency, gain and Q, working while the owner's
 * equalizer is on. Every change is applied through the owner's ApplyEq and shown on the surfaces.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using System.ComponentModel;

namespace OxygenEngine.Model.Eq
{
    public class EqPeakSettings : AbstractMixerEntity, IEqBiQuadSettings
    {
        #region members

        /// <summary>
        /// The field is protected so that subclasses share the same owner. It can be null; Apply
        /// and Enabled handle that case.
        /// </summary>
        protected IEqualizableMixerEntity parent;
        private EqFreqValue frequency = EqFreqValue.khz1;
        private EqBiquadMode mode = EqBiquadMode.peak;

        #endregion

        #region constructors

        public EqPeakSettings(IEqualizableMixerEntity parent)
        {
            this.parent = parent;
            // Gain runs from -15 to +15 dB in 0.5 steps. Q runs from 0.1 to 10 in 0.1 steps and
            // starts at 0.7. The gain keeps a saved (confirmed) value and an instant value, which
            // are reached through GainValue and GainInstantValue.
            this.Gain = new RangeValue() { MinValue = -15, MaxValue = 15, Step = 0.5 };
            this.Q = new RangeValue() { MinValue = 0.1, MaxValue = 10, Step = 0.1, SavedValue = 0.7 };
            this.BandPassMode = EqBandPassMode.none;
        }

        #endregion

        #region properties

        [Browsable(false)]
        public RangeValue Gain { get; set; }

        [Browsable(false)]
        public RangeValue Q { get; set; }

        [JsonIgnore]
        [DisplayName("Gain (dB)")]
        [TypeConverter(typeof(EqPeakGainConverter))]
        public double GainValue
        {
            get { return this.Gain.SavedValue; }
            set
            {
                // While Gain.InstantSet is true, a confirmed value is applied even when it equals
                // the saved one. A drag that ends where it began is therefore still confirmed.
                // Otherwise an equal value is skipped only once the engine's state is loaded.
                if (!this.Gain.InstantSet && this.Gain.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.Gain.SavedValue = value;
                // The confirmed gain reaches the surfaces as "SetEqBandGainConfirmed", separate
                // from the live "SetEqBandGainInstant" updates.
                this.Apply("SetEqBandGainConfirmed");
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public double GainInstantValue
        {
            get { return this.Gain.InstantValue; }
            set
            {
                // The instant path has no loaded-state check. It skips only a repeat of the same
                // instant value while one is already set, so every new step of a live move is
                // applied and sent.
                if (this.Gain.InstantSet && this.Gain.InstantValue == value)
                    return;

                this.Gain.InstantValue = value;
                this.Apply("SetEqBandGainInstant");
            }
        }

        [JsonIgnore]
        [DisplayName("Q")]
        [TypeConverter(typeof(EqPeakQConverter))]
        public double QValue
        {
            get { return this.Q.SavedValue; }
            set
            {
                // Q, Frequency and Mode follow the same rule: an equal value is skipped only after
                // the engine's state is loaded. Each setter sends its own surface method name.
                if (this.Q.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.Q.SavedValue = value;
                this.Apply("SetEqBandQ");
            }
        }

        [DisplayName("Frequency")]
        [TypeConverter(typeof(EnumDescConverter))]
        public EqFreqValue Frequency
        {
            get { return this.frequency; }
            set
            {
                if (this.frequency == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.frequency = value;
                this.Apply("SetEqBandFreq");
            }
        }

        /// <summary>
        /// The band works while the equalizer of its owner is on
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public override bool Enabled
        {
            // Worked cases: with no owner, or an owner without an Eq, the band counts as enabled.
            // Otherwise it follows Eq.Enable. The value stored through the setter is not read
            // here.
            get { return this.parent == null || this.parent.Eq == null || this.parent.Eq.Enable; }
            set { base.Enabled = value; }
        }

        [DisplayName("Mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public EqBiquadMode Mode
        {
            get { return this.mode; }
            set
            {
                if (this.mode == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.mode = value;
                this.Apply("SetEqBandMode");
            }
        }

        [Browsable(false)]
        public EqBandPassMode BandPassMode { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// The order is owner first, so the engine gets the new coefficients, then a broadcast to
        /// the surfaces. It is protected and shared with subclasses.
        /// </summary>
        protected void Apply(string surfaceMethod)
        {
            if (this.parent != null)
                this.parent.ApplyEq();

            SurfaceManager.Instance.InvokeMethod(surfaceMethod, this);
        }

        /// <summary>
        /// Only the saved gain and Q are copied; instant values are not. Fields are written
        /// directly, bypassing the setters, so a single Apply covers the whole copy.
        /// </summary>
        public virtual void CopyFrom(IEqBiQuadSettings settings)
        {
            EqPeakSettings other = settings as EqPeakSettings;
            if (other == null)
                return;

            this.Gain.SavedValue = other.Gain.SavedValue;
            this.Q.SavedValue = other.Q.SavedValue;
            this.frequency = other.Frequency;
            this.mode = other.Mode;
            this.BandPassMode = other.BandPassMode;
            this.Apply("SetEqBandGainConfirmed");
        }

        /// <summary>
        /// Equality covers the saved gain and Q, frequency, mode and band-pass mode. Instant gain
        /// values are ignored, and a null or non-peak setting gives false.
        /// </summary>
        public virtual bool CompareTo(IEqBiQuadSettings settings)
        {
            EqPeakSettings other = settings as EqPeakSettings;
            if (other == null)
                return false;

            return this.Gain.SavedValue == other.Gain.SavedValue && this.Q.SavedValue == other.Q.SavedValue &&
                this.Frequency == other.Frequency && this.Mode == other.Mode && this.BandPassMode == other.BandPassMode;
        }

        /// <summary>
        /// Sends the four values to the one given surface, for example when a surface needs
        /// redrawing, without re-applying the owner's EQ.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetEqBandGainConfirmed", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetEqBandQ", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetEqBandFreq", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetEqBandMode", this);
        }

        #endregion
    }
}
