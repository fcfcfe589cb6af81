/*
 * Surface told which bus input entity is selected as the input of a single-selection bus.
 */
using OxygenEngine.Model;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IMonitoringSourceSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetMonitoringInput(BusSingleSelection bus, IBusInputEntity input);
    }
}
