/*
 * Surface showing GPIO states: custom GPI and GPO come as maps from index to state, mic GPI by
 * index, mic GPO as one flag per sender.
 */
using OxygenEngine.Model.Sources;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IGPIOStatusSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetCustomGPIStatus(Dictionary<int, bool> status);
        void SetCustomGPOStatus(Dictionary<int, bool> status);
        void SetMicGPIStatus(SourceMicGPI sender, int index, bool status);
        void SetMicGPOStatus(SourceMicGPI sender, bool status);
    }
}
