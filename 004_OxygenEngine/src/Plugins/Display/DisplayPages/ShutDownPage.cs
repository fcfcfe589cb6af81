/*
 * Confirmation page whose fourth slot shuts the mixer down; any other knob goes to the base menu
 * handling. The afterUpgrade flag only decides whether the upper panel is visible on Refresh.
 * Confirming saves state, resets the DSP matrix when the engine supports it, resets LEDs and shows
 * the safe-turn-off panel, then calls SystemHelper.SafeModeShutdown last.
 */
using OxygenProxy.Logger;
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Engine.TaltavioDSP;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public class ShutDownPage : AbstractDynamicFourSlottedMenuPage
    {
        /// <summary>
        /// True shows pnlUpper on Refresh, false hides it.
        /// </summary>
        private bool afterUpgrade;

        /// <summary>
        /// Chains to the parameterless constructor so slot, label and template are set before the
        /// flag.
        /// </summary>
        public ShutDownPage(bool afterUpgrade) : this()
        {
            this.afterUpgrade = afterUpgrade;
        }

        public ShutDownPage() : base()
        {
            ImageSlot4 = EnumHelper.GetDescription(MainMenuImage.reboot);
            LabelSlot4 = "CONFIRM";
            TemplateName = "menu-shutdown";
        }
        public override void Refresh()
        {
            base.Refresh();

            if (this.DisplayObserver != null)
            {
                if (afterUpgrade)
                    this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("pnlUpper", "visible", true));
                else
                    this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("pnlUpper", "visible", false));
            }
        }

        public override void KnobPress(int index)
        {
            // Steps run in order: message, state save, matrix reset, LED reset, safe-turn-off
            // panel, and the shutdown call last, so all earlier updates are issued first.
            if (index == 4)
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.Info, "Shutting down mixer...");

                Mixer.SystemState.FireStateSaveRequest();

                AbstractTaltavioDSPEngine x = AbstractEngine.Instance as AbstractTaltavioDSPEngine;
                if (x != null) x.ResetMatrix();

                SurfaceManager.Instance.InvokeMethod("ResetLeds");

                // The safe-turn-off panel is shown only when a display observer is attached.
                if(this.DisplayObserver != null) this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("pnlSafeTurnOff", "visible", true));

                SystemHelper.SafeModeShutdown();

            }
            else
            {
                base.KnobPress(index);
            }
        }
    }
}
