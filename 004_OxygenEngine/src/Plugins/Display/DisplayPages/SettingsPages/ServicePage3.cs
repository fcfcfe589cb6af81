/*
 * Service page whose first knob restarts the GUI process and then asks the display to refresh,
 * under the label DETECT HDMI DISPLAY. Every other knob press is passed to the base page.
 */
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class ServicePage3 : AbstractChannelsStatusPage 
    {

        public ServicePage3()
        {
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.software);
            this.ImageSlot1 = EnumHelper.GetDescription(MainMenuImage.display);
            this.LabelSlot1 = "DETECT HDMI DISPLAY";
        }

        public override void KnobPress(int index)
        {
            if (index == 1)
            {
                SystemHelper.RestartGuiProcess();
                DisplayObserver.FireDisplayRefreshRequest();
            }
            else
                base.KnobPress(index);
        }
    }
}
