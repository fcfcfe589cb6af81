/*
 * Surface told to set its network configuration; the call takes no arguments.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Settings
{
    public interface ISystemStatusSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetNetworkConfig();
    }
}
