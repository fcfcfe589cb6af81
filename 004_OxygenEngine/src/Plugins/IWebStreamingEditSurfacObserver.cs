/*
 * Receives a press to start web streaming with the given settings.
 */
using OxygenEngine.Model.Streaming;

namespace OxygenEngine.Plugins
{
    public interface IWebStreamingEditSurfacObserver : ISurfaceObserver
    {
        void WebStreamingStartPress(WebStreaming settings);
    }
}
