/*
 * Surface told, per channel ID, whether source selection on that channel is in progress.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Channel
{
    public interface IChannelKnobSourceSelectSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void ChannelSourceSelecting(bool selecting, int channelId);
    }
}
