/*
 * Channel surface shown fader channel status, virtual channel enable and remote client connection;
 * the SortedDictionary hands channels over in ascending integer key order.
 */
using OxygenEngine.Model;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IVirtualChannelsStatusSurface : IChannelSurface, ISurface, IDisposable, IGainChangerSurface
    {
        void SetFaderChannelStatus(SortedDictionary<int, FaderChannel> faderChannels);
        void SetVirtualChannels(bool enable);
        void SetRemoteClientsStatus(bool connected);
    }
}
