/*
 * Caches one fader's gain as set by this surface and as reported by the engine, plus a colour.
 * Both gains start equal and are marked as set here.
 */
using System;
using System.Drawing;

namespace OxygenEngine.Plugins.Surface
{
    public class FaderLevelCacheEntry
    {
        public FaderLevelCacheEntry(Double gain)
        {
            ThisSurfaceGainValue = gain;
            EngineGainValue = gain;
            SetFromThisSurface = true;
        }
        public Double ThisSurfaceGainValue { get; set; }
        public Double EngineGainValue { get; set; }
        public Boolean SetFromThisSurface { get; set; }
        public Color Color { get; set; }
    }
}
