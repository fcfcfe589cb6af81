/*
 * Menu pages built on the channel-status page with the main menu template. The root variant writes
 * the loaded fader channel snapshot's name into the second custom-name label. The IP variant only
 * adds the IpPage interface.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages;
using OxygenEngine.Model.Outputs;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
  public class MainMenuPage : AbstractChannelsStatusPage
  {
    public MainMenuPage()
      : base()
    {
      this.TemplateName = "menu-main";
    }

  }

  public class MainMenuRootPage : MainMenuPage
  {
    public override void Refresh()
    {
      base.Refresh();
      
			// The snapshot name gets " - modified" when the out flag is set, e.g. "Show" becomes
			// "Show - modified". A null snapshot sends nothing.
			var fcsc = this.Mixer.GetLoadedFaderChannelSnapshot(out var modified);

			if(fcsc != null) {
				string str = fcsc.Name;

				if(modified)
					str += " - modified";

				DisplayObserver.PageUpdateRequest(
					DisplayHelper.GetPropertyUpdate("lblCustomName2", "textPrimary", str)
				);
			}
    }
  }

  public class MainMenuIpPage : MainMenuPage, IpPage
  {

  }
}
