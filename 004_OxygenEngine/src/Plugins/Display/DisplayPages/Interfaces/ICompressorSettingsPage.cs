using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    /// <summary>
    /// A page that edits the compressor of a source: MenuDisplay finds it by its source.
    /// </summary>
    public interface ICompressorSettingsPage
    {
        Source Source { get; }
    }
}
