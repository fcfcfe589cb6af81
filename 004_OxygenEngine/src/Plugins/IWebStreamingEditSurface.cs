/*
 * Input surface pushed web streaming settings and status, parallel to the in/out streaming edit
 * surface.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Streaming;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IWebStreamingEditSurface : IInputSurface, IGainChangerSurface
    {
        void SetWebStreamingSettings(WebStreaming settings);
        void SetWebStreamingStatus(StreamingStatus status);
    }
}
