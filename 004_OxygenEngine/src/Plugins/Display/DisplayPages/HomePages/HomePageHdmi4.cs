namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    /// <summary>
    /// Third HDMI home page: the common HDMI home status (buses, vu meters, clock, system state).
    /// </summary>
    public class HomePageHdmi4 : AbstractHomePageHdmi
    {
        public HomePageHdmi4()
        {
            this.TemplateName = "hdmi-home3";
        }
    }
}
