/*
 * Source settings surface receiving gain and BalPan values for a source, each as a Confirmed and
 * an Instant variant.
 */
using OxygenEngine.Model.Sources;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Sources
{
    public interface ISourceConfigSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetSourceConfigGainConfirmed(Source source, double value);
        void SetSourceConfigGainInstant(Source source, double value);
        void SetSourceConfigBalPanConfirmed(Source source, double value);
        void SetSourceConfigBalPanInstant(Source source, double value);
    }
}
