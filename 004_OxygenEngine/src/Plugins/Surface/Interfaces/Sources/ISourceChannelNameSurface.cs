/*
 * Surface setting the A and B source names shown for a channel ID.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Sources
{
    public interface ISourceChannelNameSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetChannelSourceNameA(int channelID, string sourceName);
        void SetChannelSourceNameB(int channelID, string sourceName);
    }
}
