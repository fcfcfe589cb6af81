/*
 * Single-wheel page that edits the smart key button color. The slot 1 wheel starts at the current
 * ColorSettings value and its delegate casts the selected index back to MixerColor. After
 * base.Refresh, that wheel becomes the only entry in the controllers map and is then initialized.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class SmartKeyMenuPage : AbstractChannelsStatusPage
    {
        public override void Refresh()
        {
            ctrlSlot1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                Mixer.ColorSettings.SmartKeyColor = (OxygenEngine.Model.MixerColor)v;
            }, Mixer.ColorSettings.SmartKeyColor, "wheel1")
            {
                UpdateValueInternally = true,
                Description = "BUTTON COLOR"
            };

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, ctrlSlot1);

            this.ctrlSlot1.Initialize();
        }
    }
}
