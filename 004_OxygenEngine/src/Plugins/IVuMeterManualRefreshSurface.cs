/*
 * Vu-meter surface fed left and right levels directly, tagged with the VuMeter that sends them.
 */
using OxygenEngine.Model;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IVuMeterManualRefreshSurface : IVuMeterSurface
    {
        void SetVuMeterLevels(VuMeter sender, double levelL, double levelR);
    }
}
