/*
 * Surface given a voltage error message to show.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IVoltageStatusSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetVoltageErrorMessage(string message);
    }
}
