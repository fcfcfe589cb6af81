/*
 * Input surface for EQ editing. It is sent the EQ enable state, then the gain, Q, frequency and
 * mode of each peak band, and the enable and frequency of each cut filter. Band gain has two
 * setters, one instant and one confirmed.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IEqEditSurface : IInputSurface, IGainChangerSurface
    {
        void SetEqEnableLed(EqSettings eq, bool enable);
        void SetEqBandGainConfirmed(EqPeakSettings settings);
        void SetEqBandGainInstant(EqPeakSettings settings);
        void SetEqBandQ(EqPeakSettings settings);
        void SetEqBandFreq(EqPeakSettings settings);
        void SetEqBandMode(EqPeakSettings settings);
        void SetEqCutEnable(EqCutSettings settings);
        void SetEqCutFreq(EqCutSettings settings);
    }
}
