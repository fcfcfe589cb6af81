/*
 * Input surface told when an external plugin is set on or removed from a source.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    // Vst Plugins
    public interface IExternalPluginSurface : IInputSurface
    {
        void SetSourcePlugin(Source source, ExternalPlugin plugin);
        void RemoveSourcePlugin(Source source, ExternalPlugin plugin);
    }
}
