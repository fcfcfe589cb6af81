/*
 * Gives a page a settable IDisplay reference, which is assigned from outside.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public interface IDisplayAwarePage
    {
        IDisplay Display { get; set; }
    }
}
