/*
 * Receives a press to start in/out streaming with the given settings.
 */
using OxygenEngine.Model.Streaming;

namespace OxygenEngine.Plugins
{
    public interface IInOutStreamingEditSurfacObserver : ISurfaceObserver
    {
        void InOutStreamingStartPress(InOutStreaming settings);
    }
}
