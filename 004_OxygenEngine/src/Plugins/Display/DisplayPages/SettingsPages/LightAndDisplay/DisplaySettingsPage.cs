using System.Linq;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay
{
    /// <summary>
    /// Display settings (Mixer.DisplaySettings): menu display and TFT dimmers on knobs 1 and 2, the logo page on slot 3
    /// and the home page of the menu display on slot 4.
    /// </summary>
    public class DisplaySettingsPage : AbstractChannelsStatusPage
    {
        public override void Refresh()
        {
            DisplaySettings settings = this.Mixer.DisplaySettings;

            KnobWidgetController displayDimmer = null;
            displayDimmer = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.confirmedValue, settings.DisplayDimmer.Clone(),
                v => { settings.DisplayDimmerValue = v; displayDimmer.UpdateValue(false, v); }, "knob1")
            { Units = string.Empty, ShowValueSign = false, Description = "DISPLAY DIMMER" };

            KnobWidgetController tftDimmer = null;
            tftDimmer = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.confirmedValue, settings.DisplayTFTDimmer.Clone(),
                v => { settings.DisplayTFTDimmerValue = v; tftDimmer.UpdateValue(false, v); }, "knob2")
            { Units = string.Empty, ShowValueSign = false, Description = "TFT DIMMER" };

            var homePageController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, "wheel4")
            {
                WheelValues = settings.LCDHomePages.Select(p => p.PageName).ToList(),
                UpdateValueInternally = true,
                Description = "HOME PAGE",
                SetIntValueDelegate = v => settings.LCDHomePageIndex = v
            };
            homePageController.UpdateValue(false, settings.LCDHomePageIndex);

            this.ctrlSlot1 = displayDimmer;
            this.ctrlSlot2 = tftDimmer;
            this.ctrlSlot4 = homePageController;

            base.Refresh();

            this.controllers.Clear();
            this.controllers.Add(1, this.ctrlSlot1);
            this.controllers.Add(2, this.ctrlSlot2);
            this.controllers.Add(4, this.ctrlSlot4);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }
    }
}
