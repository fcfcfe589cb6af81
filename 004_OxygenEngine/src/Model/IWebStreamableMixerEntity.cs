/*
 * A mixer entity with web streaming settings and a current StreamingStatus; ApplyWebStreaming
 * pushes the settings.
 */
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Model.Streaming;

namespace OxygenEngine.Model
{
    public interface IWebStreamableMixerEntity : IMixerEntity
    {
        WebStreaming WebStreamingSettings { get; set; }
        StreamingStatus StreamingStatus { get; set; }
        void ApplyWebStreaming();
    }
}
