/*
 * Surface given a touch state for each channel fader.
 */
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface ITouchFadersSurface : ISurface, IGainChangerSurface
    {
        void SetFaderTouchState(int channelIndex, bool touch);
    }
}
