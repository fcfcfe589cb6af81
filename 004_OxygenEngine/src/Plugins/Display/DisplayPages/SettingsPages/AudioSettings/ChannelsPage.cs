/*
 * Pages through fader channels four at a time: knobs 1 to 4 map to consecutive channel indices
 * starting at chStartIndex, and each one opens a ChannelSetPage for its channel. Refresh builds
 * those four knob pages and links a right-hand ChannelsPage that starts four indices later. Child
 * pages copy this page's mixer, observer, stack and manager references, so these must be set
 * before Refresh runs. KnobPress hands the matching channel object to the observer along with the
 * knob's page.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class ChannelsPage : AbstractChannelsStatusPage, IDynamicDataPage
    {
        int chStartIndex;

        public ChannelsPage(int chStartIndex) : base()
        {
            this.chStartIndex = chStartIndex;
        }

        public override void KnobPress(int index)
        {
            if (DisplayObserver == null) return;

            // Knobs are numbered from 1. With chStartIndex 9, knob 3 maps to channel 11.
            int chIndex = chStartIndex + (index - 1);

            // A gap in the channel map makes the press do nothing rather than throw on the
            // dictionary lookup.
            if (!Mixer.FaderChannels.ContainsKey(chIndex)) return;

            if (index == 1 && PageKnob1 != null)
            {
                DisplayObserver.PageChangeRequest(PageKnob1, Mixer.FaderChannels[chIndex]);
            }
            else if (index == 2 && PageKnob2 != null)
            {
                DisplayObserver.PageChangeRequest(PageKnob2, Mixer.FaderChannels[chIndex]);
            }
            else if (index == 3 && PageKnob3 != null)
            {
                DisplayObserver.PageChangeRequest(PageKnob3, Mixer.FaderChannels[chIndex]);
            }
            else if (index == 4 && PageKnob4 != null)
            {
                DisplayObserver.PageChangeRequest(PageKnob4, Mixer.FaderChannels[chIndex]);
            }
        }

        public override void Refresh()
        {
            // The right-hand chain is rebuilt on every refresh, so channels added to or removed
            // from the map are picked up.
            CreateNextPage();

            PageKnob1 = CreateChannelSetPage(chStartIndex);
            PageKnob2 = CreateChannelSetPage(chStartIndex + 1);
            PageKnob3 = CreateChannelSetPage(chStartIndex + 2);
            PageKnob4 = CreateChannelSetPage(chStartIndex + 3);
            

            base.Refresh();
        }

        public void CreateNextPage()
        {
            // Only the first index of the next block is checked. With chStartIndex 1, a next page
            // exists exactly when channel 5 exists, even if channels 6 to 8 do not.
            if (Mixer.FaderChannels.ContainsKey(chStartIndex + 4)) PageRight = CreateChannelPage(chStartIndex + 4);
            else PageRight = null;
        }

        private ChannelsPage CreateChannelPage(int startIndex)
        {
            ChannelsPage page = new ChannelsPage(startIndex);
            page.Mixer = Mixer;
            page.DisplayObserver = DisplayObserver;
            page.PageStack = PageStack;
            page.PageManager = PageManager;
            page.PageName = PageName;
            // The back link lets navigating left return to this same page instance.
            page.PageLeft = this;

            // This recurses through CreateNextPage, so the whole chain of pages to the right is
            // built here and stops at the first block whose start index is absent. Their knob
            // pages are filled only when each page is refreshed.
            page.CreateNextPage();

            return page;
        }

        private ChannelSetPage CreateChannelSetPage(int chIndex)
        {
            // Returns null for an absent channel, and the null checks in KnobPress then ignore
            // that knob.
            if (!Mixer.FaderChannels.ContainsKey(chIndex)) return null;

            ChannelSetPage page = new ChannelSetPage(chIndex);
            page.Mixer = Mixer;
            page.DisplayObserver = DisplayObserver;
            page.PageStack = PageStack;
            page.PageManager = PageManager;
            page.RefreshPageName();

            return page;
        }

        public DisplayPageManager PageManager { get; set; }
    }
}
