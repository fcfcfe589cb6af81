/*
 * Declares calls that tell a surface each channel's A and B sources, which source is active, and
 * the list of available sources.
 */
using OxygenEngine.Model.Sources;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Surface.Interfaces.Sources
{
    public interface ISourceSelectSurface : IInputSurface, IGainChangerSurface
    {
        void SetChannelSourceA(int channelID, Source source);
        void SetChannelSourceB(int channelID, Source source);
        void SetChannelActiveSource(int channelID, Source source);

        void UpdateSourcesList(List<Source> sources);
    }
}
