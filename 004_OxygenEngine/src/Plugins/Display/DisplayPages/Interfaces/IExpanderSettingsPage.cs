namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    /// <summary>
    /// A page that edits the expander (noise gate) of a source.
    /// </summary>
    public interface IExpanderSettingsPage
    {
    }
}
