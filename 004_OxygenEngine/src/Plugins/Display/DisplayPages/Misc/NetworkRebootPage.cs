/*
 * A reboot page that adds an UNDO action on knob 3. Pressing it restores the mixer's network
 * settings, shows a message and returns home. Refresh shows the upper panel with a reboot prompt.
 * Every other knob goes to the base reboot page.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
    public class NetworkRebootPage : RebootPage
    {
        public NetworkRebootPage() : base()
        {
            this.ImageSlot3 = OxygenEngine.EnumHelper.GetDescription(MainMenuImage.restore);
            this.LabelSlot3 = "UNDO";
        }
        public override void Refresh()
        {
            // The base refresh runs first, so these two updates are sent after whatever the base
            // page sends.
            base.Refresh();

            if (this.DisplayObserver != null)
            {
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("pnlUpper", "visible", true));
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblMessage", "textPrimary", "Reboot to apply settings"));
            }
        }

        public override void KnobPress(int index)
        {
            if (index == 3)
            {
                OxygenEngine.Plugins.SystemHelper.UndoNetworkConfiguration(this.Mixer.IpSettings);
                OxygenProxy.Logger.EngineLogger.ShowMessageAndAddLog(GalvoRo.MessageBoxType.i, "Network settings restored");
                // Navigation only happens when the observer also implements INavigableDisplay;
                // otherwise the page stays open after the undo.
                if (this.DisplayObserver is INavigableDisplay disp) disp.NavigateHome(true);
            }
            else
            {
                base.KnobPress(index);
            }
        }
    }
}
