namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    /// <summary>
    /// HDMI home page with the status of the fader channels, laid out for the channel count of the MAX mixers.
    /// </summary>
    public class HomePageHdmi1_2000 : AbstractChannelHdmiPage
    {
        public HomePageHdmi1_2000(int chCount, bool virtualChannels) : base(chCount, virtualChannels)
        {
            this.TemplateName = "hdmi-home1-2000";
        }
    }
}
