/*
 * Observer for F button events; only presses carry the sending surface.
 */
namespace OxygenEngine.Plugins.Surface.Interfaces.Channel
{
    public interface IF1SurfaceObserver
    {
        void ButtonFPress(ISurface sender, int chIndex, int buttonIndex);
        void ButtonFRelease(int chIndex, int buttonIndex);
    }
}
