/*
 * Observer for Bluetooth presses and long presses and telephone presses.
 */
namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ITelBtSurfaceObserver
    {
        void BluetoothPress();
        void BluetoothLongPress();
        void TelephonePress();
    }
}
