/*
 * A display page that also exposes a settable IDataBundle.
 */
using OxygenEngine.Model;

namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    public interface IDataBundlePage : IDisplayPage
    {
        IDataBundle DataBundle { get; set; }
    }
}
