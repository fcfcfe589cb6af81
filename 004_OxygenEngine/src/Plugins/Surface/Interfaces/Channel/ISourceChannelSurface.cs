/*
 * Surface that receives a gain value for a channel given by ID.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Channel
{
    public interface ISourceChannelSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetChannelSourceGain(int channelId, double gain);
    }
}
