/*
 * An IEqPage variant that also exposes settable EqPeakSettings.
 */
using OxygenEngine.Model.Eq;

namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    public interface IEqPeakPage : IEqPage
    {
        EqPeakSettings PeakSettings { get; set; }
    }
}
