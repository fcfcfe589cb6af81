/*
 * An outer band of the equalizer (bass, high) that can work as peak or as shelving filter; as
 * shelving filter its pass side (low or high) is given by BandPassMode.
 */
namespace OxygenEngine.Model.Eq
{
    public class EqPeakBandPassSettings : EqPeakSettings
    {
        public EqPeakBandPassSettings(IEqualizableMixerEntity parent) : base(parent)
        {
        }
    }
}
