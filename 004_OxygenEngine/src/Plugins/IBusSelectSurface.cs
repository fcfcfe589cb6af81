/*
 * Adds bus-select LEDs to a basic surface, set either from a Bus with source state or from a bus
 * id string with a colour.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using System.Drawing;

namespace OxygenEngine.Plugins
{
    public interface IBusSelectSurface : IBasicSurface
    {
        void SetBusLed(int id, Bus bus, Source src, FaderChannelState value);
        void SetBusButtonLed(int id, string busId, Color color, ButtonLedState ledState);
    }
}
