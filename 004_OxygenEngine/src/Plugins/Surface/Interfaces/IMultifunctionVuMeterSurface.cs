/*
 * VU meter surface given the mixer entity that feeds its multifunction meter.
 */
using OxygenEngine.Model;
using System;


namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IMultifunctionVuMeterSurface : IVuMeterSurface, ISurface, IDisposable, IGainChangerSurface
    {
        void SetMultifunctionVumeterBus(IMultifunctionVuMeterMixerEntity multifunctionVuMeter);
    }
}
