namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    /// <summary>
    /// HDMI home page that mirrors the menu display: Display clears its own screen and asks for mirror mode when it is shown.
    /// </summary>
    public class MenuMirrorPage : AbstractHomePageHdmi
    {
        public MenuMirrorPage()
        {
            this.TemplateName = "hdmi-menu-mirror";
        }
    }
}
