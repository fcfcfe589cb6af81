/*
 * Observer that pages call to push JSON page updates and to request page changes or a display
 * refresh. The three PageUpdate methods are named as a begin, request, end-and-send sequence.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display
{
    public interface IDisplayObserver
    {
        void PageUpdateBeginCaching();

        void PageUpdateRequest(JContainer jsonData);

        void PageUpdateEndCachingAndSend();

        void PageChangeRequest(IDisplayPage nextPage);

        void PageChangeRequest(IDisplayPage nextPage, params IMixerEntity[] mixerEntities);

        /// <summary>
        /// This is the only overload that lets the caller choose whether the current page goes onto
        /// the stack.
        /// </summary>
        void PageChangeRequest(IDisplayPage nextPage, bool addCurrentPageToStack, params IMixerEntity[] mixerEntities);

        void FireDisplayRefreshRequest();
    }
}
