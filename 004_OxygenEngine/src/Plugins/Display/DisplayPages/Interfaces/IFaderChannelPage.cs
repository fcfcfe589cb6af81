/*
 * A page bound to one settable FaderChannel, with a settable list of Source objects named
 * AvailableSources.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    public interface IFaderChannelPage
    {
        FaderChannel FaderChannel { get; set; }

        List<Source> AvailableSources { get; set; }
    }
}
