/*
 * Input surface that is pushed in/out streaming settings and status, the same InOutStreaming and
 * StreamingStatus types that IInOutStreamableMixerEntity holds.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Streaming;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IInOutStreamingEditSurface : IInputSurface, IGainChangerSurface
    {
        void SetInOutStreamingSettings(InOutStreaming settings);
        void SetInOutStreamingStatus(StreamingStatus status);
    }
}
