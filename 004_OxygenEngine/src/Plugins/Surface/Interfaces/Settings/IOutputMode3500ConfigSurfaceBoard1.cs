/*
 * Output mode settings for the first 3500 board: analog outputs 1 to 4 and digital output 1, each
 * with its own enum type.
 */
using OxygenEngine.Model.Settings;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Settings
{
    public interface IOutputMode3500ConfigSurfaceBoard1 : ISurface, IDisposable, IGainChangerSurface
    {
        void SetOutputModeAnalog1(OutputMode3500OutAnalog1 value);
        void SetOutputModeAnalog2(OutputMode3500OutAnalog2 value);
        void SetOutputModeAnalog3(OutputMode3500OutAnalog3 value);
        void SetOutputModeAnalog4(OutputMode3500OutAnalog4 value);
        void SetOutputModeDigital1(OutputMode3500OutDigital1 value);
    }
}
