/*
 * Menu navigation surface. Its home, left, right, escape and output LEDs are switched on or off,
 * each set LED is set by index, and all menu buttons can be flashed or cleared together.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IMenuNavigatorSurface : IInputSurface
    {
        void SetHomeLed(bool enabled);
        void SetLeftLed(bool enabled);
        void SetRightLed(bool enabled);
        void SetEscLed(bool enabled);
        void SetSetLed(int index, Source source, ButtonLedState enable);
        void SetOutputLed(bool enabled);
        void FlashMenuButtons();
        void ClearMenuButtons();
    }
}
