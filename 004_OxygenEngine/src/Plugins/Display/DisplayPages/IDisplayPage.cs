/*
 * Core page contract: a settable observer, Mixer, template name, page name and image path, plus
 * the argument-free Refresh, ShowPage and LeavePage calls.
 */
using OxygenEngine.Model;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public interface IDisplayPage
    {
        IDisplayObserver DisplayObserver { get; set; }

        Mixer Mixer { get; set; }

        string TemplateName { get; set; }

        string PageName { get; set; }

        string ImagePath { get; set; }

        void Refresh();

        void ShowPage();

        void LeavePage();
    }
}
