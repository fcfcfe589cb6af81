/*
 * Surface switched in or out of test mode.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ITestModeSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetTestMode(bool value);
    }
}
