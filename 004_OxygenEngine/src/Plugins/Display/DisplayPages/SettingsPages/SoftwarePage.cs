/*
 * Main menu page variant in which knob 3 only changes a private shutDown flag. A press clears the
 * flag, a long press sets it, and the release is swallowed so the base page never sees knob 3
 * released. Other knob events are passed to the base page.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class SoftwarePage : MainMenuPage
    {
        private bool shutDown;

        public SoftwarePage()
        {
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.software);
        }

        public override void KnobPress(int index)
        {
            if (index == 3)
            {
                this.shutDown = false;
            }
            else
                base.KnobPress(index);
        }

        public override void KnobLongPress(int index)
        {
            if (index == 3)
            {
                this.shutDown = true;
            }
            else
                base.KnobPress(index);
        }

        public override void KnobRelease(int index)
        {
            if (index == 3)
                return;

            base.KnobRelease(index);
        }
    }
}
