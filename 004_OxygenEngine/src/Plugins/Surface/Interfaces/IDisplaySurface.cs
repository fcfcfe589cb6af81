/*
 * Surface asked to refresh its display for another given surface.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IDisplaySurface : ISurface, IDisposable, IGainChangerSurface
    {
        void RefreshSurface(ISurface surface);
    }
}
