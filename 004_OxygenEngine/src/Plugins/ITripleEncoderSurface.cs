/*
 * Basic surface that adds device, mute, solo and record LEDs, each set from an int value.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface ITripleEncoderSurface : IBasicSurface
    {
        void SetDeviceLed(int value);
        void SetMuteLed(int value);
        void SetSoloLed(int value);
        void SetRecordLed(int value);
    }
}
