/*
 * Logs page whose first slot offers saving to USB. A press on knob 1 fires the mixer's logs-save
 * request, and every other index goes to the base page.
 */
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
  public class LogsPage : AbstractChannelsStatusPage
  {
    public LogsPage()
    {
      this.ImagePath = MainMenuImage.logs.GetDescription();
      this.ImageSlot1 = MainMenuImage.toUSB.GetDescription();
      this.LabelSlot1 = "SAVE TO USB";
    }

    public override void KnobPress(int index)
    {
      if (index == 1)
      {
        // Knob 1 never reaches the base KnobPress, so it skips the base page's navigation and
        // press tracking.
        this.Mixer.SystemState.FireLogsSaveRequest();
      }
      else
        base.KnobPress(index);
    }
  }
}
