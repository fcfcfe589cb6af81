/*
 * Surface whose ChB LED is set for each index from a source and a ButtonLedState.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IChBSurface : ISurface, IGainChangerSurface
    {
        void SetChBLed(int index, Source src, ButtonLedState ledState);
    }
}
