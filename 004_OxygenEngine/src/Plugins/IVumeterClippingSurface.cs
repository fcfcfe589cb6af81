/*
 * Vu-meter surface given a clipping flag for each Source.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IVumeterClippingSurface : IVuMeterSurface
    {
        void SetVumeterClipping(Source sender, bool clipping);
    }
}
