/*
 * Input surface setting the Bluetooth and telephone LED states.
 */
using OxygenEngine.Model;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ITelBtSurface : IInputSurface
    {
        void SetBluetoothLedState(ButtonLedState ledState);
        void SetTelephoneLedState(ButtonLedState ledState);
    }
}
