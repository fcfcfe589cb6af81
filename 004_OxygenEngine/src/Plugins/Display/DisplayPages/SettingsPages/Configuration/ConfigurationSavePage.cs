/*
 * A plain page titled SAVE with the save image, adding no behaviour to the base status page.
 */
using GalvoRo;
using OxygenProxy.Common;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Configuration
{
    public class ConfigurationSavePage : AbstractChannelsStatusPage
    {
        public ConfigurationSavePage() : base()
        {
            ImagePath = EnumHelper.GetDescription(MainMenuImage.save);
            PageName = "SAVE";
        }
    }
}
