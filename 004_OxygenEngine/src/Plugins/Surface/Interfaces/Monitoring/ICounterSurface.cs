/*
 * Surface told whether a counter is running and its time, for a StudioControlRoomValue.
 */
using OxygenEngine.Model.Sources;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Monitoring
{
    public interface ICounterSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetCounterRunning(StudioControlRoomValue stcr, bool running, TimeSpan time);
    }
}
