/*
 * External surface with a settable channel ID offset and a channel removal call.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IExternalSurface : ISurface, IDisposable, IGainChangerSurface
    {
        int ChannelIdOffset { get; set; }
        void ChannelRemove(int channelID);
    }
}
