/*
 * Declares calls that push a SourceTelBt's TX gain to a surface, in Confirmed and Instant forms.
 */
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Surface.Interfaces.Sources
{
    public interface ISourceTelBtConfigSurface : ISourceConfigSurface, IGainChangerSurface
    {
        void SetSourceConfigGainTXConfirmed(SourceTelBt source, double value);
        void SetSourceConfigGainTXInstant(SourceTelBt source, double value);
    }
}
