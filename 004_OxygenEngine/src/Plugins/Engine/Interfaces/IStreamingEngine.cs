/*
 * Declares the streaming side of an engine: a flag for streaming-only initialization, applying web
 * or in/out streaming to a bus, and adding, removing or reconnecting HTTP streaming sources.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using System;

namespace OxygenEngine.Plugins.Engine.Interfaces
{
    public interface IStreamingEngine : IEngine, IDisposable
    {
        bool InitStreamingOnly { get; set; }
        void ApplyWebStreaming(IWebStreamableMixerEntity bus);
        void ApplyInOutStreaming(BusNMinusOne bus);
        void AddStreamingSource();
        void AddStreamingSource(SourceHttpStreaming source);
        void RemoveStreamingSource(SourceHttpStreaming source);
        void ReconnectStreamingSource(SourceHttpStreaming source);
    }
}
