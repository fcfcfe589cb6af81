/*
 * An IEqPage variant that also exposes settable EqCutSettings.
 */
using OxygenEngine.Model.Eq;

namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    public interface IEqCutPage : IEqPage
    {
        EqCutSettings CutSettings { get; set; }
    }
}
