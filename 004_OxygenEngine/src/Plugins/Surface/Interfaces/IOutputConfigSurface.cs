/*
 * Surface receiving an output's gain as a Confirmed and an Instant variant, with the gain value
 * passed separately.
 */
using OxygenEngine.Model.Outputs;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IOutputConfigSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetOutputConfigGainConfirmed(Output output, double gainValue);
        void SetOutputConfigGainInstant(Output output, double gainValue);
    }
}
