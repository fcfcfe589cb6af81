/*
 * Builds the enable wheel for slot 1 and the unlock time wheel for slot 4 on each Refresh, and
 * each wheel writes its value straight into Mixer.AccessCode. Only these two slots get controllers
 * here.
 */
using System.Collections.Generic;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    /// <summary>
    /// Access code settings: enable (slot 1), the pages that edit code 1 and code 2 (slots 2 and 3) and the unlock time (slot 4).
    /// </summary>
    public class AccessCodePage : AbstractChannelsStatusPage
    {
        public override void Refresh()
        {
            var enableController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, "wheel1")
            {
                WheelValues = new List<string>() { "OFF", "ON" },
                UpdateValueInternally = true,
                Description = "ACCESS CODE",
                SetIntValueDelegate = (v) => this.Mixer.AccessCode.Enable = v > 0
            };
            // Wheel positions 0 and 1 are OFF and ON, so the delegate's v > 0 maps ON to true, and
            // true is shown back as position 1.
            enableController.UpdateValue(false, this.Mixer.AccessCode.Enable ? 1 : 0);

            this.ctrlSlot1 = enableController;
            // The wheel starts at the current TimeoutMinutes and casts each chosen position to
            // AccessCodeTimeout.
            this.ctrlSlot4 = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection,
                (v) => this.Mixer.AccessCode.TimeoutMinutes = (AccessCodeTimeout)v, this.Mixer.AccessCode.TimeoutMinutes, "wheel4")
            {
                UpdateValueInternally = true,
                Description = "UNLOCK TIME"
            };

            // The slots are set before base.Refresh, and the controllers are registered and
            // initialised after it.
            base.Refresh();

            this.controllers.Clear();
            this.controllers.Add(1, this.ctrlSlot1);
            this.controllers.Add(4, this.ctrlSlot4);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }
    }
}
