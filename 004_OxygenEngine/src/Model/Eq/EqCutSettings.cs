/*
 * Low / high cut filter of the equalizer: enabled always, never, or together with the equalizer.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using System.ComponentModel;

namespace OxygenEngine.Model.Eq
{
    public class EqCutSettings : AbstractMixerEntity, IEqBiQuadSettings
    {
        /// <summary>
        /// The owner can be null; Apply and the Enabled getter both check for it before touching
        /// it.
        /// </summary>
        private IEqualizableMixerEntity parent;
        private EqFreqValue frequency;
        /// <summary>
        /// Starts off, so Enabled reads false until a mode is chosen.
        /// </summary>
        private EqCutEnableMode enableMode = EqCutEnableMode.off;

        public EqCutSettings(IEqualizableMixerEntity parent)
        {
            this.parent = parent;
        }

        [DisplayName("Enable")]
        [TypeConverter(typeof(EnumDescConverter))]
        public EqCutEnableMode EnableMode
        {
            get { return this.enableMode; }
            set
            {
                // An equal value is skipped only once the engine's state is loaded. Before that,
                // even an unchanged value goes through Apply and reaches the owner and the
                // surfaces.
                if (this.enableMode == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.enableMode = value;
                // Apply first has the owner apply its EQ again, then broadcasts this setting to
                // the surfaces under the given method name.
                this.Apply("SetEqCutEnable");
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
                this.Apply("SetEqCutFreq");
            }
        }

        [Browsable(false)]
        public EqBandPassMode BandPassMode { get; set; }

        /// <summary>
        /// The filter works when always on, or when on with the equalizer and the equalizer is on
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public override bool Enabled
        {
            get
            {
                // Worked cases: always_on gives true whatever the owner does. on_eq_on with an
                // owner whose Eq.Enable is false gives false. on_eq_on with no owner or no Eq also
                // gives false, unlike EqPeakSettings, where a missing owner means enabled. Any
                // other mode gives false.
                if (this.enableMode == EqCutEnableMode.always_on)
                    return true;
                if (this.enableMode == EqCutEnableMode.on_eq_on)
                    return this.parent != null && this.parent.Eq != null && this.parent.Eq.Enable;
                return false;
            }
            // The setter stores into the base class, but the getter above derives its answer from
            // enableMode and the owner's EQ, not from that stored value.
            set { base.Enabled = value; }
        }

        private void Apply(string surfaceMethod)
        {
            if (this.parent != null)
                this.parent.ApplyEq();

            SurfaceManager.Instance.InvokeMethod(surfaceMethod, this);
        }

        public void CopyFrom(IEqBiQuadSettings settings)
        {
            EqCutSettings other = settings as EqCutSettings;
            // A settings object of another type is ignored silently and nothing is applied.
            if (other == null)
                return;

            // The fields are written directly, not through the property setters, so the owner's EQ
            // is applied once for the whole copy instead of once per value.
            this.enableMode = other.EnableMode;
            this.frequency = other.Frequency;
            this.BandPassMode = other.BandPassMode;
            this.Apply("SetEqCutEnable");
        }

        public bool CompareTo(IEqBiQuadSettings settings)
        {
            EqCutSettings other = settings as EqCutSettings;
            // A null settings object or one of another type compares as not equal.
            return other != null && other.EnableMode == this.EnableMode && other.Frequency == this.Frequency && other.BandPassMode == this.BandPassMode;
        }

        /// <summary>
        /// Unlike Apply, this sends to the one given surface only and does not re-apply the owner's
        /// EQ. It is used to redraw the current values.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetEqCutEnable", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetEqCutFreq", this);
        }
    }
}
