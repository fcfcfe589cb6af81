/*
 * Base surface contract: disposable, with resets for its times and its LEDs.
 */
using OxygenEngine.Plugins.Surface.Interfaces;
using System;
namespace OxygenEngine.Plugins
{
    public interface ISurface : IDisposable, IGainChangerSurface
    {
        void ResetTimes();
        void ResetLeds();
    }
}
