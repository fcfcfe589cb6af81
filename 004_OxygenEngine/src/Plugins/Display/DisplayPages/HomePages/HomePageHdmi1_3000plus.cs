namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    /// <summary>
    /// HDMI home page with the status of the fader channels, laid out for the channel count of the compact and card mixers.
    /// </summary>
    public class HomePageHdmi1_3000plus : AbstractChannelHdmiPage
    {
        public HomePageHdmi1_3000plus(int chCount, bool virtualChannels) : base(chCount, virtualChannels)
        {
            this.TemplateName = "hdmi-home1-3000plus";
        }
    }
}
