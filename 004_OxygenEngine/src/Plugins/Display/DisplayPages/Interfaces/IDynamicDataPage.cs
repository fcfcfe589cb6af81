/*
 * Gives a page a settable reference to the DisplayPageManager.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    public interface IDynamicDataPage
    {
        DisplayPageManager PageManager { get; set; }
    }
}
