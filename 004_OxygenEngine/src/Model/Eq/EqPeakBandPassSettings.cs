/*
 * An outer band of the equalizer (bass, high) that can work as peak or as shelving filter.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Eq
{
    public class EqPeakBandPassSettings : EqPeakSettings
    {
        public EqPeakBandPassSettings(IEqualizableMixerEntity parent) : base(parent)
        {
        }

        [DisplayName("Mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public new EqBiquadMode Mode
        {
            get { return base.Mode; }
            set
            {
                if (base.Mode == value && Plugins.AbstractEngine.InstanceStateLoaded)
                    return;

                base.Mode = value;
                this.Apply("SetEqBandMode");
            }
        }

        [Browsable(false)]
        public new EqBandPassMode BandPassMode
        {
            get { return base.BandPassMode; }
            set { base.BandPassMode = value; }
        }
    }
}
