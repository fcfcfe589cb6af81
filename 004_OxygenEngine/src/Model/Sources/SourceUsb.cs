/*
 * Marks a digital source as USB and, when the running engine is an IOxygen3500Engine, sets its
 * digital input mode to USB; other engines are sent nothing.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;

namespace OxygenEngine.Model.Sources
{
    public class SourceUsb : SourceDigital
    {
        public SourceUsb(string name) : base(name) { SubCategory = "USB"; }

        protected override void SetAudioSettingsInputMode()
        {
            IOxygen3500Engine eng = AbstractEngine.Instance as IOxygen3500Engine;
            if (eng != null) eng.SetDigitalMode(this, InputModeDigital_USB.usb);
        }
    }
}
