/*
 * Settings page holding one wheel that edits the web password in Mixer.SystemState and writes each
 * new value back through its delegate.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class WebLoginPage : AbstractChannelsStatusPage
    {
        public WebLoginPage()
        {
            ImagePath = MainMenuImage.web_login.GetDescription();
        }

        public override void Refresh()
        {
            var webWheel = new WheelWidgetController(DisplayObserver, (value) => { Mixer.SystemState.WebPassword = value; }, Mixer.SystemState.WebPassword, "wheel1");
            webWheel.Description = "PASSWORD";

            ctrlSlot1 = webWheel as IWidgetController;

            base.Refresh();

            // The base refresh runs first, then the map is cleared so that slot 1 holds only the
            // password wheel before every controller is initialized.
            controllers.Clear();
            controllers.Add(1, webWheel);

            foreach (IWidgetController menu in controllers.Values)
                menu.Initialize();
        }
    }
}
