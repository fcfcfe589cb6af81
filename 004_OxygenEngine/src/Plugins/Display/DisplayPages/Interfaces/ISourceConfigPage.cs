namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    /// <summary>
    /// A page that configures one source (mic, mono, stereo, digital, tel/BT, tone generator).
    /// </summary>
    public interface ISourceConfigPage
    {
    }
}
