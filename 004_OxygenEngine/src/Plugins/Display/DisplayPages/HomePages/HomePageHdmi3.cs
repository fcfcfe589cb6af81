namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    /// <summary>
    /// HDMI test page: the common HDMI home status (buses, vu meters, system state) on its own layout.
    /// </summary>
    public class HomePageHdmi3 : AbstractHomePageHdmi
    {
        public HomePageHdmi3()
        {
            this.TemplateName = "hdmi-home-test";
        }
    }
}
