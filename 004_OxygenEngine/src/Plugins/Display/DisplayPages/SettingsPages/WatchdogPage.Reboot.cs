/*
 * Reboot command of the watchdog page: a changed watchdog setting takes effect after a reboot, so
 * the page offers the reboot page on its fourth knob, enabled once the setting has been changed.
 */
using Newtonsoft.Json.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public partial class WatchdogPage
    {
        private void EnableRebootCommand(bool enable)
        {
            rebootEnabled = enable;

            if (PageKnob4 == null)
            {
                PageKnob4 = new RebootPage()
                {
                    PageName = "REBOOT",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.reboot),
                    Mixer = this.Mixer,
                    DisplayObserver = this.DisplayObserver
                };
            }

            Slot4Enabled = enable;

            if (DisplayObserver == null)
                return;

            JArray updates = new JArray();
            updates.Add(DisplayHelper.GetPropertyUpdate("imgSelection4", "visible", 1));
            updates.Add(DisplayHelper.GetPropertyUpdate("imgSelection4", "imagePath", ImageSlot4));
            updates.Add(DisplayHelper.GetPropertyUpdate("lblSelection4", "textPrimary", LabelSlot4));
            updates.Add(DisplayHelper.GetPropertyUpdate("pnlSelection4", "enabled", enable ? 1 : 0));
            DisplayObserver.PageUpdateRequest(updates);
        }
    }
}
