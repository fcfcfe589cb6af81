/*
 * VU meter surface given the program meter entity, a map of bus meter entities keyed by string,
 * and a dimmer value for the meters.
 */
using OxygenEngine.Model;
using System;
using System.Collections.Generic;


namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ILedVuMeterSurface : IVuMeterSurface, ISurface, IDisposable, IGainChangerSurface
    {
        void SetProgramVumeter(IVuMeteredMixerEntity pgmVuMeter);
        void SetBusesVumeters(Dictionary<string, IVuMeteredMixerEntity> busMeters);
        void SetVumeterDimmerValue(double dimValue);
    }
}
