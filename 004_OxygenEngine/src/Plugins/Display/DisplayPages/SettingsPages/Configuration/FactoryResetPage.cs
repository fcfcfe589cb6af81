/*
 * Confirmation page for a factory reset. Knob 4, labelled CONFIRM, fires the mixer's factory
 * restore request, and every other knob keeps the base page behaviour.
 */
using GalvoRo;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Configuration
{
    public class FactoryResetPage : AbstractChannelsStatusPage
    {
        public FactoryResetPage() : base()
        {
            ImagePath = EnumHelper.GetDescription(MainMenuImage.factoryReset);
            PageName = "ARE YOU SURE?";

            ImageSlot4 = EnumHelper.GetDescription(MainMenuImage.factoryReset);
            LabelSlot4 = "CONFIRM";
        }

        public override void KnobPress(int index)
        {
            if(index == 4)
            {
                // Fires at once on the press, with no further check on this page.
                Mixer.SystemState.FireFactoryRestoreRequest();
            }
            else base.KnobPress(index);
        }
    }
}
