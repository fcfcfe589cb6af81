/*
 * Base observer: disposable, with a flag that blocks input, a fader cache reset and a test-packet
 * entry point. Its on-air query returns a running flag and a TimeSpan through out parameters.
 */
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface;
using System;

namespace OxygenEngine.Plugins
{
    public interface ISurfaceObserver : IDisposable
    {
        bool BlockInputCommands { get; set; }
        void ResetFaderCache();
        void SetTestPacket(TestModeConfigurationChange config);
        void GetOnAirTimeSpan(StudioControlRoomValue st_crValue, out bool running, out TimeSpan retTs);
    }
}
