/*
 * Surface told to refresh all channels given a count, refresh one channel, or remove one.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IChannelSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void RefreshChannels(int channelCount);
        void RefreshChannel(int channelId);
        void RemoveChannel(int channelId);
    }
}
