namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    /// <summary>
    /// HDMI home page with the status of the fader channels, laid out for the channel count of the X-RACK mixers.
    /// </summary>
    public class HomePageHdmi1_3000 : AbstractChannelHdmiPage
    {
        public HomePageHdmi1_3000(int chCount, bool virtualChannels) : base(chCount, virtualChannels)
        {
            this.TemplateName = "hdmi-home1-3000";
        }
    }
}
