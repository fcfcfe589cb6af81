namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    /// <summary>
    /// A page that edits the equalizer of its source: MenuDisplay marks the fader channels of that source while it shows.
    /// </summary>
    public interface IEqPage
    {
    }
}
