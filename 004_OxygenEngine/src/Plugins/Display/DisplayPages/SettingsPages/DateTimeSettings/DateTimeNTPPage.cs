/*
 * Main-menu page with one OFF/ON wheel on knob 1 that switches NTP synchronization in the
 * date-time settings.
 */
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.DateTimeSettings
{
    public class DateTimeNTPPage : AbstractChannelsStatusPage
    {
        public DateTimeNTPPage() : base()
        {
            TemplateName = "menu-main";
        }

       

        public override void Refresh()
        {
            var statusCtrl = new Controllers.WheelWidgetController(DisplayObserver, Controllers.WheelWidgetMode.singleSelection, "wheel1");
            statusCtrl.UpdateValueInternally = true;
            // Position 0 is OFF and 1 is ON. The callback maps 0 to false and any other value to
            // true.
            statusCtrl.WheelValues = new List<string>() { "OFF", "ON" };
            statusCtrl.SetIntValueDelegate = (int v) =>
            {
                Mixer.DateTimeSettings.NTPEnable = v == 0 ? false : true;
            };

            ctrlSlot1 = statusCtrl;

            LabelSlot1 = "NTP";

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, statusCtrl);

            statusCtrl.Initialize();
            // After initialization the wheel is moved to the stored NTPEnable value, true to
            // position 1 and false to 0.
            statusCtrl.UpdateValue(false, Mixer.DateTimeSettings.NTPEnable ? 1 : 0);
        }

        

        
    }
}
