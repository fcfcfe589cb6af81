/*
 * Contract for a mixer entity that holds in/out streaming settings and status and can apply them.
 */
namespace OxygenEngine.Model.Streaming
{
    public interface IInOutStreamableMixerEntity
    {
        InOutStreaming InOutStreamingSettings { get; set; }
        StreamingStatus InOutStreamingStatus { get; set; }
        void ApplyInOutStreaming();
    }
}
