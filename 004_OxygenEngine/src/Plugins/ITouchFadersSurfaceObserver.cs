/*
 * Receives fader touch and release as a bool for each channel id.
 */
namespace OxygenEngine.Plugins
{
    public interface ITouchFadersSurfaceObserver
    {
        void FaderTouched(int channelId, bool touch);
    }
}
