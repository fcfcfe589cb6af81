/*
 * Puts the menu display and TFT dimmers on knobs 1 and 2. Each knob edits a clone of its
 * RangeValue. When a value is confirmed, the knob writes it into the stored setting, asks
 * SurfaceManager to invoke the named surface method with it and shows it on the knob.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay
{
    /// <summary>
    /// Display settings (Mixer.DisplaySettings): the menu display and TFT dimmers on knobs 1 and 2, sent to the
    /// surfaces that dim their displays (IDimmerSurface), and the logo page on slot 3.
    /// </summary>
    public class DisplaySettingsPage : AbstractChannelsStatusPage
    {
        public override void Refresh()
        {
            DisplaySettings settings = this.Mixer.DisplaySettings;

            this.ctrlSlot1 = this.CreateDimmerKnob(1, "DISPLAY DIMMER", settings.DisplayDimmer, "SetDisplayDimmerValue");
            this.ctrlSlot2 = this.CreateDimmerKnob(2, "TFT DIMMER", settings.DisplayTFTDimmer, "SetDisplayTFTDimmerValue");

            base.Refresh();

            this.controllers.Clear();
            this.controllers.Add(1, this.ctrlSlot1);
            this.controllers.Add(2, this.ctrlSlot2);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }

        private KnobWidgetController CreateDimmerKnob(int slot, string description, RangeValue dimmer, string surfaceMethod)
        {
            KnobWidgetController knob = null;
            // knob is declared and set to null first so the callback can refer to the controller
            // itself. The clone keeps knob edits out of the stored setting until the callback
            // copies v into SavedValue.
            knob = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.confirmedValue, dimmer.Clone(), v =>
            {
                dimmer.SavedValue = v;
                SurfaceManager.Instance.InvokeMethod(surfaceMethod, v);
                // Echoes the applied value back to the knob widget after the surfaces have been
                // told.
                knob.UpdateValue(false, v);
            }, "knob" + slot)
            {
                Units = "%",
                ShowValueSign = false,
                Description = description
            };
            return knob;
        }
    }
}
