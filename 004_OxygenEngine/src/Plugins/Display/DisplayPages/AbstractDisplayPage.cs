/*
 * Base for display pages. It holds the observer, mixer and page metadata every page shares, and
 * shows a page by asking the observer to switch to it. Each subclass supplies its own Refresh and
 * LeavePage.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public abstract class AbstractDisplayPage : IDisplayPage
    {
        public IDisplayObserver DisplayObserver { get; set; }
        public Mixer Mixer { get; set; }
        public virtual string TemplateName { get; set; }
        public string PageName { get; set; }
        public string ImagePath { get; set; }

        public virtual void ShowPage()
        {
            if (DisplayObserver != null)
                DisplayObserver.PageChangeRequest(this);
        }

        public virtual void ResetTimes()
        {

        }

        public abstract void Refresh();
        public abstract void LeavePage();
                
    }
}
