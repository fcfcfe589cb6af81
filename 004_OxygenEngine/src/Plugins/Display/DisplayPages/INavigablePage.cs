/*
 * Extends IDisplayPage with settable left and right neighbour pages and a last-in-first-out stack
 * of IDisplayPage entries.
 */
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public interface INavigablePage : IDisplayPage
    {
        INavigablePage PageRight { get; set; }

        INavigablePage PageLeft { get; set; }

        Stack<IDisplayPage> PageStack { get; set; }
    }
}
