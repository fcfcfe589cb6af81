/*
 * Surface receiving display and TFT dimmer values, an EnergySavingValue object, four separate
 * energy saving values for buttons, display, TFT and faders, and a request to run an energy saving
 * test.
 */
using System;
using OxygenEngine.Model.Settings;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IDimmerSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetDisplayDimmerValue(double dimValue);
        void SetDisplayTFTDimmerValue(double dimValue);
        void SetEnergySavingValue(EnergySavingValue energySavingValue);
        void SetEnergySavingButtonValue(double valuePerc);
        void SetEnergySavingDisplayValue(double valuePerc);
        void SetEnergySavingTFTValue(double valuePerc);
        void SetEnergySavingFaderValue(double valuePerc);
        void EnergySavingTest();
    }
}
