/*
 * Settings page offering an OFF/ON wheel that switches the system watchdog. Refresh rebuilds the
 * controller map with the wheel in slot 1, runs the base refresh, then initializes the wheel and
 * seeds it from SystemHelper.WatchdogEnabled. Turning the wheel stores the new state and enables
 * the reboot command.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public partial class WatchdogPage : MainMenuPage
    {
        bool rebootEnabled = false;
        public WatchdogPage()
        {
            ImagePath = MainMenuImage.software.GetDescription();
            LabelSlot1 = "ENABLE";
        }

        public override void KnobPress(int index)
        {
            base.KnobPress(index);
        }

        public override void Refresh()
        {
            controllers.Clear();

            var LoopWheel = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelReleaseType");
            LoopWheel.WheelValues = new List<string>() { "OFF", "ON" };
            // Wheel index 1 is "ON", so only v == 1 enables the watchdog, and index 0 disables it.
            LoopWheel.SetIntValueDelegate = (v) => { SetWatchDog(v == 1); };
            LoopWheel.UpdateValueInternally = true;
            ctrlSlot1 = LoopWheel as IWidgetController;

            controllers.Add(1, LoopWheel as IWidgetController);

            base.Refresh();

            LoopWheel.Initialize();
            LoopWheel.UpdateValue(false, SystemHelper.WatchdogEnabled ? 1 : 0);
            // Reboot stays unavailable until the user changes the setting.
            EnableRebootCommand(false);
        }

        private void SetWatchDog(bool enabled)
        {
            SystemHelper.WatchdogEnabled = enabled;
            EnableRebootCommand(true);
        }
    }
}
