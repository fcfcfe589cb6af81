/*
 * Web surface given fader channels one at a time, plus an integer refresh value and a refresh
 * mode.
 */
using OxygenEngine.Model;
using OxygenProxy.Models;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IWebSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void AddFaderChannel(FaderChannel faderChannel);
        void SetWebSurfaceRefreshInternal(int value);
        void SetWebSurfaceRefreshMode(WebSurfaceMode mode);
    }
}
