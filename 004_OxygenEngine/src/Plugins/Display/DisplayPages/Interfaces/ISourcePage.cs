/*
 * A page bound to a single Source that can be set.
 */
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    public interface ISourcePage
    {
        Source Source { get; set; }
    }
}
