namespace OxygenEngine.Plugins.Display.DisplayPages.HomePages
{
    /// <summary>
    /// Second home page of the menu display: the channel, clock and GPIO status of HomePage1 on its own layout.
    /// </summary>
    public class HomePage2 : HomePage1
    {
        public HomePage2()
        {
            this.TemplateName = "home2";
        }
    }
}
