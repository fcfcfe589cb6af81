/*
 * Surface given the URL of the streaming monitor.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IStreamingStatusSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetStreamingMonitorURL(string url);
    }
}
