/*
 * VU meter surface that receives left and right levels for one channel ID.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IChannelSourceVumeterSurface : IVuMeterSurface, ISurface, IDisposable, IGainChangerSurface
    {
        void SetChannelVumeterLevels(int channelId, double valueL, double valueR);
    }
}
