/*
 * Surface that is switched in or out of debug mode.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IDebugModeSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetDebugMode(bool value);
    }
}
