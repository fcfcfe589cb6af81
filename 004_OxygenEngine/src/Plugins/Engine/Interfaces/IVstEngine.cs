/*
 * Lets an engine attach an external plugin to a source and detach it again.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Engine.Interfaces
{
    public interface IVstEngine
    {
        void AddVstPluging(Source source, ExternalPlugin plugin);
        void RemoveVstPluging(Source source, ExternalPlugin plugin);
    }
}
