/*
 * Observer told when the multifunction VU meter button is pressed.
 */
namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IMultifunctionVuMeterSurfaceObserver
    {
        void MultifunctionVuMeterButtonPress();
    }
}
