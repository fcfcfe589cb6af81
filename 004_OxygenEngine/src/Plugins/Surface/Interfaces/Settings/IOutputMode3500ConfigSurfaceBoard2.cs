/*
 * Output mode settings for the second 3500 board: analog outputs 5 to 8 and digital output 2, each
 * with its own enum type, mirroring board 1.
 */
using OxygenEngine.Model.Settings;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Settings
{
    public interface IOutputMode3500ConfigSurfaceBoard2 : ISurface, IDisposable, IGainChangerSurface
    {
        void SetOutputModeAnalog5(OutputMode3500OutAnalog5 value);
        void SetOutputModeAnalog6(OutputMode3500OutAnalog6 value);
        void SetOutputModeAnalog7(OutputMode3500OutAnalog7 value);
        void SetOutputModeAnalog8(OutputMode3500OutAnalog8 value);
        void SetOutputModeDigital2(OutputMode3500OutDigital2 value);
    }
}
