/*
 * Observer told when a channel's A source changes, by integer channel ID, or when a bus output
 * changes, by string bus ID.
 */
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;
using System;

namespace OxygenEngine.Plugins.Sources
{
    public interface ISourceOutputSelectSurfaceObserver : ISurfaceObserver, IDisposable
    {
        void ChannelSourceAChanged(int channelID, Source source);
        void BusOutputChanged(string busID, Output output);
    }
}
