/*
 * Confirmation page whose fourth slot reboots the mixer; any other knob goes to the base menu
 * handling. The reboot saves state, resets the DSP matrix when the engine supports it, resets LEDs
 * and clears the page before SystemHelper.Reboot is called last.
 */
using OxygenProxy.Logger;
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Engine.TaltavioDSP;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public class RebootPage : AbstractDynamicFourSlottedMenuPage
    {
        public RebootPage() : base()
        {
            ImageSlot4 = EnumHelper.GetDescription(MainMenuImage.reboot);
            LabelSlot4 = "REBOOT";
            TemplateName = "menu-shutdown";
        }
        public override void Refresh()
        {
            base.Refresh();

            // The upper panel is hidden on this page.
            if (this.DisplayObserver != null)
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("pnlUpper", "visible", false));
        }

        public override void KnobPress(int index)
        {
            if (index == 4)
            {
                // The message is shown with a third argument of 120000 (2 * 60 * 1000).
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.Info, "Reboot mixer...", 2 * 60 * 1000);

                Mixer.SystemState.FireStateSaveRequest();

                AbstractTaltavioDSPEngine x = AbstractEngine.Instance as AbstractTaltavioDSPEngine;
                // The matrix reset is skipped when the running engine is not an
                // AbstractTaltavioDSPEngine.
                if (x != null) x.ResetMatrix();

                SurfaceManager.Instance.InvokeMethod("ResetLeds");

                // Passing null clears the current page before the reboot call.
                this.DisplayObserver.PageChangeRequest(null);

                SystemHelper.Reboot();

            }
            else
            {
                base.KnobPress(index);
            }
        }
    }
}
