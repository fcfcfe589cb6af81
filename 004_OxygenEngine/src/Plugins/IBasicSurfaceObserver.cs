/*
 * Receives channel input from a surface. On/start and PFL presses each have an overload that
 * carries a forced state. Fader level changes have an overload that also names the
 * IGainChangerSurface that sent them.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IBasicSurfaceObserver : ISurfaceObserver
    {
        void ButtonOnStartPress(int channelId);
        void ButtonOnStartPress(int channelId, bool forcedState);
        void ButtonPflPress(int channelId);
        void ButtonPflPress(int channelId, bool forcedState);

        void FaderLevelChange(int channelId, double value);

        void FaderLevelChange(IGainChangerSurface sender, int channelId, double value);
    }
}
