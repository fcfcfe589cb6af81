/*
 * VU meter surface that reports which meters are visible, each paired with its sampling mode in a
 * tuple.
 */
using OxygenEngine.Model;
using System;
using System.Collections.Generic;


namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IVuMeterSurface : ISurface, IDisposable, IGainChangerSurface
    {
        List<Tuple<VuMeter, OxygenProtocolMultiFunctionSignalsSampleMode>> GetVisibleVuMetersAndSamplingMode();
    }
}
