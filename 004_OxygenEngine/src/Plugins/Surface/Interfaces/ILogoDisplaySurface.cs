/*
 * Surface asked to refresh the logo it shows.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ILogoDisplaySurface : ISurface, IDisposable, IGainChangerSurface
    {
        void RefreshLogo();
    }
}
