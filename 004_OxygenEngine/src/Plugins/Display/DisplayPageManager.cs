/*
 * Holds every display page in one list, plus a lookup from mixer-entity guid to page.
 * SetAllPagesData gives each page the shared observer, mixer, page stack and the manager itself.
 * Call it after pages are added; a page added later gets none of this until it runs again.
 */
using OxygenEngine.Model;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display
{
    public class DisplayPageManager
    {
        Dictionary<string, IDisplayPage> MixerEntityPagesDictionary { get; set; } = new Dictionary<string, IDisplayPage>();
        public List<IDisplayPage> AllPages { get; private set; } = new List<IDisplayPage>();
        public IDisplayObserver DisplayObserver { get;private set; } = null;
        public Stack<IDisplayPage> PageStack { get; private set; } = null;
        public Mixer Mixer { get; private set; } = null;

        public DisplayPageManager(IDisplayObserver displayObserver, Mixer mixer,Stack<IDisplayPage> pageStack)
        {
            DisplayObserver = displayObserver;
            Mixer = mixer;
            PageStack = pageStack;
        }

        public void Add(IDisplayPage page)
        {
            Add(page, string.Empty);
        }

        /// <summary>
        /// A null page is ignored. A null or empty guid adds the page only to AllPages. Reusing a
        /// guid replaces the earlier page in the lookup, but both pages stay in AllPages.
        /// </summary>
        public void Add(IDisplayPage page, string mixerEntityGuid)
        {
            if (page == null)
                return;

            AllPages.Add(page);
            if(!string.IsNullOrEmpty(mixerEntityGuid))
                MixerEntityPagesDictionary[mixerEntityGuid] = page;
        }

        /// <summary>
        /// Returns null both for a null entity and for a guid that was never registered.
        /// </summary>
        public IDisplayPage GetMixerEntityPage(IMixerEntity mixerEntity)
        {
            if (mixerEntity == null)
                return null;

            IDisplayPage page = null;
            if (!MixerEntityPagesDictionary.TryGetValue(mixerEntity.Guid, out page))
                return null;

            return page;
        }

        /// <summary>
        /// Only INavigablePage pages receive the page stack, and only IDynamicDataPage pages
        /// receive a reference to this manager.
        /// </summary>
        public void SetAllPagesData()
        {
            foreach(var page in AllPages)
            {
                page.DisplayObserver = DisplayObserver;
                page.Mixer = Mixer;
                if (page is INavigablePage)
                    (page as INavigablePage).PageStack = this.PageStack;
                if (page is IDynamicDataPage)
                    (page as IDynamicDataPage).PageManager = this;
            }
        }
    }
}
