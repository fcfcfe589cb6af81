/*
 * Builds and drives the menu on a mixer's control display. InitPages runs once and creates every
 * menu page, registers each with pageManager, and wires them into a graph. Left/right links chain
 * sibling pages, and PageKnobN links let a knob open a child page. Navigation requests from
 * surface buttons and knobs come through the Navigate* and Knob* methods, which reset or extend
 * pageStack and end in PageChangeRequest or ShowPage. ShowPage applies the access-code check and
 * the pending-reboot check, passes source, fader-channel or EQ objects to the target page, and
 * updates the menu-button LEDs. The navigationLocked flag, once set, blocks further page changes
 * until NavigateHome(true) clears it.
 */
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Display.DisplayPages.EqPages;
using OxygenEngine.Plugins.Display.DisplayPages.HomePages;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Display.DisplayPages.Misc;
using OxygenEngine.Plugins.Display.DisplayPages.OutputsPages;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Configuration;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Diagnostics;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay;
using OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.DateTimeSettings;
using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using System;
using System.Collections.Generic;
using OxygenEngine.Model;
using System.Linq;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using MrLightRgb = OxygenEngine.Model.Settings.MrLightRgb;
using OxygenEngine.Model.Sources;
using GalvoRo;
using OxygenProxy.Logger;
using OxygenProxy.Common;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using OxygenUpdater;
using OxygenEngine.Model.Compressor;

namespace OxygenEngine.Plugins.Display
{
    /// <summary>
    /// Menu-driven display. It owns the page graph built in InitPages and the navigation state kept
    /// in currentPage and pageStack, which come from the Display base class. It turns surface
    /// events (home, back, left, right, output, monitoring, channel and knob actions) into page
    /// changes.
    /// </summary>
    public class MenuDisplay : Display, INavigableDisplay
    {
        /// <summary>
        /// Fallback home page, shown whenever mixer.DisplaySettings.LCDHomePage is null (see
        /// HomePageCurrent).
        /// </summary>
        private IDisplayPage homePage1;
        /// <summary>
        /// The single access-code entry page that CheckCode redirects to. CheckCode compares
        /// against this exact instance so that showing it does not trigger the code check again.
        /// </summary>
        private AccessCodeInputPage codeInputPage;
        /// <summary>
        /// Root of the main menu. NavigateHome opens it from the home page, and SetDisplayOnScreen
        /// opens it when the display is turned on.
        /// </summary>
        private MainMenuRootPage mainMenuRootPage1;
        /// <summary>
        /// A single EQ page, built once in AddEqPage and shared by all sources. Which source or
        /// channel it edits is set through the mixer entities passed to ShowPage.
        /// </summary>
        private EqPage eqPage;
        /// <summary>
        /// First advanced-EQ page. AddEqPage assigns it, and InitPages must call AddEqPage before
        /// building any source page, because the source builders put this field on their knob
        /// slots.
        /// </summary>
        private EqAdvSetPage1 eqAdv1Page;
        /// <summary>
        /// Shared fader-channel page. NavigateChannelSet sets its channel per call and compares
        /// that channel to decide whether to toggle back.
        /// </summary>
        private SetPage setPage;
        /// <summary>
        /// Top "OUTPUTS" menu page. NavigateOutput toggles it, and OutputPageShowing lights the
        /// output LED while it is current or anywhere on pageStack.
        /// </summary>
        private MainMenuPage outputsPage1;
        /// <summary>
        /// The four monitoring pages, one for each pairing of speaker/headphone with control
        /// room/studio. NavigateMonitoring picks one of them.
        /// </summary>
        private MonitorPage spkCrmPage;
        private MonitorPage spkStdPage;
        private MonitorPage hdpCrmPage;
        private MonitorPage hdpStdPage;
        /// <summary>
        /// Version page. NavigateEmergency jumps here, and it also holds the slot, pong, jukebox,
        /// piano, etch-a-sketch and doom pages.
        /// </summary>
        private VersionPage versionPage;
        private int micPageIndex = 0;
        private int stereoPageIndex = 0;
        private int digitalPageIndex = 0;
        private int telBtPageIndex = 0;

        /// <summary>
        /// When true, ShowPage and non-null PageChangeRequest calls return without doing anything.
        /// NavigateUpdateComplete and CheckReboot set it after showing their final page. Only
        /// NavigateHome(true) resets it.
        /// </summary>
        private bool navigationLocked = false;

        public MenuDisplay(string ip, int port, string templatesPath, DisplayOutput output, bool onScreen) : base(ip, port, templatesPath, output, onScreen) { }
        public MenuDisplay(string ip, int port, string templatesPath, DisplayOutput output, bool onScreen, string mirrorIp, int mirrorPort) : base(ip, port, templatesPath, output, onScreen, mirrorIp, mirrorPort) { }

        /// <summary>
        /// Clears the display when nextPage is null, and does so even while navigation is locked.
        /// Otherwise, if the lock is off, it optionally pushes the current page before handing over
        /// to the base class. The Navigate* helpers build the stack themselves and pass
        /// addCurrentPageToStack = false, so the page they leave is not pushed a second time.
        /// </summary>
        public override void PageChangeRequest(IDisplayPage nextPage, bool addCurrentPageToStack, params IMixerEntity[] mixerEntities)
        {
            if (nextPage == null)
            {
                ClearDisplay();
            }
            else
            {
                // The lock is checked only for real pages. A null request still clears the screen
                // while the display sits on the update-complete or reboot page.
                if (navigationLocked)
                    return;

                // The push happens here, before the base class switches pages, so currentPage
                // still refers to the page being left. A null currentPage (nothing shown yet) is
                // never pushed.
                if (currentPage != null && addCurrentPageToStack)
                    pageStack.Push(currentPage);

                base.PageChangeRequest(nextPage, addCurrentPageToStack, mixerEntities);
            }
        }

        /// <summary>
        /// Sets the menu LEDs on one specific surface to match the current state. It uses the same
        /// rules as MenuButtonsUpdate, but sends to a single surface instead of the
        /// SurfaceManager-wide call. It does nothing while the display is off screen.
        /// </summary>
        public void RefreshSurface(ISurface surface)
        {
            if (!OnScreen)
                return;

            SurfaceManager.Instance.InvokeMethod(surface, "SetHomeLed", true);
            // Left and right LEDs light only when the current page is navigable and has a sibling
            // on that side. For example, the first monitor page lights right but not left.
            SurfaceManager.Instance.InvokeMethod(surface, "SetLeftLed", currentPage is INavigablePage && (currentPage as INavigablePage).PageLeft != null);
            SurfaceManager.Instance.InvokeMethod(surface, "SetRightLed", currentPage is INavigablePage && (currentPage as INavigablePage).PageRight != null);
            // ESC is lit whenever there is something to go back to. NavigateBack does nothing on
            // an empty stack.
            SurfaceManager.Instance.InvokeMethod(surface, "SetEscLed", pageStack.Count > 0);
            SurfaceManager.Instance.InvokeMethod(surface, "SetOutputLed", OutputPageShowing());
        }
        /// <summary>
        /// Pops the last stacked page and shows it with restoreStackPageData = true. That flag
        /// stops ShowPage from overwriting the popped page's Source or FaderChannel with entities
        /// inherited from the page being left. On an empty stack it is a no-op.
        /// </summary>
        public virtual void NavigateBack()
        {
            if (pageStack.Count == 0)
                return;

            var temp = pageStack.Pop();
            ShowPage(temp, true);
        }
        /// <summary>
        /// Home button without unlocking. It is the same as NavigateHome(false), so a locked
        /// display stays locked.
        /// </summary>
        public virtual void NavigateHome()
        {
            NavigateHome(false);
        }
        /// <summary>
        /// Home button handling. From the home page it opens the main menu root, after checking
        /// menu permission, and pushes home so ESC returns there. From any other page it discards
        /// the whole stack and shows the configured home page. When forceLock is true,
        /// navigationLocked is cleared first, so this is the only way out of the update-complete
        /// and reboot screens.
        /// </summary>
        public virtual void NavigateHome(bool forceLock)
        {
            if (forceLock)
                navigationLocked = false;

            // HomePageCurrent is re-read on every call, so a home page changed in settings is
            // honoured. Pressing home twice goes home, then to the main menu.
            if (currentPage != null && currentPage == HomePageCurrent)
            {
                // With menu permission not_allowed, the home button on the home page does nothing
                // beyond the information message shown by CheckMenuPermission.
                if (!CheckMenuPermission())
                    return;

                pageStack.Push(currentPage);
                ShowPage(mainMenuRootPage1);
                return;
            }

            // Clearing before ShowPage means ESC is unlit on the home page. ShowPage turns any
            // IHomePage request into HomePageCurrent anyway.
            pageStack.Clear();
            ShowPage(HomePageCurrent);
        }
        /// <summary>
        /// Shows the left sibling of a navigable page. Non-navigable pages and pages without a left
        /// link ignore the request. The page is not pushed on the stack, so ESC still returns to
        /// the page that opened the sibling chain.
        /// </summary>
        public void NavigateLeft()
        {
            var page = currentPage as INavigablePage;

            if (page == null)
                return;

            if (page.PageLeft == null)
                return;

            ShowPage(page.PageLeft);
        }
        /// <summary>
        /// Mirror of NavigateLeft for the right sibling. Siblings are not stacked either.
        /// </summary>
        public void NavigateRight()
        {
            var page = currentPage as INavigablePage;

            if (page == null)
                return;

            if (page.PageRight == null)
                return;

            ShowPage(page.PageRight);
        }

        /// <summary>
        /// Channel "set" button. An unknown fader index is ignored. Pressing it again while the set
        /// page already shows the same channel goes back. Otherwise the stack becomes just [home]
        /// and the shared set page opens for that channel. For example, pressing channel 3 twice
        /// shows set for channel 3, then returns home.
        /// </summary>
        public void NavigateChannelSet(int index)
        {
            if (!mixer.FaderChannels.ContainsKey(index))
            {
                return;
            }

            // Reference comparison of FaderChannel objects. Pressing a different channel while on
            // the set page re-targets the page instead of closing it.
            if (currentPage == setPage && setPage.FaderChannel == mixer.FaderChannels[index])
            {
                NavigateBack();
                return;
            }

            // Resets the history so ESC from the set page always lands on home, however deep the
            // menu was before. The following call passes false so nothing else is pushed.
            pageStack.Clear();
            pageStack.Push(HomePageCurrent);
            // The channel travels as a mixer entity. ShowPage assigns it to the page's
            // FaderChannel and gives it mixer.Sources as AvailableSources.
            PageChangeRequest(setPage, false, mixer.FaderChannels[index]);
        }

        /// <summary>
        /// Output button toggle. On the outputs page it goes home. Elsewhere it opens the outputs
        /// page with only home beneath it on the stack.
        /// </summary>
        public void NavigateOutput()
        {
            if (currentPage == outputsPage1)
            {
                NavigateHome();
                return;
            }

            pageStack.Clear();
            pageStack.Push(HomePageCurrent);
            // The null here reaches ShowPage as a null entity array, so the outputs page takes
            // entities from the page being left, if that page holds any.
            PageChangeRequest(outputsPage1, false, null);
        }

        /// <summary>
        /// Monitoring encoder press. It maps studio/control-room and headphone/speaker to one of
        /// four pages. For example, cr with enc_hdp_press gives HDP-CRM, and st with enc_spk_press
        /// gives SPK-STUDIO. Any other function value leaves page null and the call is ignored.
        /// Pressing the same combination again while its page is showing returns home.
        /// </summary>
        public void NavigateMonitoring(StudioControlRoomValue stcrm, OxygenProtocolOutputFunction hdpspk)
        {
            
            IDisplayPage page = null;
            if (stcrm == StudioControlRoomValue.cr && hdpspk == OxygenProtocolOutputFunction.enc_hdp_press)
                page = hdpCrmPage;
            else if (stcrm == StudioControlRoomValue.cr && hdpspk == OxygenProtocolOutputFunction.enc_spk_press)
                page = spkCrmPage;
            else if (stcrm == StudioControlRoomValue.st && hdpspk == OxygenProtocolOutputFunction.enc_hdp_press)
                page = hdpStdPage;
            else if (stcrm == StudioControlRoomValue.st && hdpspk == OxygenProtocolOutputFunction.enc_spk_press)
                page = spkStdPage;

            if (page == null)
                return;

            if (currentPage == page)
            {
                NavigateHome();
                return;
            }

            // Same stack reset as the other direct-access buttons: ESC from a monitor page goes
            // straight home.
            pageStack.Clear();
            pageStack.Push(HomePageCurrent);
            PageChangeRequest(page, false, null);
        }

        /// <summary>
        /// Opens the shared EQ page for a fader channel's active source. It is ignored when the
        /// channel index is unknown, there is no active source, the source has no EQ, or the EQ is
        /// disabled. Unlike the set and output buttons, a repeated press does not toggle back.
        /// </summary>
        public void NavigateChannelEq(int index)
        {
            if (!mixer.FaderChannels.ContainsKey(index))
            {
                return;
            }

            if (mixer.FaderChannels[index].ActiveSource == null)
                return;

            if (mixer.FaderChannels[index].ActiveSource.Eq == null)
                return;

            if (!mixer.FaderChannels[index].ActiveSource.Eq.Enable)
                return;

            // Returns when the EQ page already targets this same FaderChannel object, so pressing
            // again keeps the page and its stack as they are.
            if (currentPage == eqPage && eqPage.FaderChannel == mixer.FaderChannels[index])
                return;

            pageStack.Clear();
            pageStack.Push(HomePageCurrent);
            // Passing the FaderChannel lets ShowPage set it on the EQ page. Whether the EQ page
            // also receives the Source depends on which interfaces that page implements.
            PageChangeRequest(eqPage, false, mixer.FaderChannels[index]);
        }

        /// <summary>
        /// Opens the compressor page for a channel's active source. Each guard that fails makes the
        /// call a no-op. With CompressorSettings3kPlus, both the inner Compressor.Enable and the
        /// outer Enable must be true.
        /// </summary>
        public void NavigateChannelCompressor(int index)
        {
            if (!mixer.FaderChannels.ContainsKey(index))
                return;

            if (mixer.FaderChannels[index].ActiveSource == null)
                return;

            if (mixer.FaderChannels[index].ActiveSource.Compressor == null)
                return;

            if (mixer.FaderChannels[index].ActiveSource.Compressor is CompressorSettings3kPlus
                && !((CompressorSettings3kPlus)mixer.FaderChannels[index].ActiveSource.Compressor).Compressor.Enable)
                return;

            if (!mixer.FaderChannels[index].ActiveSource.Compressor.Enable)
                return;

            IDisplayPage compressorPage = null;
            // On o3kplus_mk2-compatible mixers the search is for any ICompressorSettingsPage bound
            // to the source. Otherwise it looks for a SourceDynCompPage3000plusCompressor in
            // compressor mode. CreateDynCompPage builds two such pages per source on o3kplus, and
            // FirstOrDefault takes whichever AllPages yields first.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus_mk2))
                compressorPage = pageManager.AllPages.FirstOrDefault(x => (x is ICompressorSettingsPage) && (x as ICompressorSettingsPage).Source == mixer.FaderChannels[index].ActiveSource);
            else
                compressorPage = pageManager.AllPages.FirstOrDefault(x => (x is SourceDynCompPage3000plusCompressor) &&
                                                                          (x as SourceDynCompPage3000plusCompressor).Mode == GraphPageMode.compressor &&
                                                                          (x as SourceDynCompPage3000plusCompressor).Source == mixer.FaderChannels[index].ActiveSource);

            // No matching page (for example a product where CreateDynCompPage built the older page
            // set) leaves the button without effect.
            if (compressorPage == null)
                return;

            if (currentPage == compressorPage)
                return;

            pageStack.Clear();
            pageStack.Push(HomePageCurrent);
            PageChangeRequest(compressorPage, false, mixer.FaderChannels[index]);
        }

        /// <summary>
        /// Opens the noise-gate (expander) page for a channel's active source. It requires
        /// CompressorSettings3kPlus with its Expander enabled.
        /// </summary>
        public void NavigateChannelNoiseGate(int index)
        {
            if (!mixer.FaderChannels.ContainsKey(index))
                return;

            if (mixer.FaderChannels[index].ActiveSource == null)
                return;

            if (!(mixer.FaderChannels[index].ActiveSource.Compressor is CompressorSettings3kPlus))
                return;

            if (!((CompressorSettings3kPlus)mixer.FaderChannels[index].ActiveSource.Compressor).Expander.Enable)
                return;

            IDisplayPage expanderPage = null;
            // The expander page is only looked up on o3kplus-compatible mixers. Elsewhere
            // expanderPage stays null and the method returns below.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
                expanderPage = pageManager.AllPages.FirstOrDefault(x => (x is SourceDynCompPage3000plusExpander) &&
                                                                        (x as SourceDynCompPage3000plusExpander).Mode == GraphPageMode.noise_gate &&
                                                                        (x as SourceDynCompPage3000plusExpander).Source == mixer.FaderChannels[index].ActiveSource);

            if (expanderPage == null)
                return;

            if (currentPage == expanderPage)
                return;

            pageStack.Clear();
            pageStack.Push(HomePageCurrent);
            PageChangeRequest(expanderPage, false, mixer.FaderChannels[index]);
        }

        /// <summary>
        /// Shows a ShutDownPage built on the spot as "UPDATE COMPLETE", with home under it. It then
        /// locks navigation, so only NavigateHome(true) leaves it.
        /// </summary>
        public void NavigateUpdateComplete()
        {
            pageStack.Clear();
            pageStack.Push(HomePageCurrent);
            PageChangeRequest(new ShutDownPage(true)
            {
                DisplayObserver = this,
                Mixer = mixer,
                PageStack = pageStack,
                PageName = "UPDATE COMPLETE",
            }, false);

            // The lock is set after the page change. Setting it first would make PageChangeRequest
            // and ShowPage reject the very page being shown.
            navigationLocked = true;
        }

        /// <summary>
        /// Jumps to the version page with only home beneath it on the stack.
        /// </summary>
        public void NavigateEmergency()
        {
            pageStack.Clear();
            pageStack.Push(HomePageCurrent);
            // Called without entities, so the params array is empty rather than null. ShowPage
            // therefore neither inherits nor assigns any mixer entity.
            PageChangeRequest(versionPage);
        }

        /// <summary>
        /// Knob turned left. It logs the knob index and forwards it unchanged to the current page
        /// if that page handles knob actions. Pages without IMenuKnobActionDisplayPage ignore it.
        /// The remaining knob handlers below follow the same pattern.
        /// </summary>
        public void KnobLeft(int index)
        {
            if (currentPage == null)
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Knob " + index + " LEFT event");

            if (currentPage is IMenuKnobActionDisplayPage)
                (currentPage as IMenuKnobActionDisplayPage).KnobLeft(index);
        }

        /// <summary>
        /// Knob press, forwarded in the same way. The page decides what the press does, for example
        /// following its own knob link.
        /// </summary>
        public void KnobPress(int index)
        {
            if (currentPage == null)
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Knob " + index + " PRESS event");

            if (currentPage is IMenuKnobActionDisplayPage)
                (currentPage as IMenuKnobActionDisplayPage).KnobPress(index);
        }

        /// <summary>
        /// Knob long press. It is forwarded only to pages implementing IMenuKnobActionDisplayPage.
        /// </summary>
        public void KnobLongPress(int index)
        {
            if (currentPage == null)
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Knob " + index + " LONG PRESS event");

            if (currentPage is IMenuKnobActionDisplayPage)
                (currentPage as IMenuKnobActionDisplayPage).KnobLongPress(index);
        }
        /// <summary>
        /// Knob release. It is logged and forwarded like the other knob events.
        /// </summary>
        public void KnobRelease(int index)
        {
            if (currentPage == null)
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Knob " + index + " RELEASE event");

            if (currentPage is IMenuKnobActionDisplayPage)
                (currentPage as IMenuKnobActionDisplayPage).KnobRelease(index);
        }

        /// <summary>
        /// Knob turned right. It mirrors KnobLeft.
        /// </summary>
        public void KnobRight(int index)
        {
            if (currentPage == null)
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Knob " + index + " RIGHT event");

            if (currentPage is IMenuKnobActionDisplayPage)
                (currentPage as IMenuKnobActionDisplayPage).KnobRight(index);
        }

        /// <summary>
        /// Returns false, after showing an information message and logging it, when the surface
        /// settings forbid display-menu access. Any other permission value allows the menu.
        /// NavigateHome and SetDisplayOnScreen call it before opening the main menu.
        /// </summary>
        public bool CheckMenuPermission()
        {
            if (mixer.SurfaceSettings.DisplayMenuPermission == GenericPermissionEnum.not_allowed)
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.Information, "Menu access is not allowed");
                return false;
            }

            return true;
        }

        /// <summary>
        /// No geometry setup for this display. SetDisplayOnScreen still calls it, so a derived
        /// class can override it.
        /// </summary>
        protected override void SetScreenGeometry()
        {
        }

        /// <summary>
        /// Shows a page as a forward move: restoreStackPageData is false, so the page receives
        /// entities inherited from the page being left.
        /// </summary>
        protected void ShowPage(IDisplayPage page)
        {
            ShowPage(page, false);
        }
        /// <summary>
        /// Private overload used by NavigateBack with restoreStackPageData = true. It passes a null
        /// entity array.
        /// </summary>
        private void ShowPage(IDisplayPage page, bool restoreStackPageData)
        {
            ShowPage(page, restoreStackPageData, null);
        }
        /// <summary>
        /// Central page switch. In order it: checks the lock; maps any home page to the configured
        /// one; runs the access-code and reboot checks (each can divert to another page); takes the
        /// data bundle from the leaving page and clears its EQ/set "showing" flags; leaves the
        /// page; works out which mixer entities go to the new page; hands the bundle over; lets the
        /// base class show it; and refreshes the menu LEDs.
        /// </summary>
        protected override void ShowPage(IDisplayPage page, bool restoreStackPageData, params IMixerEntity[] mixerEntities)
        {
            // While locked, nothing can be shown, including the code-input page that CheckCode
            // would otherwise open.
            if (navigationLocked)
                return;

            if (page != null)
                EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "MenuDisplay: show page " + (string.IsNullOrEmpty(page.PageName) ? page.TemplateName : page.PageName));

            var temp = page;
            IDataBundle bundle = null;
            // Any IHomePage request shows HomePageCurrent. The check below and the base call use
            // temp, so the configured home page is what appears and what gets code-checked.
            if (temp is IHomePage)
                temp = HomePageCurrent;

            // CheckCode has already shown the access-code page when it returns false. Continuing
            // here would then replace that page.
            if (!CheckCode(temp, mixerEntities))
                return;

            // CheckReboot also uses the page as requested, not temp. When it returns true it has
            // already shown the reboot page and locked navigation.
            if (CheckReboot(page))
                return;

            // The data bundle is read before LeaveCurrentPage, so a page such as an input page can
            // pass its state to the next page.
            if (currentPage != null)
            {
                var currentPageWithData = currentPage as IDataBundlePage;
                if (currentPageWithData != null)
                    bundle = currentPageWithData.DataBundle;

                // Undoes what OutputPageShowing set when this page was shown: channels stop being
                // marked as showing EQ or set.
                if (currentPage is IEqPage)
                    ShowEqPage(currentPage as IEqPage, false);
                else if (currentPage is SetPage)
                    (currentPage as SetPage).FaderChannel.SetPageShowing = false;

                LeaveCurrentPage();
            }

            // Entities are inherited when none were given, or when the first given one is null.
            // For example, PageChangeRequest(page, false, null) arrives as a null array. Opening
            // an EQ page from a source page without entities then carries the source page's Source
            // and/or FaderChannel, taken from currentPage as it stands at this point. An empty
            // array (Length 0) is not touched.
            if (mixerEntities == null || (mixerEntities.Length != 0 && mixerEntities[0] == null))
            {
                var newMixerEntities = new List<IMixerEntity>();
                if (currentPage is ISourcePage)
                    newMixerEntities.Add((currentPage as ISourcePage).Source);
                if (currentPage is IFaderChannelPage)
                    newMixerEntities.Add((currentPage as IFaderChannelPage).FaderChannel);

                // If the leaving page has neither a source nor a channel, mixerEntities stays as
                // it was, null or holding a null.
                if (newMixerEntities.Count > 0)
                    mixerEntities = newMixerEntities.ToArray();
            }

            // Going back with NavigateBack skips this step, so a stacked page keeps the Source or
            // channel it had before, rather than taking the one from the page being left.
            if (mixerEntities != null && !restoreStackPageData)
            {
                foreach (var ch in mixerEntities)
                {
                    // Each entity is matched to the property whose interface and type fit. A
                    // FaderChannel page also gets the full mixer.Sources list, and EQ band pages
                    // receive the cut or peak settings object.
                    if (temp is ISourcePage && ch is Source)
                        (temp as ISourcePage).Source = ch as Source;

                    if (temp is IFaderChannelPage && ch is FaderChannel)
                    {
                        (temp as IFaderChannelPage).FaderChannel = ch as FaderChannel;
                        (temp as IFaderChannelPage).AvailableSources = mixer.Sources;
                    }

                    if (temp is IEqCutPage && ch is EqCutSettings)
                        (temp as IEqCutPage).CutSettings = ch as EqCutSettings;
                    if (temp is IEqPeakPage && ch is EqPeakSettings)
                        (temp as IEqPeakPage).PeakSettings = ch as EqPeakSettings;
                }
            }

            // The bundle is set even when it is null, so a bundle page reached from a page without
            // a bundle gets null rather than keeping stale data.
            var pageWithBundle = temp as IDataBundlePage;
            if (pageWithBundle != null)
                pageWithBundle.DataBundle = bundle;

            // Shows temp, which may be the configured home page, rather than the requested page.
            base.ShowPage(temp, restoreStackPageData, mixerEntities);

            // LED updates only happen while the display is on screen. When off, SetDisplayOnScreen
            // has already cleared the menu buttons.
            if (OnScreen)
            {
                MenuButtonsUpdate();
            }
            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "MenuDisplay: show page finished");
        }

        /// <summary>
        /// Sends the LED state to every surface through SurfaceManager: left/right from the current
        /// page's siblings, ESC from stack depth, home always on, output from OutputPageShowing.
        /// The last call also sets the EQ/set "showing" flags as a side effect.
        /// </summary>
        protected virtual void MenuButtonsUpdate()
        {
            SurfaceManager.Instance.InvokeMethod("SetLeftLed", currentPage is INavigablePage && ((currentPage as INavigablePage).PageLeft != null));
            SurfaceManager.Instance.InvokeMethod("SetRightLed", currentPage is INavigablePage && ((currentPage as INavigablePage).PageRight != null));
            SurfaceManager.Instance.InvokeMethod("SetEscLed", pageStack.Count > 0);
            SurfaceManager.Instance.InvokeMethod("SetHomeLed", true);
            SurfaceManager.Instance.InvokeMethod("SetOutputLed", OutputPageShowing());
        }

        /// <summary>
        /// Turning off leaves the current page, blanks the display, forgets history and clears the
        /// surface's menu buttons. Turning on requires menu permission; it flashes the menu
        /// buttons, pauses with SystemHelper.Sleep(500), then opens the main menu root rather than
        /// home.
        /// </summary>
        protected override void SetDisplayOnScreen(bool onScreen)
        {
            if (onScreen == false)
            {
                LeaveCurrentPage();
                ClearDisplay();
                pageStack.Clear();
                SurfaceManager.Instance.InvokeMethod("ClearMenuButtons");
            }
            else
            {
                // Without permission nothing is shown, and the state left by the last "off" call
                // is kept.
                if (!CheckMenuPermission())
                    return;

                SetScreenGeometry();
                // The current page is left before the root page is shown, so the root page starts
                // from a page that has already been left.
                LeaveCurrentPage();
                SurfaceManager.Instance.InvokeMethod("FlashMenuButtons");
                SystemHelper.Sleep(500);
                ShowPage(mainMenuRootPage1);
            }
        }

        /// <summary>
        /// Returns whether the output LED should light: true when the outputs page is current or
        /// anywhere on the stack. For EQ and set pages it instead marks the related channels as
        /// showing and returns false. ShowPage clears those marks when the page is left, so calling
        /// this once per page change keeps the marks paired.
        /// </summary>
        protected bool OutputPageShowing()
        {
            var result = false;

            if (currentPage is IEqPage)
                ShowEqPage(currentPage as IEqPage, true);
            else if (currentPage is SetPage)
                (currentPage as SetPage).FaderChannel.SetPageShowing = true;
            else if (currentPage == outputsPage1)
                result = true;
            else if (pageStack.Where(p => p == outputsPage1).Any())
                result = true;

            return result;
        }
        /// <summary>
        /// Sets EqPageShowing on each fader channel whose active source is the EQ page's source.
        /// Several channels can share one source, and all of them get the flag. EQ pages that are
        /// not ISourcePage change nothing.
        /// </summary>
        private void ShowEqPage(IEqPage currentPage, bool showing)
        {
            if (!(currentPage is ISourcePage))
                return;
            foreach (var fc in mixer.FaderChannels.Values)
            {
                if (fc.ActiveSource != (currentPage as ISourcePage).Source)
                    continue;

                fc.EqPageShowing = showing;
            }
        }
        /// <summary>
        /// Returns true when the page may be shown directly. Otherwise it sends the user to the
        /// access-code page and returns false. Pages are exempt when they implement
        /// ICodeBypassablePage, when the page is the code-input page itself, when access codes are
        /// off, while JustEnabled is set, and while the code timeout has not elapsed.
        /// </summary>
        private bool CheckCode(IDisplayPage page, IMixerEntity[] mixerEntities)
        {
            if (page is ICodeBypassablePage)
                return true;

            // Without this exemption, showing the code-input page would call CheckCode again and
            // redirect to itself without end.
            if (page == codeInputPage)
                return true;

            if (!mixer.AccessCode.Enable)
                return true;

            // Opening the main menu root clears JustEnabled, so from there on the normal timeout
            // rule decides. This happens before the JustEnabled test, so the root page itself is
            // already subject to the timeout.
            if (page is MainMenuRootPage)
                mixer.AccessCode.JustEnabled = false;

            if (mixer.AccessCode.JustEnabled)
                return true;

            if (!mixer.AccessCode.IsTimeOutElapsed())
                return true;

            // The code page remembers the requested page and its entities. Initialize receives the
            // original page, not the substituted home page.
            codeInputPage.Initialize(page, mixerEntities);
            ShowPage(codeInputPage);
            return false;
        }
        /// <summary>
        /// On o3kplus-compatible mixers not running on Windows, any page change while an IP reboot
        /// is pending is replaced by a locked NetworkRebootPage. Exceptions are the reboot page
        /// itself, IP pages, and any change made while an IpPage is on the stack, so the user can
        /// keep editing network settings until leaving them.
        /// </summary>
        private bool CheckReboot(IDisplayPage page)
        {
            if (!SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
            {
                return false;
            }

            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                return false;
            }

            // Lets the reboot page through when it comes back through ShowPage, so CheckReboot
            // does not divert its own page.
            if (page is NetworkRebootPage)
            {
                return false;
            }

            if (mixer.IpSettings.RebootPending)
            {
                if (pageStack == null)
                {
                    return false;
                }

                if (page is IpPage)
                {
                    return false;
                }

                // Any IpPage on the stack means the user is still inside the IP menu, so pages
                // opened from there are allowed.
                if (pageStack.Any(x => x is IpPage))
                {
                    return false;
                }

                // History is reduced to [home] before the reboot page is shown, and navigation is
                // locked afterwards. Only NavigateHome(true) unlocks it.
                pageStack.Clear();
                pageStack.Push(HomePageCurrent);
                PageChangeRequest(new NetworkRebootPage
                {
                    DisplayObserver = this,
                    Mixer = mixer,
                    PageStack = pageStack,
                    PageName = "REBOOT"
                }, false);

                navigationLocked = true;
                return true;
            }
            else
            {
                return false;
            }
        }
        #region pages
        /// <summary>
        /// The user-chosen home page from the display settings, or homePage1 when none is set. It
        /// is read on each access, so a change takes effect on the next navigation.
        /// </summary>
        private IDisplayPage HomePageCurrent
        {
            get
            {
                if (mixer.DisplaySettings.LCDHomePage == null)
                    return homePage1;
                else
                    return mixer.DisplaySettings.LCDHomePage;
            }
        }
        /// <summary>
        /// Builds the entire page graph once. Every page is registered with pageManager, and the
        /// pages are linked through PageLeft/PageRight and PageKnob1–4. Order matters: the EQ pages
        /// come first because source builders use eqAdv1Page; the per-source and per-output pages
        /// are keyed by Guid; source category pages are packed into the INPUTS containers; and
        /// SetAllPagesData runs only after the last page exists.
        /// </summary>
        protected override void InitPages()
        {
            //HOME
            codeInputPage = new AccessCodeInputPage(CodeInputMode.input)
            {
                PageName = "INSERT ACCESS CODE",
            };
            // Registered like any other page, and also kept in codeInputPage so CheckCode can
            // redirect to it and recognise it.
            pageManager.Add(codeInputPage);
            homePage1 = new HomePage1
            {
                PageName = "HOME 1"
            };
            pageManager.Add(homePage1);
            var homePage2 = new HomePage2
            {
                PageName = "HOME 2"
            };
            pageManager.Add(homePage2);
            // Both home pages are offered as choices in the display settings. HomePageCurrent
            // returns whichever one mixer.DisplaySettings.LCDHomePage holds.
            mixer.DisplaySettings.LCDHomePages.Add(homePage1);
            mixer.DisplaySettings.LCDHomePages.Add(homePage2);

            //Sources
            setPage = new SetPage();
            pageManager.Add(setPage);
            // Must run before the source loop below. It assigns eqAdv1Page, and AddSourceMicPage,
            // AddSourceMonoPage, AddSourceStereoPage and AddSourceTelBtPage all put that field
            // into a knob slot.
            AddEqPage();

            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Initialize display: inputs");

            foreach (var source in mixer.Sources)
            {
                // SourceEmpty entries get no page. CreateSourcePage can still return null for
                // other unsupported types, and that null is then passed to pageManager.Add.
                if (source is SourceEmpty)
                    continue;

                var sourcePage = CreateSourcePage(source);
                // Source pages are registered with the source's Guid. Later the phone, BT,
                // stream-in and AES entries are fetched from pageManager by passing the source
                // object to GetMixerEntityPage.
                pageManager.Add(sourcePage, source.Guid);
            }

            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Initialize display: outputs");

            foreach (var output in mixer.Outputs)
            {
                if (output is OutputEmpty)
                    continue;

                // Same as for sources: the first page of each output's chain is keyed by the
                // output's Guid. CreateOutputPage has already registered any extra pages in the
                // chain.
                var outputPage = CreateOutputPage(output);
                pageManager.Add(outputPage, output.Guid);
            }

            //Monitoring
            spkCrmPage = new SpkCrmMonitorPage
            {
                PageName = "SPK-CRM",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.speaker),
                Monitoring = mixer.MonitoringControlRoom
            };
            pageManager.Add(spkCrmPage);

            spkStdPage = new SpkStMonitorPage
            {
                PageName = "SPK-STUDIO",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.speaker),
                Monitoring = mixer.MonitoringStudio
            };
            pageManager.Add(spkStdPage);

            hdpCrmPage = new HdpCrmMonitorPage
            {
                PageName = "HDP-CRM",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.headphones),
                Monitoring = mixer.MonitoringControlRoom
            };
            pageManager.Add(hdpCrmPage);

            hdpStdPage = new HdpStMonitorPage
            {
                PageName = "HDP-STUDIO",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.headphones),
                Monitoring = mixer.MonitoringStudio
            };
            pageManager.Add(hdpStdPage);

            // The guest headphone monitor exists only on o3kplus_mk2-compatible mixers. Its
            // presence decides the knob layout of the second MONITOR page below.
            MonitorPage stdGuestHdpPage = null;
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus_mk2))
            {
                stdGuestHdpPage = new HdpGuestMonitorPage
                {
                    PageName = "HDP-GUEST",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.headphones),
                    Monitoring = mixer.MonitoringStudio
                };
                pageManager.Add(stdGuestHdpPage);
            }
            var monitorPage1 = new MainMenuPage
            {
                PageName = "MONITOR",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.outMonitor),
                PageKnob1 = spkCrmPage,
                PageKnob2 = hdpCrmPage,
                PageKnob3 = spkStdPage,
                PageKnob4 = hdpStdPage
            };
            pageManager.Add(monitorPage1);
            var monitorPage2 = new MainMenuPage
            {
                PageName = "MONITOR",
                PageLeft = monitorPage1
            };
            pageManager.Add(monitorPage2);

            var monitorSettingsPage = new MonitorSettingsPage
            {
                PageName = "SETTINGS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.monitor_settings),
            };
            pageManager.Add(monitorSettingsPage);
            // The two MONITOR pages are linked both ways. With a guest page, page 2 reads GUEST
            // then SETTINGS on knobs 1–2; without it, SETTINGS alone sits on knob 1.
            monitorPage1.PageRight = monitorPage2;
            if (stdGuestHdpPage == null)
            {
                monitorPage2.PageKnob1 = monitorSettingsPage;
            }
            else
            {
                monitorPage2.PageKnob1 = stdGuestHdpPage;
                monitorPage2.PageKnob2 = monitorSettingsPage;
            }
            
            // The tone generator's pages are built here, outside the source loop, and keyed by its
            // Guid inside AddSourceToneGenerator. The returned first page is later packed into the
            // INPUTS containers like a category page.
            var tonePage = AddSourceToneGenerator((AbstractEngine.Instance as IOxygenEngine).ToneGenerator);


            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Initialize display: settings");

            //Settings
            INavigablePage gpiPage1 = null;
            // GPI/GPO page handles filled by the product branch below. They stay null when no
            // branch matches, and the GPIO menu then shows empty knobs.
            INavigablePage gpiPage2 = null;
            INavigablePage gpoPage1 = null;
            INavigablePage gpoPage2 = null;
            // The mk2 test comes first, so a product that also matches o3kplus takes this branch:
            // one GPI page and a pair of linked GPO pages, built with GPIOPage indices 0, 1 and 2.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus_mk2))
            {
                var gpio1 = new GPIOPage(0)
                {
                    PageName = "GPI",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpi)
                };
                pageManager.Add(gpio1);
                var gpio2 = new GPIOPage(1)
                {
                    PageName = "GPO",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpo)
                };
                pageManager.Add(gpio2);
                var gpio3 = new GPIOPage(2)
                {
                    PageName = "GPO",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpo),
                    PageLeft = gpio2
                };
                pageManager.Add(gpio3);
                gpio2.PageRight = gpio3;

                gpiPage1 = gpio1;
                gpoPage1 = gpio2;
                gpoPage2 = gpio3;
            }
            else if (SystemHelper.MixerVersion.IsProductCompatible(Product.o1k) || SystemHelper.MixerVersion.IsProductCompatible(Product.o2k))
            {
                var gpio1 = new GPIOPage1k2k(0)
                {
                    PageName = "GPI",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpi)
                };
                pageManager.Add(gpio1);
                var gpio2 = new GPIOPage1k2k(1)
                {
                    PageName = "GPI",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpi),
                    PageLeft = gpio1
                };
                pageManager.Add(gpio2);
                gpio1.PageRight = gpio2;
                var gpio3 = new GPIOPage1k2k(2)
                {
                    PageName = "GPO",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpo)
                };
                pageManager.Add(gpio3);
                var gpio4 = new GPIOPage1k2k(3)
                {
                    PageName = "GPO",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpo),
                    PageLeft = gpio3
                };
                pageManager.Add(gpio4);
                gpio3.PageRight = gpio4;

                gpiPage1 = gpio1;
                gpiPage2 = gpio2;
                gpoPage1 = gpio3;
                gpoPage2 = gpio4;
            }
            else if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
            {
                var gpio1 = new GPIOPage3kplus(0)
                {
                    PageName = "GPI-1 BOARD",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpi)
                };
                pageManager.Add(gpio1);
                var gpio2 = new GPIOPage3kplus(1)
                {
                    PageName = "GPI-1 BOARD",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpi),
                    PageLeft = gpio1
                };
                pageManager.Add(gpio2);
                gpio1.PageRight = gpio2;
                var gpio3 = new GPIOPage3kplus(4)
                {
                    PageName = "GPI-2 BOARD",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpi)
                };
                pageManager.Add(gpio3);
                var gpio4 = new GPIOPage3kplus(5)
                {
                    PageName = "GPI-2 BOARD",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpi),
                    PageLeft = gpio3
                };
                pageManager.Add(gpio4);
                gpio3.PageRight = gpio4;

                var gpio5 = new GPIOPage3kplus(2)
                {
                    PageName = "GPO-1 BOARD",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpo)
                };
                pageManager.Add(gpio5);
                var gpio6 = new GPIOPage3kplus(3)
                {
                    PageName = "GPO-1 BOARD",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpo),
                    PageLeft = gpio5
                };
                pageManager.Add(gpio6);
                gpio5.PageRight = gpio6;
                var gpio7 = new GPIOPage3kplus(6)
                {
                    PageName = "GPO-2 BOARD",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpo)
                };
                pageManager.Add(gpio7);
                var gpio8 = new GPIOPage3kplus(7)
                {
                    PageName = "GPO-2 BOARD",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.gpo),
                    PageLeft = gpio7
                };
                pageManager.Add(gpio8);
                gpio7.PageRight = gpio8;

                gpiPage1 = gpio1;
                gpiPage2 = gpio3;
                gpoPage1 = gpio5;
                gpoPage2 = gpio7;
            }

            // IP entry pages for two address sets. Address 1 has IP, mask and gateway; address 2
            // has IP and mask only. They become knob children of the two IpConfigPage pages.
            var ipInputPage1 = new IpInputPage(IpInputMode.ip1)
            {
                PageName = "IP"
            };
            pageManager.Add(ipInputPage1);
            var ipInputPage2 = new IpInputPage(IpInputMode.mask1)
            {
                PageName = "MASK"
            };
            pageManager.Add(ipInputPage2);
            var ipInputPage3 = new IpInputPage(IpInputMode.gw)
            {
                PageName = "GATEWAY"
            };
            pageManager.Add(ipInputPage3);
            var ipInputPage4 = new IpInputPage(IpInputMode.ip2)
            {
                PageName = "IP"
            };
            pageManager.Add(ipInputPage4);
            var ipInputPage5 = new IpInputPage(IpInputMode.mask2)
            {
                PageName = "MASK"
            };
            pageManager.Add(ipInputPage5);
            var ipConfigPage1 = new IpConfigPage(IpConfigMode.address1)
            {
                PageName = "ADDRESS-1",
                PageKnob2 = ipInputPage1,
                PageKnob3 = ipInputPage2,
                PageKnob4 = ipInputPage3
            };
            pageManager.Add(ipConfigPage1);
            var ipConfigPage2 = new IpConfigPage(IpConfigMode.address2)
            {
                PageName = "ADDRESS-2",
                PageKnob2 = ipInputPage4,
                PageKnob3 = ipInputPage5
            };
            pageManager.Add(ipConfigPage2);
            // DNS uses an IpInputPage as well and sits directly on knob 3 of the TCP-IP menu next
            // to the two address pages.
            var dnsPage = new IpInputPage(IpInputMode.dns)
            {
                PageName = "DNS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.dns)
            };
            pageManager.Add(dnsPage);
            var ipPage = new MainMenuIpPage
            {
                PageName = "TCP-IP",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.tcpip),
                PageKnob1 = ipConfigPage1,
                PageKnob2 = ipConfigPage2,
                PageKnob3 = dnsPage
            };
            pageManager.Add(ipPage);
            var dateSettingPage = new DateTimeInputPage(DateTimeInputMode.date)
            {
                PageName = "DATE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.date),
            };
            pageManager.Add(dateSettingPage);
            var timeSettingPage = new DateTimeInputPage(DateTimeInputMode.time)
            {
                PageName = "TIME",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.time),
            };
            pageManager.Add(timeSettingPage);
            var timeZonePage = new TimeZonePage()
            {
                PageName = "TIME ZONE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.timeZone),
            };
            pageManager.Add(timeZonePage);

            var ntpInputPage = new DateTimeNTPInputPage()
            {
                PageName = "NTP ADDRESS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.ntp),
            };
            pageManager.Add(ntpInputPage);
            var ntpServerPage = new DateTimeNTPServerPage()
            {
                PageName = "NTP ADDRESS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.ntp),
            };
            pageManager.Add(ntpServerPage);

            // The NTP server and NTP address pages are siblings. The NTP SERVER page reaches the
            // pair through knob 3 and the time zone through knob 2.
            ntpServerPage.PageRight = ntpInputPage;
            ntpInputPage.PageLeft = ntpServerPage;

            var ntpPage = new DateTimeNTPPage()
            {
                PageName = "NTP SERVER",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.ntp),
                PageKnob2 = timeZonePage,
                PageKnob3 = ntpServerPage
            };
            pageManager.Add(ntpPage);

            var time_datePage = new MainMenuPage
            {
                PageName = "TIME&DATE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.timeDate),
                PageKnob1 = dateSettingPage,
                PageKnob2 = timeSettingPage,
                PageKnob3 = ntpPage
            };
            pageManager.Add(time_datePage);
            // The four custom color pages are built here but linked later, as knobs 1–4 of the
            // CUSTOM COLOR menu page.
            var customColorPage1 = new CustomColorPage(1)
            {
                PageName = "COLOR-1"
            };
            pageManager.Add(customColorPage1);
            var customColorPage2 = new CustomColorPage(2)
            {
                PageName = "COLOR-2"
            };
            pageManager.Add(customColorPage2);
            var customColorPage3 = new CustomColorPage(3)
            {
                PageName = "COLOR-3"
            };
            pageManager.Add(customColorPage3);
            var customColorPage4 = new CustomColorPage(4)
            {
                PageName = "COLOR-4"
            };
            pageManager.Add(customColorPage4);
            // The button F-light pages form a 1–2–3 chain, and only page 1 is reachable from
            // outside, from knob 1 of button light page 3.
            var buttonFLightPage1 = new ButtonFLightPage(1);
            pageManager.Add(buttonFLightPage1);
            var buttonFLightPage2 = new ButtonFLightPage(2)
            {
                PageLeft = buttonFLightPage1
            };
            pageManager.Add(buttonFLightPage2);
            buttonFLightPage1.PageRight = buttonFLightPage2;
            var buttonFLightPage3 = new ButtonFLightPage(3)
            {
                PageLeft = buttonFLightPage2
            };
            pageManager.Add(buttonFLightPage3);
            buttonFLightPage2.PageRight = buttonFLightPage3;
            var buttonLightPage1 = new ButtonLightPage(1)
            {
                PageName = "BUTTON LIGHT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light)
            };
            pageManager.Add(buttonLightPage1);
            var buttonLightPage2 = new ButtonLightPage(2)
            {
                PageName = "BUTTON LIGHT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light),
            };
            pageManager.Add(buttonLightPage2);
            var buttonLightPage3 = new ButtonLightPage(3)
            {
                PageName = "BUTTON LIGHT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light)
            };
            pageManager.Add(buttonLightPage3);
            
            var customColorPage = new MainMenuPage
            {
                PageName = "CUSTOM COLOR",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.color),
            };
            pageManager.Add(customColorPage);
            customColorPage.PageKnob1 = customColorPage1;
            customColorPage.PageKnob2 = customColorPage2;
            customColorPage.PageKnob3 = customColorPage3;
            customColorPage.PageKnob4 = customColorPage4;

            // The button light pages form a 1–2–3 chain, with CUSTOM COLOR on knob 4 of page 2 and
            // the F-light chain on knob 1 of page 3.
            buttonLightPage1.PageRight = buttonLightPage2;
            buttonLightPage2.PageLeft = buttonLightPage1;
            buttonLightPage2.PageRight = buttonLightPage3;
            buttonLightPage3.PageLeft = buttonLightPage2;
            buttonLightPage2.PageKnob4 = customColorPage;
            buttonLightPage3.PageKnob1 = buttonFLightPage1;

            var displaySettingsLogoPage = new DisplaySettingsLogoPage()
            {
                PageName = "LOGO",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.logo)
            };
            pageManager.Add(displaySettingsLogoPage);
            var displaySettingsPage = new DisplaySettingsPage()
            {
                PageName = "DISPLAY",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.display),
                PageKnob3 = displaySettingsLogoPage
            };
            pageManager.Add(displaySettingsPage);
            // One MR light IP page is shared by all twelve light IDs below. Every first settings
            // page puts it on knob 2.
            var mrlightIpPage = new MrLightSettingsIpPage();
            pageManager.Add(mrlightIpPage);
            // Each light ID gets a linked pair of MrLightSettingsPage (page numbers 1 and 2) bound
            // to the same controller. The same pattern repeats for cr1, cr2, st1, st2 and 1–8.
            var mrlightCr1Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_cr1)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlightCr1Page1);
            var mrlightCr1Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_cr1);
            pageManager.Add(mrlightCr1Page2);
            mrlightCr1Page1.PageRight = mrlightCr1Page2;
            mrlightCr1Page2.PageLeft = mrlightCr1Page1;
            var mrlightCr2Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_cr2)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlightCr2Page1);
            var mrlightCr2Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_cr2);
            pageManager.Add(mrlightCr2Page2);
            mrlightCr2Page1.PageRight = mrlightCr2Page2;
            mrlightCr2Page2.PageLeft = mrlightCr2Page1;
            var mrlightSt1Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_st1)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlightSt1Page1);
            var mrlightSt1Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_st1);
            pageManager.Add(mrlightSt1Page2);
            mrlightSt1Page1.PageRight = mrlightSt1Page2;
            mrlightSt1Page2.PageLeft = mrlightSt1Page1;
            var mrlightSt2Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_st2)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlightSt2Page1);
            var mrlightSt2Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_st2);
            pageManager.Add(mrlightSt2Page2);
            mrlightSt2Page1.PageRight = mrlightSt2Page2;
            mrlightSt2Page2.PageLeft = mrlightSt2Page1;
            var mrlight1Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_1)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlight1Page1);
            var mrlight1Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_1);
            pageManager.Add(mrlight1Page2);
            mrlight1Page1.PageRight = mrlight1Page2;
            mrlight1Page2.PageLeft = mrlight1Page1;
            var mrlight2Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_2)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlight2Page1);
            var mrlight2Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_2);
            pageManager.Add(mrlight2Page2);
            mrlight2Page1.PageRight = mrlight2Page2;
            mrlight2Page2.PageLeft = mrlight2Page1;
            var mrlight3Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_3)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlight3Page1);
            var mrlight3Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_3);
            pageManager.Add(mrlight3Page2);
            mrlight3Page1.PageRight = mrlight3Page2;
            mrlight3Page2.PageLeft = mrlight3Page1;
            var mrlight4Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_4)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlight4Page1);
            var mrlight4Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_4);
            pageManager.Add(mrlight4Page2);
            mrlight4Page1.PageRight = mrlight4Page2;
            mrlight4Page2.PageLeft = mrlight4Page1;
            var mrlight5Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_5)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlight5Page1);
            var mrlight5Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_5);
            pageManager.Add(mrlight5Page2);
            mrlight5Page1.PageRight = mrlight5Page2;
            mrlight5Page2.PageLeft = mrlight5Page1;
            var mrlight6Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_6)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlight6Page1);
            var mrlight6Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_6);
            pageManager.Add(mrlight6Page2);
            mrlight6Page1.PageRight = mrlight6Page2;
            mrlight6Page2.PageLeft = mrlight6Page1;
            var mrlight7Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_7)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlight7Page1);
            var mrlight7Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_7);
            pageManager.Add(mrlight7Page2);
            mrlight7Page1.PageRight = mrlight7Page2;
            mrlight7Page2.PageLeft = mrlight7Page1;
            var mrlight8Page1 = new MrLightSettingsPage(1, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_8)
            {
                PageKnob2 = mrlightIpPage,
            };
            pageManager.Add(mrlight8Page1);
            var mrlight8Page2 = new MrLightSettingsPage(2, mixer.MrLightRgbController, MrLightRgb.MrLightRgbIDs.mrl_8);
            pageManager.Add(mrlight8Page2);
            mrlight8Page1.PageRight = mrlight8Page2;
            mrlight8Page2.PageLeft = mrlight8Page1;
            // Three MR LIGHT menu pages, four lights each, linked left to right: cr1/cr2/st1/st2,
            // then 1–4, then 5–8.
            var mrlightPage_k1k2 = new MainMenuPage
            {
                PageName = "MR LIGHT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light),
            };
            pageManager.Add(mrlightPage_k1k2);
            var mrlightPage_k3k4 = new MainMenuPage
            {
                PageName = "MR LIGHT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light),
            };
            pageManager.Add(mrlightPage_k3k4);
            var mrlightPage_k5k6 = new MainMenuPage
            {
                PageName = "MR LIGHT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light),
            };
            pageManager.Add(mrlightPage_k5k6);
            mrlightPage_k1k2.PageKnob1 = mrlightCr1Page1;
            mrlightPage_k1k2.PageKnob2 = mrlightCr2Page1;
            mrlightPage_k1k2.PageKnob3 = mrlightSt1Page1;
            mrlightPage_k1k2.PageKnob4 = mrlightSt2Page1;
            mrlightPage_k3k4.PageKnob1 = mrlight1Page1;
            mrlightPage_k3k4.PageKnob2 = mrlight2Page1;
            mrlightPage_k3k4.PageKnob3 = mrlight3Page1;
            mrlightPage_k3k4.PageKnob4 = mrlight4Page1;
            mrlightPage_k5k6.PageKnob1 = mrlight5Page1;
            mrlightPage_k5k6.PageKnob2 = mrlight6Page1;
            mrlightPage_k5k6.PageKnob3 = mrlight7Page1;
            mrlightPage_k5k6.PageKnob4 = mrlight8Page1;

            mrlightPage_k1k2.PageRight = mrlightPage_k3k4;
            mrlightPage_k3k4.PageLeft = mrlightPage_k1k2;
            mrlightPage_k3k4.PageRight = mrlightPage_k5k6;
            mrlightPage_k5k6.PageLeft = mrlightPage_k3k4;

            // Eight smart key pages, numbered 1–8, spread over three linked menu pages: keys 1–3
            // on knobs 2–4 of the first, keys 4–7 on knobs 1–4 of the second, key 8 on knob 1 of
            // the third.
            var smartKeyPage1 = new SmartKeyPage(1);
            pageManager.Add(smartKeyPage1);
            var smartKeyPage2 = new SmartKeyPage(2);
            pageManager.Add(smartKeyPage2);
            var smartKeyPage3 = new SmartKeyPage(3);
            pageManager.Add(smartKeyPage3);
            var smartKeyPage4 = new SmartKeyPage(4);
            pageManager.Add(smartKeyPage4);
            var smartKeyPage5 = new SmartKeyPage(5);
            pageManager.Add(smartKeyPage5);
            var smartKeyPage6 = new SmartKeyPage(6);
            pageManager.Add(smartKeyPage6);
            var smartKeyPage7 = new SmartKeyPage(7);
            pageManager.Add(smartKeyPage7);
            var smartKeyPage8 = new SmartKeyPage(8);
            pageManager.Add(smartKeyPage8);

            var smartKeyMainPage = new SmartKeyMenuPage()
            {
                PageName = "SMART KEYS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.smartkey)
            };
            pageManager.Add(smartKeyMainPage);
            var smartKeyMainPageK1 = new MainMenuPage
            {
                PageName = "SMART KEYS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.smartkey)
            };
            pageManager.Add(smartKeyMainPageK1);
            var smartKeyMainPageK2 = new MainMenuPage
            {
                PageName = "SMART KEYS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.smartkey)
            };
            pageManager.Add(smartKeyMainPageK2);

            smartKeyMainPage.PageKnob2 = smartKeyPage1;
            smartKeyMainPage.PageKnob3 = smartKeyPage2;
            smartKeyMainPage.PageKnob4 = smartKeyPage3;
            smartKeyMainPageK1.PageKnob1 = smartKeyPage4;
            smartKeyMainPageK1.PageKnob2 = smartKeyPage5;
            smartKeyMainPageK1.PageKnob3 = smartKeyPage6;
            smartKeyMainPageK1.PageKnob4 = smartKeyPage7;
            smartKeyMainPageK2.PageKnob1 = smartKeyPage8;

            smartKeyMainPage.PageRight = smartKeyMainPageK1;
            smartKeyMainPageK1.PageLeft = smartKeyMainPage;
            smartKeyMainPageK1.PageRight = smartKeyMainPageK2;
            smartKeyMainPageK2.PageLeft = smartKeyMainPageK1;

            var onairTriggerPage = new OnairTriggerPage()
            {
                PageName = "ONAIR TRIGGERS",
                AvailableSources = mixer.Sources
            };
            pageManager.Add(onairTriggerPage);
            // Editing pages for the two access codes, distinct from codeInputPage, which is
            // created in input mode and used by CheckCode.
            var codeInputPage1 = new AccessCodeInputPage(CodeInputMode.editCode1)
            {
                PageName = "CODE 1",
            };
            pageManager.Add(codeInputPage1);
            var codeInputPage2 = new AccessCodeInputPage(CodeInputMode.editCode2)
            {
                PageName = "CODE 2",
            };
            pageManager.Add(codeInputPage2);
            var accessCodePage = new AccessCodePage()
            {
                PageName = "ACCESS CODE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.code),
                PageKnob2 = codeInputPage1,
                PageKnob3 = codeInputPage2
            };
            pageManager.Add(accessCodePage);
            // By default the GPIO menu offers the first GPI page on knob 1 and the first GPO page
            // on knob 2.
            var gpioPage = new GPIOMenuPage(1)
            {
                PageKnob1 = gpiPage1,
                PageKnob2 = gpoPage1
            };
            pageManager.Add(gpioPage);
            
            // On o3kplus excluding the digital variant (the flag mask drops o3kplusDigital), a
            // second GPIO menu page is linked. Knobs 2–4 of the first page are reassigned to the
            // second GPI board, then the two GPO boards.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus & ~Product.o3kplusDigital))
            {
                var gpioPage2 = new GPIOMenuPage(2)
                {
                    PageLeft = gpioPage
                };
                pageManager.Add(gpioPage2);
                gpioPage.PageRight = gpioPage2;

                gpioPage.PageKnob2 = gpiPage2;
                gpioPage.PageKnob3 = gpoPage1;
                gpioPage.PageKnob4 = gpoPage2;
            }

            var communicationsPage = new MainMenuPage
            {
                PageName = "COMMUNICATIONS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.communications),
            };
            pageManager.Add(communicationsPage);
            communicationsPage.PageKnob1 = ipPage;
            communicationsPage.PageKnob2 = time_datePage;
            var energySavingPage1 = new LightAndDisplayEnergySavingPage(1)
            {
                PageName = "ENERGY SAVING"
            };
            pageManager.Add(energySavingPage1);
            var energySavingPage2 = new LightAndDisplayEnergySavingPage(2)
            {
                PageName = "ENERGY SAVING"
            };
            pageManager.Add(energySavingPage2);
            energySavingPage1.PageRight = energySavingPage2;
            energySavingPage2.PageLeft = energySavingPage1;

            var lightAndDisplayPage1 = new LightAndDisplayPage(1)
            {
                PageName = "LIGHT&DISPLAY",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.lightDisplay),
                PageKnob1 = buttonLightPage1,
                PageKnob2 = displaySettingsPage,
            };
            pageManager.Add(lightAndDisplayPage1);
            // mk2 places energy saving on a second LIGHT&DISPLAY page. Other products put it on
            // knob 4 of the first page.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus_mk2))
            {
                var lightAndDisplayPage2 = new LightAndDisplayPage(2)
                {
                    PageLeft = lightAndDisplayPage1,
                    PageKnob1 = energySavingPage1
                };
                pageManager.Add(lightAndDisplayPage2);
                lightAndDisplayPage1.PageRight = lightAndDisplayPage2;
            }
            else
            {
                lightAndDisplayPage1.PageKnob4 = energySavingPage1;
            }

            var webloginPage = new WebLoginPage()
            {
                PageName = "WEB LOGIN",
            };
            pageManager.Add(webloginPage);

            var inputMode1000Page = new InputModePage(1)
            {
                PageName = "INPUT MODE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_mode),
            };
            pageManager.Add(inputMode1000Page);

            // The two INPUT MODE pages are linked left/right. This chain is the default knob 1 of
            // SETTINGS until a product-specific page replaces it further down.
            var inputModePage2 = new InputModePage(2)
            {
                PageName = "INPUT MODE",
                PageLeft = inputMode1000Page,
            };
            pageManager.Add(inputModePage2);

            inputMode1000Page.PageRight = inputModePage2;

            // Each audio board gets a linked input pair plus one output page, grouped under the
            // AUDIO-1 and AUDIO-2 menu pages.
            var inputModeBoard1Page = new InputModePage3500AudioBoard1(1)
            {
                PageName = "INPUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_card1),
            };
            pageManager.Add(inputModeBoard1Page);
            var inputModeBoard1Page2 = new InputModePage3500AudioBoard1(2)
            {
                PageName = "INPUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_card1),
                PageLeft = inputModeBoard1Page,
            };
            pageManager.Add(inputModeBoard1Page2);

            inputModeBoard1Page.PageRight = inputModeBoard1Page2;
            
            var inputModeBoard2Page = new InputModePage3500AudioBoard2(1)
            {
                PageName = "INPUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_card2),
            };
            pageManager.Add(inputModeBoard2Page);
            var inputModeBoard2Page2 = new InputModePage3500AudioBoard2(2)
            {
                PageName = "INPUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_card2),
                PageLeft = inputModeBoard2Page,
            };
            pageManager.Add(inputModeBoard2Page2);

            inputModeBoard2Page.PageRight = inputModeBoard2Page2;

            var outputModeBoard1Page = new OutputModePage3500AudioBoard1(1)
            {
                PageName = "OUTPUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_card1)
            };
            pageManager.Add(outputModeBoard1Page);
            var outputModeBoard2Page = new OutputModePage3500AudioBoard2(1)
            {
                PageName = "OUTPUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_card2)
            };
            pageManager.Add(outputModeBoard2Page);

            var inputAudioPage1 = new MainMenuPage()
            {
                PageName = "AUDIO-1",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_card1),
                PageKnob1 = inputModeBoard1Page,
                PageKnob2 = outputModeBoard1Page
            };
            pageManager.Add(inputAudioPage1);
            var inputAudioPage2 = new MainMenuPage()
            {
                PageName = "AUDIO-2",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio_card2),
                PageKnob1 = inputModeBoard2Page,
                PageKnob2 = outputModeBoard2Page
            };
            pageManager.Add(inputAudioPage2);

            //Dante page
            var inputModeDantePage = new InputModePage3500Dante(1)
            {
                PageName = "INPUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.dante),
            };
            pageManager.Add(inputModeDantePage);

            var outputModeDantePage = new InputModePage3500Dante(3)
            {
                PageName = "OUTPUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.dante)
            };
            pageManager.Add(outputModeDantePage);
            
            if (!SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplusXLR))
            {
                InputModePage3500Dante inputModeDantePage2;
                InputModePage3500Dante outputModeDantePage2;

                inputModeDantePage2 = new InputModePage3500Dante(2)
                {
                    PageName = "INPUT",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.dante),
                    PageLeft = inputModeDantePage
                };
                pageManager.Add(inputModeDantePage2);
                inputModeDantePage.PageRight = inputModeDantePage2;

                outputModeDantePage2 = new InputModePage3500Dante(4)
                {
                    PageName = "OUTPUT",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.dante),
                    PageLeft = outputModeDantePage
                };
                pageManager.Add(outputModeDantePage2);
                outputModeDantePage.PageRight = outputModeDantePage2;
            }

            var dantePage = new MainMenuPage()
            {
                PageName = "DANTE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.dante),
                PageKnob1 = inputModeDantePage,
                PageKnob2 = outputModeDantePage,
            };
            pageManager.Add(dantePage);

            
            var encoderStreamingPage = new MainMenuPage
            {
                PageName = "ENCODER",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.streaming),
            };
            pageManager.Add(encoderStreamingPage);

            var decoderStreamingPage = new MainMenuPage
            {
                PageName = "DECODER",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.streaming),
            };
            pageManager.Add(decoderStreamingPage);

            var streamingPage = new MainMenuPage
            {
                PageName = "STREAMING",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.streaming),
                PageKnob1 = encoderStreamingPage,
                PageKnob2 = decoderStreamingPage,
            };
            pageManager.Add(streamingPage);

            // The INPUT/OUTPUT MODE menu starts with AUDIO-1, AUDIO-2 and DANTE on knobs 1–3. The
            // two blocks below shift these slots per product.
            var inputOutputModePage = new MainMenuPage()
            {
                PageName = "INPUT/OUTPUT MODE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.inputMode),
                PageKnob1 = inputAudioPage1,
                PageKnob2 = inputAudioPage2,
                PageKnob3 = dantePage,
            };
            pageManager.Add(inputOutputModePage);

            // Moves knob 4 into knob 3 and empties knob 4. The initializer gave no knob 4, so
            // unless the page type sets one itself, this removes DANTE: [A1, A2, DANTE, –] becomes
            // [A1, A2, –, –].
            if (!SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus & ~Product.o3kplusXLR))
            {
                inputOutputModePage.PageKnob3 = inputOutputModePage.PageKnob4;
                inputOutputModePage.PageKnob4 = null;
            }
            // On digital-compatible products the slots shift left again, from knob 2 onward. For
            // example, [A1, A2, DANTE, –] becomes [A1, DANTE, –, –]. If the block above already
            // ran, it becomes [A1, –, –, –].
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplusDigital))
            {
                inputOutputModePage.PageKnob2 = inputOutputModePage.PageKnob3;
                inputOutputModePage.PageKnob3 = inputOutputModePage.PageKnob4;
                inputOutputModePage.PageKnob4 = null;
            }
            var inputModePage = new InputModePage1000(1)
            {
                PageName = "INPUT MODE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.inputMode),
            };
            pageManager.Add(inputModePage);

            //SURFACE PLUGIN PAGES
            var surfaceMode1Page = new SurfaceModePage(1)
            {
                PageName = "SURFACE MODE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.surface_mode)
            };
            pageManager.Add(surfaceMode1Page);
            var surfaceMode2Page = new SurfaceModePage(2)
            {
                PageName = "SURFACE MODE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.surface_mode),
                PageLeft = surfaceMode1Page
            };
            pageManager.Add(surfaceMode2Page);
            surfaceMode1Page.PageRight = surfaceMode2Page;

            var faderSettingsPage = new FaderSettingsPage()
            {
                PageName = "FADER SETTINGS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.fader_settings)
            };
            pageManager.Add(faderSettingsPage);
            var vjProModePage = new VjProModePage()
            {
                PageName = "VJ PRO MODE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.vjpro),
                Settings = mixer.AudioSettings.VjProMode,
                AvailableSources = mixer.Sources,
                AvailableBuses = mixer.Buses
            };
            pageManager.Add(vjProModePage);

            #region MIC
            // A source category page lists sources whose exact runtime type is in SourceTypes. All
            // of them share eqAdv1Page, which is passed in here.
            var micPage = new MainMenuSourcesPage(pageManager, eqAdv1Page)
            {
                PageName = "MIC",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.mic),
                SourceTypes = new List<Type>()
                {
                    typeof(SourceMicrophone),
                    typeof(SourceMicGPI),
                    typeof(SourceMonoGPI),
                    typeof(SourceMonoGPI1k),
                    typeof(SourceMicAutoMix),
                }
            };
            pageManager.Add(micPage);
            #endregion
            #region MONO
            var monoPage = new MainMenuSourcesPage(pageManager, eqAdv1Page)
            {
                PageName = "MONO",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.mono),
                SourceTypes = new List<Type>
                {
                    typeof(SourceMicMono)
                }
            };
            pageManager.Add(monoPage);
            #endregion
            #region STEREO
            var stereoPage = new MainMenuSourcesPage(pageManager, eqAdv1Page)
            {
                PageName = "STEREO",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.stereo),
                SourceTypes = new List<Type>
                {
                    typeof(SourceStereo)
                }
            };
            pageManager.Add(stereoPage);
            #endregion
            #region USB
            var usbPage = new MainMenuSourcesPage(pageManager, eqAdv1Page)
            { 
                PageName = "USB",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.USB),
                SourceTypes = new List<Type>
                {
                    typeof(SourceUsb)
                }
            };
            pageManager.Add(usbPage);
            #endregion
            #region DANTE
            var dantePage2 = new MainMenuSourcesPage(pageManager, eqAdv1Page)
            {
                PageName = "DANTE M/ST/TELCO",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.dante),
                SourceTypes = new List<Type>
                {
                    typeof(SourceDante),
                    typeof(SourceDanteMono),
                    typeof(SourceDanteTelco),
                }
            };
            pageManager.Add(dantePage2);
            #endregion
            #region TELCO
            var telcoPage = new MainMenuSourcesPage(pageManager, eqAdv1Page) 
            {
                PageName = "TELCO",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.telco),
                SourceTypes = new List<Type>
                {
                    typeof(SourceTelco)
                }
            };
            pageManager.Add(telcoPage);
            #endregion
            #region INPUTS/EMPTY

            // The three INPUTS pages are containers created with false and without SourceTypes.
            // They are linked 1–2–3 and filled below with category or single-source pages.
            var emptyInputPage1 = new MainMenuSourcesPage(pageManager, eqAdv1Page, false)
            {
                PageName = "INPUTS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.inputs)
            };
            pageManager.Add(emptyInputPage1);
            
            var emptyInputPage2 = new MainMenuSourcesPage(pageManager, eqAdv1Page, false)
            {
                PageName = "INPUTS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.inputs),
                PageLeft = emptyInputPage1,
            };
            pageManager.Add(emptyInputPage2);
            emptyInputPage1.PageRight = emptyInputPage2;

            var emptyInputPage3 = new MainMenuSourcesPage(pageManager, eqAdv1Page, false)
            {
                PageName = "INPUTS",
                PageLeft = emptyInputPage2,
            };
            pageManager.Add(emptyInputPage3);
            emptyInputPage2.PageRight = emptyInputPage3;
            #endregion
            #region PHONE AND BT
            IDisplayPage telephonePage = null;
            // On o3kplus, telephone sources get their own category page. Otherwise the first
            // SourceTelephone's own page is used directly, looked up by its source object. That
            // page may be null, and then the packing step skips it.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
            {
                var telefonoPage = new MainMenuSourcesPage(pageManager, eqAdv1Page)
                {
                    PageName = "PHONE",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.telephone),
                    SourceTypes = new List<Type>
                    {
                        typeof(SourceTelephone)
                    }
                };
                telephonePage = telefonoPage;
                pageManager.Add(telephonePage);
            }
            else
            {
                var telefonoSource = mixer.Sources.FirstOrDefault(x => x is SourceTelephone) as SourceTelephone;
                telephonePage = pageManager.GetMixerEntityPage(telefonoSource);
            }

            IDisplayPage btPage = null;
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
            {
                var btPage1 = new MainMenuSourcesPage(pageManager, eqAdv1Page)
                {
                    PageName = "BT",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.bt),
                    SourceTypes = new List<Type>
                    {
                        typeof(SourceBluetooth)
                    }
                };
                btPage = btPage1;
                pageManager.Add(btPage);
            }
            else
            {
                var btSource = mixer.Sources.FirstOrDefault(x => x is SourceBluetooth) as SourceBluetooth;
                btPage = pageManager.GetMixerEntityPage(btSource);
            }
            #endregion
            #region STREAIN IN
            IDisplayPage streamInPage = null;
            var streamInSource = mixer.Sources.FirstOrDefault(x => x is SourceStreamInO3kPlus) as SourceStreamInO3kPlus;
            if (streamInSource != null)
            {
                streamInPage = pageManager.GetMixerEntityPage(streamInSource);
            }
            #endregion
            #region AES/EBU
            IDisplayPage aesEbuPage = null;
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
            {
                var aesEbuPage1 = new MainMenuSourcesPage(pageManager, eqAdv1Page)
                {
                    PageName = "AESEBU",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.AESEBU),
                    SourceTypes = new List<Type>
                    {
                        typeof(SourceDigital)
                    }
                };
                aesEbuPage = aesEbuPage1;
                pageManager.Add(aesEbuPage);
            }
            else if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus_mk2))
            {
                // On mk2 the AES/EBU entry is the first SourceDigital that is neither SourceUsb
                // nor SourceDante. Products matching neither branch have no AES entry.
                var aesSource = mixer.Sources.FirstOrDefault(x => x is SourceDigital && !(x is SourceUsb) && !(x is SourceDante)) as SourceDigital;
                aesEbuPage = pageManager.GetMixerEntityPage(aesSource);
            }
            #endregion
            
            // Packing order decides where each entry lands. For example, with no enabled mono or
            // USB sources, MIC, STEREO, DANTE and TELCO fill INPUTS 1, and PHONE starts INPUTS 2.
            // The three containers give twelve slots for the eleven candidates.
            var containerPages = new List<MainMenuSourcesPage>
            {
                emptyInputPage1,
                emptyInputPage2,
                emptyInputPage3
            };
            AddSourcePageToFirstFreeContainerPagesSlot(micPage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(monoPage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(stereoPage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(usbPage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(dantePage2, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(telcoPage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(telephonePage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(btPage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(streamInPage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(aesEbuPage, containerPages);
            AddSourcePageToFirstFreeContainerPagesSlot(tonePage, containerPages);

            // If nothing landed on the third INPUTS page, the right link from page 2 is cut so it
            // cannot be reached. Page 3 stays registered.
            if (emptyInputPage3.PageKnob1 == null
            && emptyInputPage3.PageKnob2 == null
            && emptyInputPage3.PageKnob3 == null
            && emptyInputPage3.PageKnob4 == null)
                emptyInputPage2.PageRight = null;



            #region OutputsPages
            #region ANALOG
            // Output category pages select outputs by interface type (analog, digital, Dante), not
            // by exact class.
            var analogPage = new MainMenuOutputsPage(pageManager)
            {
                PageName = "ANALOG",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.outAnalog),
                OutputTypes = new List<Type>
                {
                    typeof(IOutputAnalog)
                }
            };
            pageManager.Add(analogPage);
            #endregion
            #region DIGITAL
            var digitalPage = new MainMenuOutputsPage(pageManager)
            {
                PageName = "DIGITAL",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.outDigital),
                OutputTypes = new List<Type>
                {
                    typeof(IOutputDigital)
                }
            };
            pageManager.Add(digitalPage);
            #endregion
            #region DIGITAL2
            var danteOutputsPage = new MainMenuOutputsPage(pageManager)
            {
                PageName = "DANTE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.dante),
                OutputTypes = new List<Type>
                {
                    typeof(IOutputDante)
                }
            };
            pageManager.Add(danteOutputsPage);
            #endregion
            #region CHANNELS
            var outputChannels = new ChannelsPage(1)
            {
                PageName = "CHANNELS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.channels)
            };
            pageManager.Add(outputChannels);
            #endregion
            #endregion
            // OUTPUTS defaults to ANALOG, DIGITAL and MONITOR on knobs 1–3. The same instance is
            // stored in outputsPage1 for NavigateOutput and the output LED.
            outputsPage1 = new MainMenuPage()
            {
                PageName = "OUTPUTS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.output),
                PageKnob1 = analogPage,
                PageKnob2 = digitalPage,
                PageKnob3 = monitorPage1,
            };
            pageManager.Add(outputsPage1);

            // On o3kplus excluding XLR, DANTE takes knob 3 and MONITOR moves to knob 4.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus & ~Product.o3kplusXLR))
            {
                outputsPage1.PageKnob3 = danteOutputsPage;
                outputsPage1.PageKnob4 = monitorPage1;
            }

            var settingPage = new MainMenuPage()
            {
                PageName = "SETTINGS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.settings),
                PageKnob1 = inputMode1000Page,
                PageKnob2 = surfaceMode1Page,
                PageKnob3 = faderSettingsPage,
                PageKnob4 = vjProModePage
            };
            pageManager.Add(settingPage);

            // SETTINGS knob 1 starts as the INPUT MODE chain. o3kplus replaces it with
            // INPUT/OUTPUT MODE, and o1k|o2k with InputModePage1000. Other products keep the
            // default.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
                settingPage.PageKnob1 = inputOutputModePage;
            else if (SystemHelper.MixerVersion.IsProductCompatible(Product.o1k | Product.o2k))
                settingPage.PageKnob1 = inputModePage;

            var upgradePage = new UpdatePage()
            {
                PageName = "UPGRADE"
            };
            pageManager.Add(upgradePage);

            var slotPage = new SlotPage();
            pageManager.Add(slotPage);


            var pongPage = new PongPage();
            pageManager.Add(pongPage);

            var JukeboxPage = new JukeboxPage();
            pageManager.Add(JukeboxPage);

            var pianoPage = new PianoPage();
            pageManager.Add(pianoPage);

            var doomPage = new DoomPage();
            pageManager.Add(doomPage);
            
            var etchPage = new EtchASketchPage()
            {
                PageName = "ETCH-A-SKETCH"
            };
            pageManager.Add(etchPage);

            // The slot, pong, jukebox, piano, etch-a-sketch and doom pages are not linked as
            // knobs; the version page holds them as properties.
            versionPage = new VersionPage()
            {
                PageName = "VERSION",
                SlotPage = slotPage,
                PongPage = pongPage,
                JukeboxPage = JukeboxPage,
                PianoPage = pianoPage,
                EtchASketchPage = etchPage,
                DoomPage = doomPage,
            };
            pageManager.Add(versionPage);
            var softwarePage = new SoftwarePage()
            {
                PageName = "SOFTWARE",
                PageKnob1 = upgradePage,
                PageKnob2 = versionPage
            };
            pageManager.Add(softwarePage);
            var watchdogPge = new WatchdogPage()
            {
                PageName = "WATCHDOG"
            };
            pageManager.Add(watchdogPge);
            var softwareMenuPage = new MainMenuPage()
            {
                PageName = "SOFTWARE",
                PageLeft = softwarePage,
                PageKnob1 = watchdogPge
            };
            pageManager.Add(softwareMenuPage);
            softwarePage.PageRight = softwareMenuPage;
            var logsPageL7 = new ViewDateLogsPage() {PageName = "SYSTEM LOGS", MainLogPage = true};
            pageManager.Add(logsPageL7);
            var logsPage = new LogsPage()
            {
                PageName = "LOGS",
                PageKnob2 = logsPageL7
            };
            pageManager.Add(logsPage);
            var configurationSaveUsbPage = new ConfigurationSaveNamePage(ConfigSaveLocation.usb)
            {
                PageName = "TO USB"
            };
            pageManager.Add(configurationSaveUsbPage);
            var configurationSaveUsdPage = new ConfigurationSaveNamePage(ConfigSaveLocation.usd)
            {
                PageName = "TO uSD"
            };
            pageManager.Add(configurationSaveUsdPage);
            var configurationSavePage = new ConfigurationSavePage();
            pageManager.Add(configurationSavePage);
            configurationSavePage.PageKnob1 = configurationSaveUsbPage;
            configurationSavePage.PageKnob2 = configurationSaveUsdPage;
            var configurationRestorePage = new ConfigurationRestorePage();
            pageManager.Add(configurationRestorePage);
            var factoryResetPage = new FactoryResetPage();
            pageManager.Add(factoryResetPage);
            
            var configurationMainPage = new MainMenuPage()
            {
                PageName = "CONFIGURATION",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.general_set),
                PageKnob1 = factoryResetPage,
                LabelSlot1 = "FACTORY RESET",
                PageKnob2 = configurationSavePage,
                PageKnob3 = configurationRestorePage
            };
            pageManager.Add(configurationMainPage);
            var diagnosticsLogsPage = new DiagnosticLogsPage()
            {
                PageName = "DIAGNOSTIC LOGS"
            };
            pageManager.Add(diagnosticsLogsPage);
            var diagnosticsTestPage = new DiagnosticsTestPage()
            {
                PageName = "TEST CONFIGURATION"
            };
            pageManager.Add(diagnosticsTestPage);
            var diagnosticsPage1 = new DiagnosticsPage1()
            {
                PageName = "DIAGNOSTICS",
                PageKnob1 = diagnosticsLogsPage
            };
            pageManager.Add(diagnosticsPage1);
            var diagnosticsPage2 = new DiagnosticsPage2()
            {
                PageName = "DIAGNOSTICS",
                PageLeft = diagnosticsPage1,
                PageKnob1 = diagnosticsTestPage
            };
            pageManager.Add(diagnosticsPage2);
            diagnosticsPage1.PageRight = diagnosticsPage2;
            var surfaceLockPage = new SurfaceLockPage
            {
                PageName = "SURFACE LOCK"
            };
            pageManager.Add(surfaceLockPage);
            // The recovery page is only created on o3kplus. On other products the variable stays
            // null when passed to Add and when placed on knob 2 of SERVICE page 3.
            ServiceRecoveryPage serviceRecoveryPage = null;
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
                serviceRecoveryPage = new ServiceRecoveryPage();
            pageManager.Add(serviceRecoveryPage);

            var performancePage1 = new PerformancePage(1);
            pageManager.Add(performancePage1);
            var performancePage2 = new PerformancePage(2);
            pageManager.Add(performancePage2);
            performancePage1.PageRight = performancePage2;
            performancePage2.PageLeft = performancePage1;


            #region MAIN PAGE
            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Initialize display: main");
            var mainPage1 = new MainMenuPage()
            {
                PageName = "AUDIO",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.audio),
                PageKnob1 = settingPage,
                PageKnob2 = emptyInputPage1,
                PageKnob3 = outputsPage1,
                PageKnob4 = outputChannels
            };
            pageManager.Add(mainPage1);
            var mainPage2 = new MainMenuPage()
            {
                PageName = "GENERAL SET.",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.general_set),
                PageKnob1 = gpioPage,
                PageKnob2 = communicationsPage,
                PageKnob3 = accessCodePage,
                PageKnob4 = lightAndDisplayPage1
            };
            pageManager.Add(mainPage2);

            // Third GENERAL SET. page: MR LIGHT with its slot 1 marked disabled, SMART KEYS and
            // ONAIR TRIGGERS. mk2 adds BUS SPEED on knob 4.
            var mainPage3 = new MainMenuPage()
            {
                PageName = "GENERAL SET.",
                PageLeft = mainPage2,
                PageKnob1 = mrlightPage_k1k2,
                Slot1Enabled = false,
                PageKnob2 = smartKeyMainPage,
                PageKnob3 = onairTriggerPage,
            };
            pageManager.Add(mainPage3);
            
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus_mk2))
            {
                var busSpeedPage = new BusSpeedPage()
                {
                    PageName = "BUS SPEED",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.settings)
                };
                pageManager.Add(busSpeedPage);
                mainPage3.PageKnob4 = busSpeedPage;
            }
            mainPage2.PageRight = mainPage3;

            var channelSnapshotScPage1 = new ChannelSnapshotSettingsPage(1)
            {
                PageName = "SETTINGS"
            };
            pageManager.Add(channelSnapshotScPage1);
            var channelSnapshotScPage2 = new ChannelSnapshotSettingsPage(2)
            {
                PageName = "SETTINGS",
                PageLeft = channelSnapshotScPage1,
            };
            pageManager.Add(channelSnapshotScPage2);
            var channelSnapshotScPage3 = new ChannelSnapshotSettingsPage(3)
            {
                PageName = "SETTINGS",
                PageLeft = channelSnapshotScPage2,
            };
            pageManager.Add(channelSnapshotScPage3);
            channelSnapshotScPage1.PageRight = channelSnapshotScPage2;
            channelSnapshotScPage2.PageRight = channelSnapshotScPage3;

            var channelSnapshotPage1 = new ChannelSnapshotPage(1)
            {
                PageName = "SNAPSHOT",
            };
            pageManager.Add(channelSnapshotPage1);
            var channelSnapshotPage2 = new ChannelSnapshotPage(2)
            {
                PageName = "SNAPSHOT"
            };
            pageManager.Add(channelSnapshotPage2);
            // The snapshot settings chain hangs off knob 4 of SNAPSHOT page 2 on o3kplus, and off
            // knob 3 on other products.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
                channelSnapshotPage2.PageKnob4 = channelSnapshotScPage1;
            else
                channelSnapshotPage2.PageKnob3 = channelSnapshotScPage1;
            channelSnapshotPage1.PageRight = channelSnapshotPage2;
            channelSnapshotPage2.PageLeft = channelSnapshotPage1;

            var mainPage4 = new MainMenuPage()
            {
                PageName = "SERVICE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.service),
                PageKnob1 = configurationMainPage,
                PageKnob2 = softwarePage,
                PageKnob3 = logsPage,
                PageKnob4 = webloginPage
            };
            pageManager.Add(mainPage4);
            var servicePage2 = new ServicePage2()
            {
                PageName = "SERVICE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.service),
                PageLeft = mainPage4,
                PageKnob1 = diagnosticsPage1,
                PageKnob2 = surfaceLockPage,
                PageKnob4 = performancePage1
            };
            pageManager.Add(servicePage2);
            mainPage4.PageRight = servicePage2;
            var servicePage3 = new ServicePage3()
            {
                PageName = "SERVICE",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.service),
                PageLeft = servicePage2,
                PageKnob2 = serviceRecoveryPage
            };
            pageManager.Add(servicePage3);
            servicePage2.PageRight = servicePage3;

            // Root of the menu tree: AUDIO, SNAPSHOT, GENERAL SET. and SERVICE on knobs 1–4. Its
            // right sibling holds safe-mode switch-off and reboot.
            mainMenuRootPage1 = new MainMenuRootPage()
            {
                PageName = "MAIN",
                PageKnob1 = mainPage1,
                PageKnob2 = channelSnapshotPage1,
                PageKnob3 = mainPage2,
                PageKnob4 = mainPage4,
            };
            pageManager.Add(mainMenuRootPage1);
            var shutdownPage = new ShutDownPage()
            {
                PageName = "SAFE MODE - SWITCH OFF",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.reboot),
            };
            pageManager.Add(shutdownPage);
            var rebootPage = new RebootPage()
            {
                PageName = "REBOOT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.reboot),
            };
            pageManager.Add(rebootPage);
            var rebootShutdownPage = new MainMenuPage
            {
                PageName = "MAIN",
                PageLeft = mainMenuRootPage1,
                PageKnob1 = shutdownPage,
                PageKnob2 = rebootPage,
            };
            pageManager.Add(rebootShutdownPage);
            mainMenuRootPage1.PageRight = rebootShutdownPage;
            // Runs last, once every page is registered and linked.
            pageManager.SetAllPagesData();

            #endregion
            EngineLogger.AddLog(ENUM_LogType.LOG_SYSTEM, "Initialize display: finished");
        }

        /// <summary>
        /// Puts a page into the first empty knob slot, scanning the containers in list order and,
        /// within a container, knobs 1 to 4. Graph source pages also record their Source in the
        /// matching SourceKnob slot. Null pages and category pages with no engine-enabled source
        /// are skipped. When all slots are full, the page is silently not placed.
        /// </summary>
        private void AddSourcePageToFirstFreeContainerPagesSlot(IDisplayPage sourcePage, List<MainMenuSourcesPage> containerPages)
        {
            if (sourcePage == null)
                return;

            if (sourcePage is MainMenuSourcesPage)
            {
                bool enabled = false;
                foreach (var s in mixer.Sources)
                {
                    // Matching uses the exact runtime type. A source whose type is not itself
                    // listed does not enable the category, even when its class derives from a
                    // listed one.
                    if ((sourcePage as MainMenuSourcesPage).SourceTypes.Any(x => x == s.GetType()))
                    {
                        if (!s.EnabledByEngine)
                        {
                            // A matching source that the engine has not enabled does not count.
                            // The loop goes on, so a later enabled source of a listed type can
                            // still enable the category.
                            continue;
                        }
                        enabled = true;
                        break;
                    }
                }

                if (!enabled)
                    return;
            }

            // Each successful placement returns at once. The next call therefore starts scanning
            // again from the first container and finds the next free slot.
            foreach (var p in containerPages)
            {
                if (p.PageKnob1 == null)
                {
                    p.PageKnob1 = sourcePage;
                    if (sourcePage is AbstractGraphSourcePage)
                        p.SourceKnob1 = (sourcePage as AbstractGraphSourcePage).Source;

                    return;
                }
                if (p.PageKnob2 == null)
                {
                    p.PageKnob2 = sourcePage;
                    if (sourcePage is AbstractGraphSourcePage)
                        p.SourceKnob2 = (sourcePage as AbstractGraphSourcePage).Source;

                    return;
                }
                if (p.PageKnob3 == null)
                {
                    p.PageKnob3 = sourcePage;
                    if (sourcePage is AbstractGraphSourcePage)
                        p.SourceKnob3 = (sourcePage as AbstractGraphSourcePage).Source;

                    return;
                }
                if (p.PageKnob4 == null)
                {
                    p.PageKnob4 = sourcePage;
                    if (sourcePage is AbstractGraphSourcePage)
                        p.SourceKnob4 = (sourcePage as AbstractGraphSourcePage).Source;

                    return;
                }
            }
        }
        /// <summary>
        /// Builds the shared EQ pages: seven band pages (two cut, five peak) and two linked EQ
        /// preset pages. They are arranged over three linked advanced pages — presets, low cut and
        /// bass; bass-mid to high; hi cut. The EQ page opens the first advanced page from knob 4.
        /// The results go into the eqAdv1Page and eqPage fields.
        /// </summary>
        private void AddEqPage()
        {
            var lowCutAdvPage = new EqAdvSetCutPage
            {
                PageName = "LOW CUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.eq_low_Cut)
            };
            var bassAdvPage = new EqAdvSetPeakPage
            {
                PageName = "BASS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.eq_bass)
            };
            var bassMidAdvPage = new EqAdvSetPeakPage
            {
                PageName = "BASS-MID",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.eq_bass_mid)
            };
            var midAdvPage = new EqAdvSetPeakPage
            {
                PageName = "MID",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.eq_mid)
            };
            var midHighAdvPage = new EqAdvSetPeakPage
            {
                PageName = "MID-HIGH",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.eq_mid_high)
            };
            var highAdvPage = new EqAdvSetPeakPage
            {
                PageName = "HIGH",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.eq_high)
            };
            var highCutAdvPage = new EqAdvSetCutPage
            {
                PageName = "HI CUT",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.eq_high_cut)
            };
            var eqSnapshotP1 = new EqSnapshotPage(1)
            {
                PageName = "EQ-PRESETS",
            };
            var eqSnapshotP2 = new EqSnapshotPage(2)
            {
                PageName = "EQ-PRESETS",
            };
            eqSnapshotP1.PageRight = eqSnapshotP2;
            eqSnapshotP2.PageLeft = eqSnapshotP1;
            pageManager.Add(lowCutAdvPage);
            pageManager.Add(bassAdvPage);
            pageManager.Add(bassMidAdvPage);
            pageManager.Add(midAdvPage);
            pageManager.Add(midHighAdvPage);
            pageManager.Add(highAdvPage);
            pageManager.Add(highCutAdvPage);
            pageManager.Add(eqSnapshotP1);
            pageManager.Add(eqSnapshotP2);
            // Stored in the field because every source builder uses it afterwards. Adding it
            // before the source pages exist is what the order in InitPages relies on.
            eqAdv1Page = new EqAdvSetPage1
            {
                PageKnob2 = eqSnapshotP1,
                PageKnob3 = lowCutAdvPage,
                PageKnob4 = bassAdvPage,
            };
            pageManager.Add(eqAdv1Page);
            var eqAdv2Page = new EqAdvSetPage2(2)
            {
                PageKnob1 = bassMidAdvPage,
                PageKnob2 = midAdvPage,
                PageKnob3 = midHighAdvPage,
                PageKnob4 = highAdvPage,
            };
            pageManager.Add(eqAdv2Page);
            eqAdv1Page.PageRight = eqAdv2Page;
            eqAdv2Page.PageLeft = eqAdv1Page;
            var eqAdv3Page = new EqAdvSetPage2(3)
            {
                PageKnob1 = highCutAdvPage,
            };
            pageManager.Add(eqAdv3Page);
            eqAdv2Page.PageRight = eqAdv3Page;
            eqAdv3Page.PageLeft = eqAdv2Page;

            eqPage = new EqPage();
            eqPage.PageKnob4 = eqAdv1Page;
            pageManager.Add(eqPage);
        }
        /// <summary>
        /// Chooses a page set by source type and returns the first page of its chain, or null for
        /// types it does not handle. The caller registers that first page under the source's Guid;
        /// the other pages of the chain are registered by the builders.
        /// </summary>
        public IDisplayPage CreateSourcePage(Source source)
        {
            if (source == null)
                return null;

            // Mono-class sources (microphone or Dante mono) branch further. The automix test comes
            // before the microphone test, so a source matching both gets the automix page set.
            // Anything else in this branch gets the generic mono pages.
            if (source is SourceMicMono || source is SourceDanteMono)
            {
                if (source is SourceMicAutoMix)
                    return AddSourceMicAutomixPage(source as SourceMicAutoMix);

                if (source is SourceMicrophone)
                    return AddSourceMicPage(source as SourceMicrophone);

                return AddSourceMonoPage(source);
            }
            else if (source is ISourceStereo)
            {
                return AddSourceStereoPage(source);
            }
            else if (source is SourceTelBt || source is SourceDanteTelco)
            {
                return AddSourceTelBtPage(source);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the configuration page chain for an output. It picks an icon from PreferredIcon
        /// or, failing that, from the interface type and name prefix. Outputs with no preferred
        /// icon and no analog, digital or tel/BT interface return null. The first page is returned
        /// unregistered, while the extra pages are registered here.
        /// </summary>
        public IDisplayPage CreateOutputPage(Output output)
        {
            if (output == null)
                return null;

            var outputPageNumber = 1;
            var newPage = new OutputConfigPage(outputPageNumber);

            if (output.PreferredIcon != MainMenuImage.none)
                newPage.ImagePath = EnumHelper.GetDescription(output.PreferredIcon);
            else
            {
                if (output is IOutputAnalog)
                {
                    // Name prefixes choose the icon. For example, an analog output named "REC 1"
                    // gets the RCA image, "HEADPHONE" gets the mono image, and any other analog
                    // output gets XLR. A tel/BT output with none of the listed prefixes keeps the
                    // page's default image.
                    if (output.Name.StartsWith("REC"))
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.RCA);
                    else if (output.Name.StartsWith("HEADPHONE"))
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.mono);
                    else
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.XLR);
                }
                else if (output is IOutputDigital)
                {
                    if (output.Name.StartsWith("AESEBU") || output.Name.StartsWith("DIGITAL"))
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.AESEBU);
                    else if (output.Name.StartsWith("DANTE"))
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.dante);
                    else if (output.Name.StartsWith("STREAMER"))
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.streaming);
                    else
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.USB);
                }
                else if (output is IOutputTelBt)
                {
                    if (output.Name.StartsWith("BT"))
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.bt);
                    else if (output.Name.StartsWith("TELEPHONE"))
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.telephone);
                    else if (output.Name.StartsWith("TELCO"))
                        newPage.ImagePath = EnumHelper.GetDescription(MainMenuImage.telco);
                }
                else
                    return null;
            }

            newPage.Output = output;
            newPage.InitControllers();

            var page = newPage;
            // Each page holds four controllers, so each extra group of up to four adds a page
            // linked to the right. For example, with AllControllersCount = 10: 6 left gives page
            // 2, 2 left gives page 3, then -2 stops, for three pages. With four or fewer
            // controllers the first page stays alone.
            var controllersLeft = newPage.AllControllersCount - 4;
            while (controllersLeft > 0)
            {
                outputPageNumber++;

                var pageX = new OutputConfigPage(outputPageNumber)
                {
                    PageLeft = page,
                    Output = newPage.Output
                };
                pageManager.Add(pageX);
                // InitControllers runs after Output is set, because the controller count used by
                // the loop comes from that call on the first page.
                pageX.InitControllers();

                page.PageRight = pageX;
                page = pageX;
                controllersLeft -= 4;
            }
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
            {
                // On o3kplus, if the last page's own controller count is 4 or more, one more page
                // is appended. The advanced output page is then attached to whatever page is last,
                // so an output with 8 controllers ends with page 3 carrying AdvancedPage.
                if (page.PageControllersCount >= 4)
                {
                    outputPageNumber++;

                    var pageX = new OutputConfigPage(outputPageNumber)
                    {
                        PageLeft = page,
                        Output = newPage.Output
                    };
                    pageManager.Add(pageX);
                    pageX.InitControllers();

                    page.PageRight = pageX;
                    page = pageX;
                }

                page.AdvancedPage = new OutputConfigAdvPage
                {
                    Output = newPage.Output
                };
                pageManager.Add(page.AdvancedPage);
            }
            return newPage;
        }
        /// <summary>
        /// Automix microphone pages: a ducking master pair with its change page, two automix-source
        /// pages (four on o3kplus), three linked settings pages, and the main chain. The chain runs
        /// pages 1–2, then from page 2 knob 3 to ADV. SETTINGS, which links right to pages 4–5.
        /// ADV. SETTINGS opens the sources, settings and ducking pages from knobs 1–3.
        /// </summary>
        private IDisplayPage AddSourceMicAutomixPage(SourceMicAutoMix source)
        {
            var duckingPage = new SourceMicDuckingMasterPage(1) {Source = source};
            pageManager.Add(duckingPage);
            var duckingPage2 = new SourceMicDuckingMasterPage(2) {Source = source, PageLeft = duckingPage};
            pageManager.Add(duckingPage2);
            duckingPage.PageRight = duckingPage2;

            // The ducking change page wraps the first ducking master page, which is linked to its
            // own second page. This pattern repeats in each source builder.
            var changeDuckingPage = new SourceDuckingPage(duckingPage) {Source = source};
            pageManager.Add(changeDuckingPage);

            var automixSourcesPage = new SourceMicAutomixSourcesPage(1) {Source = source};
            pageManager.Add(automixSourcesPage);
            var automixSourcesPage2 = new SourceMicAutomixSourcesPage(2) {Source = source, PageLeft = automixSourcesPage};
            pageManager.Add(automixSourcesPage2);
            automixSourcesPage.PageRight = automixSourcesPage2;

            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
            {
                var automixSourcesPage3 = new SourceMicAutomixSourcesPage(3) {Source = source, PageLeft = automixSourcesPage2};
                pageManager.Add(automixSourcesPage3);
                automixSourcesPage2.PageRight = automixSourcesPage3;

                var automixSourcesPage4 = new SourceMicAutomixSourcesPage(4) {Source = source, PageLeft = automixSourcesPage3};
                pageManager.Add(automixSourcesPage4);
                automixSourcesPage3.PageRight = automixSourcesPage4;
            }

            var mods1Page = new SourceMicAutomixSettingsPage(1) {Source = source};
            pageManager.Add(mods1Page);
            var mods2Page = new SourceMicAutomixSettingsPage(2) {Source = source, PageLeft = mods1Page};
            pageManager.Add(mods2Page);
            mods1Page.PageRight = mods2Page;
            var mods3Page = new SourceMicAutomixSettingsPage(3) {Source = source, PageLeft = mods2Page};
            pageManager.Add(mods3Page);
            mods2Page.PageRight = mods3Page;
            var page1 = new SourceMicAutomixPage(1)
            {
                Source = source,
                PageName = source.Name,
            };
            pageManager.Add(page1);
            var page2 = new SourceMicAutomixPage(2)
            {
                Source = source,
                PageName = source.Name,
            };
            pageManager.Add(page2);
            var advSettingsPage = new SourceMicAutomixPage(3)
            {
                Source = source,
                PageName = "ADV. SETTINGS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.adv_settings)
            };
            pageManager.Add(advSettingsPage);
            var page3 = new SourceMicAutomixPage(4)
            {
                Source = source,
                PageName = source.Name,
            };
            pageManager.Add(page3);
            var page4 = new SourceMicAutomixPage(5)
            {
                Source = source,
                PageName = source.Name,
            };
            pageManager.Add(page4);
            page1.PageRight = page2;
            page2.PageLeft = page1;
            page2.PageKnob3 = advSettingsPage;
            advSettingsPage.PageKnob1 = automixSourcesPage;
            advSettingsPage.PageKnob2 = mods1Page;
            advSettingsPage.PageKnob3 = changeDuckingPage;
            // ADV. SETTINGS has no left link, so left is dark there and ESC uses the stack to
            // return to page 2.
            advSettingsPage.PageRight = page3;
            page3.PageLeft = advSettingsPage;
            page3.PageRight = page4;
            page4.PageLeft = page3;
            return page1;
        }
        /// <summary>
        /// Microphone pages: pages 1–3 linked, page 3 knob 2 opens ADV. SETTINGS, and that starts a
        /// second chain of 4–5–6. ADV. SETTINGS opens the shared EQ, ducking, dynamics and MR light
        /// pages from knobs 1–4, with slot 4 marked disabled.
        /// </summary>
        private IDisplayPage AddSourceMicPage(SourceMicrophone source)
        {
            // The dynamics page set is built first so it can be placed on knob 3 of ADV. SETTINGS.
            // Its pages are registered inside CreateDynCompPage.
            var dynCompPage = CreateDynCompPage(source);
            var duckingPage = new SourceMicDuckingMasterPage(1) { Source = source };
            pageManager.Add(duckingPage);
            var duckingPage2 = new SourceMicDuckingMasterPage(2) { Source = source, PageLeft = duckingPage };
            pageManager.Add(duckingPage2);
            duckingPage.PageRight = duckingPage2;

            var changeDuckingPage = new SourceDuckingPage(duckingPage) { Source = source };
            pageManager.Add(changeDuckingPage);


            var page1 = new SourceMicPage(1)
            {
                Source = source,
                PageName = source.Name,
            };
            pageManager.Add(page1);
            var page2 = new SourceMicPage(2)
            {
                Source = source,
                PageName = source.Name,
            };
            pageManager.Add(page2);
            var page3 = new SourceMicPage(3)
            {
                Source = source,
                PageName = source.Name,
            };
            pageManager.Add(page3);
            var advSettingsPage = new SourceMicPage(4)
            {
                Source = source,
                PageName = "ADV. SETTINGS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.adv_settings),
                PageKnob1 = eqAdv1Page,
                PageKnob2 = changeDuckingPage,
                PageKnob3 = dynCompPage,
                PageKnob4 = CreateMrLightPage(source),
                Slot4Enabled = false,
            };
            pageManager.Add(advSettingsPage);
            var page4 = new SourceMicPage(5)
            {
                Source = source,
                PageName = advSettingsPage.PageName,
            };
            pageManager.Add(page4);
            var page5 = new SourceMicPage(6)
            {
                Source = source,
                PageName = advSettingsPage.PageName,
            };
            pageManager.Add(page5);
            page1.PageRight = page2;
            page2.PageLeft = page1;
            page2.PageRight = page3;
            page3.PageLeft = page2;
            page3.PageKnob2 = advSettingsPage;
            advSettingsPage.PageRight = page4;
            page4.PageLeft = advSettingsPage;
            page4.PageRight = page5;
            page5.PageLeft = page4;

            var page6 = new SourceMicPage(7)
            {
                Source = source,
                PageName = advSettingsPage.PageName,
            };
            pageManager.Add(page6);
            page6.PageLeft = page5;
            page5.PageRight = page6;
            return page1;
        }

        /// <summary>
        /// Mono and Dante mono pages: pages 1–2 linked, page 2 knob 4 opens ADV. SETTINGS (page 3),
        /// which links right to 4–5. Dante mono sources get their own icon on page 1.
        /// </summary>
        private IDisplayPage AddSourceMonoPage(Source source)
        {
            var duckingPage = new SourceMicDuckingMasterPage(1) { Source = source };
            pageManager.Add(duckingPage);
            var duckingPage2 = new SourceMicDuckingMasterPage(2) { Source = source, PageLeft = duckingPage };
            pageManager.Add(duckingPage2);
            duckingPage.PageRight = duckingPage2;

            var changeDuckingPage = new SourceDuckingPage(duckingPage) { Source = source };
            pageManager.Add(changeDuckingPage);


            var page1 = new SourceMonoPage(1)
            {
                Source = source,
                PageName = source.Name
            };
            if (source is SourceDanteMono)
                page1.ImagePath = EnumHelper.GetDescription(MainMenuImage.dante_mono);
            pageManager.Add(page1);
            var page2 = new SourceMonoPage(2)
            {
                Source = source,
                PageName = source.Name
            };
            pageManager.Add(page2);
            var page3 = new SourceMonoPage(3)
            {
                Source = source,
                PageKnob1 = eqAdv1Page,
                PageKnob2 = changeDuckingPage,
                PageKnob3 = CreateDynCompPage(source),
                PageKnob4 = CreateMrLightPage(source),
            };
            // Slot 3 of page 2 is always marked disabled. Slot 3 of ADV. SETTINGS (the dynamics
            // page) is disabled only when the source has no compressor, even though the dynamics
            // pages were still built for it.
            page2.Slot3Enabled = false;
            if (source.Compressor == null)
                page3.Slot3Enabled = false;
            page3.PageName = "ADV. SETTINGS";
            page3.ImagePath = EnumHelper.GetDescription(MainMenuImage.adv_settings);
            pageManager.Add(page3);
            var page4 = new SourceMonoPage(4)
            {
                Source = source,
                PageName = page3.PageName
            };
            pageManager.Add(page4);
            var page5 = new SourceMonoPage(5)
            {
                Source = source,
                PageName = page3.PageName
            };
            pageManager.Add(page5);
            page1.PageRight = page2;
            page2.PageLeft = page1;
            page2.PageKnob4 = page3;
            page3.PageRight = page4;
            page4.PageLeft = page3;
            page4.PageRight = page5;
            page5.PageLeft = page4;
            return page1;
        }

        /// <summary>
        /// Stereo-type pages: page 1 knob 4 opens ADV. SETTINGS (page 2). That page has no left
        /// link and its right chain runs 3–4. Dante, stream-in and USB sources get their own icon
        /// on page 1.
        /// </summary>
        private IDisplayPage AddSourceStereoPage(Source source)
        {
            var duckingPage = new SourceMicDuckingMasterPage(1) {Source = source};
            pageManager.Add(duckingPage);
            var duckingPage2 = new SourceMicDuckingMasterPage(2) {Source = source, PageLeft = duckingPage};
            pageManager.Add(duckingPage2);
            duckingPage.PageRight = duckingPage2;

            var changeDuckingPage = new SourceDuckingPage(duckingPage) {Source = source};
            pageManager.Add(changeDuckingPage);

            var page1 = new SourceStereoPage(1)
            {
                Source = source,
                PageName = source.Name,
            };
            if (source is SourceDante)
                page1.ImagePath = EnumHelper.GetDescription(MainMenuImage.dante_stereo);
            else if (source is SourceStreamInO3kPlus)
                page1.ImagePath = EnumHelper.GetDescription(MainMenuImage.streaming);
            else if (source is SourceUsb)
                page1.ImagePath = EnumHelper.GetDescription(MainMenuImage.USB);
            pageManager.Add(page1);
            var page2 = new SourceStereoPage(2)
            {
                Source = source,
                PageName = source.Name,
                PageKnob1 = eqAdv1Page,
                PageKnob2 = changeDuckingPage,
                PageKnob3 = CreateDynCompPage(source)
            };

            // The EQ slot is disabled when the source has no EQ, and the dynamics slot when it has
            // no compressor. The pages behind both slots exist either way.
            if (source.Eq == null)
                page2.Slot1Enabled = false;
            if (source.Compressor == null)
                page2.Slot3Enabled = false;

            page2.PageName = "ADV. SETTINGS";
            page2.ImagePath = EnumHelper.GetDescription(MainMenuImage.adv_settings);
            pageManager.Add(page2);
            var page3 = new SourceStereoPage(3)
            {
                Source = source,
                PageName = source.Name
            };
            pageManager.Add(page3);
            var page4 = new SourceStereoPage(4)
            {
                Source = source,
                PageName = source.Name
            };
            pageManager.Add(page4);
            page3.PageRight = page4;
            page4.PageLeft = page3;
            page1.PageKnob4 = page2;
            page2.PageRight = page3;
            page3.PageLeft = page2;
            return page1;
        }

        /// <summary>
        /// Telephone, Bluetooth, telco and Dante telco pages: pages 1–2 linked, page 2 knob 1 opens
        /// ADV. SETTINGS (page 3), which links to 4–5. The icon follows the source type and is left
        /// at the page default when none matches.
        /// </summary>
        private IDisplayPage AddSourceTelBtPage(Source source)
        {
            var duckingPage = new SourceMicDuckingMasterPage(1) { Source = source };
            pageManager.Add(duckingPage);
            var duckingPage2 = new SourceMicDuckingMasterPage(2) { Source = source, PageLeft = duckingPage };
            pageManager.Add(duckingPage2);
            duckingPage.PageRight = duckingPage2;

            var changeDuckingPage = new SourceDuckingPage(duckingPage) { Source = source };
            pageManager.Add(changeDuckingPage);

            var imagePath = MainMenuImage.none;
            // SourceDanteTelco is tested before SourceTelco, so a source matching both gets the
            // Dante telco icon.
            if (source is SourceDanteTelco)
                imagePath = MainMenuImage.dante_telco;
            else if (source is SourceTelco)
                imagePath = MainMenuImage.telco;
            else if (source is SourceTelephone)
                imagePath = MainMenuImage.telephone;
            else if (source is SourceBluetooth)
                imagePath = MainMenuImage.bt;

            var page1 = new SourceTelBtPage(1)
            {
                Source = source,
                PageName = source.Name,
            };
            if (imagePath != MainMenuImage.none)
                page1.ImagePath = EnumHelper.GetDescription(imagePath);

            pageManager.Add(page1);
            var page2 = new SourceTelBtPage(2)
            {
                Source = source,
                PageName = source.Name,
            };
            pageManager.Add(page2);
            var page3 = new SourceTelBtPage(3)
            {
                Source = source,
                PageKnob1 = eqAdv1Page,
                PageKnob2 = changeDuckingPage,
                PageKnob3 = CreateDynCompPage(source),
            };
            if (source.Compressor == null)
                page3.Slot3Enabled = false;

            page3.PageName = "ADV. SETTINGS";
            page3.ImagePath = EnumHelper.GetDescription(MainMenuImage.adv_settings);
            pageManager.Add(page3);
            var page4 = new SourceTelBtPage(4)
            {
                Source = source,
                PageName = page3.PageName
            };
            pageManager.Add(page4);
            var page5 = new SourceTelBtPage(5)
            {
                Source = source,
                PageName = page3.PageName
            };
            pageManager.Add(page5);
            page1.PageRight = page2;
            page2.PageLeft = page1;
            page2.PageKnob1 = page3;

            // Only telco sources get a device page, holding its own IP page on knob 3, on knob 2
            // of page 2.
            if (source is SourceTelco)
            {
                var deviceIpPage = new SourceTelBtDeviceIpPage()
                {
                    Source = source,
                };
                pageManager.Add(deviceIpPage);
                var devicePage = new SourceTelBtDevicePage()
                {
                    Source = source,
                    PageKnob3 = deviceIpPage
                };
                pageManager.Add(devicePage);
                page2.PageKnob2 = devicePage;
            }

            page3.PageRight = page4;
            page4.PageLeft = page3;
            page4.PageRight = page5;
            page5.PageLeft = page4;
            return page1;
        }

        /// <summary>
        /// Tone generator pages: pages 1–2 linked, with ADV. SETTINGS on knob 2 of page 2. Unlike
        /// the other builders, it registers the first page under the source's Guid itself, because
        /// InitPages calls it outside the per-source loop.
        /// </summary>
        private IDisplayPage AddSourceToneGenerator(Source source)
        {
            var page1 = new SourceToneGeneratorePage(1)
            {
                Source = source,
                PageName = source.Name
            };
            pageManager.Add(page1, source.Guid);
            var page2 = new SourceToneGeneratorePage(2)
            {
                Source = source,
                PageName = source.Name
            };
            pageManager.Add(page2);
            var page3 = new SourceToneGeneratorePage(3)
            {
                Source = source,
                PageName = "ADV. SETTINGS",
                ImagePath = EnumHelper.GetDescription(MainMenuImage.adv_settings)
            };
            pageManager.Add(page3);
            page1.PageRight = page2;
            page2.PageLeft = page1;
            page2.PageKnob2 = page3;
            return page1;
        }
        /// <summary>
        /// Builds the dynamics pages for one source and returns their entry page. It is called for
        /// every source that has a compressor-capable page set, whether or not the source has a
        /// compressor. Both variants start with a linked pair of snapshot pages.
        /// </summary>
        private IDisplayPage CreateDynCompPage(Source source)
        {
            var dynamicCompSnapshot1 = new SourceDynCompSnapshotPage(1) { Source = source };
            pageManager.Add(dynamicCompSnapshot1);
            var dynamicCompSnapshot2 = new SourceDynCompSnapshotPage(2) { Source = source };
            pageManager.Add(dynamicCompSnapshot2);
            dynamicCompSnapshot1.PageRight = dynamicCompSnapshot2;
            dynamicCompSnapshot2.PageLeft = dynamicCompSnapshot1;

            // o3kplus layout: a linked compressor pair and a linked expander (noise gate) pair,
            // reached from a graph page that opens snapshot, compressor and expander from knobs
            // 1–3. These are the pages NavigateChannelCompressor and NavigateChannelNoiseGate look
            // up by type, mode and source.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o3kplus))
            {
                dynamicCompSnapshot1.Mode = GraphPageMode.compressor;
                dynamicCompSnapshot2.Mode = GraphPageMode.compressor;

                var dynCompPage4 = new SourceDynCompPage3000plusCompressor(1)
                {
                    Source = source,
                    Mode = GraphPageMode.compressor
                };
                pageManager.Add(dynCompPage4);
                var dynCompPage5 = new SourceDynCompPage3000plusCompressor(2)
                {
                    Source = source,
                    Mode = GraphPageMode.compressor
                };
                pageManager.Add(dynCompPage5);
                dynCompPage4.PageRight = dynCompPage5;
                dynCompPage5.PageLeft = dynCompPage4;


                var dynCompPage6 = new SourceDynCompPage3000plusExpander(1)
                {
                    Source = source,
                    Mode = GraphPageMode.noise_gate
                };
                pageManager.Add(dynCompPage6);
                var dynCompPage7 = new SourceDynCompPage3000plusExpander(2)
                {
                    Source = source,
                    Mode = GraphPageMode.noise_gate
                };
                pageManager.Add(dynCompPage7);
                dynCompPage6.PageRight = dynCompPage7;
                dynCompPage7.PageLeft = dynCompPage6;

                var dynCompPage3000 = new CompressorGraphSourcePage()
                {
                    Source = source,
                    Mode = GraphPageMode.compressor,
                    PageName = "DYN. COMP.",
                    ImagePath = EnumHelper.GetDescription(MainMenuImage.comp_settings)
                };
                pageManager.Add(dynCompPage3000);
                dynCompPage3000.PageKnob1 = dynamicCompSnapshot1;
                dynCompPage3000.PageKnob2 = dynCompPage4;
                dynCompPage3000.PageKnob3 = dynCompPage6;
                // With CompressorSettings3kPlus but no Expander object, the expander slot is
                // marked disabled. The expander pages still exist.
                if (source.Compressor is CompressorSettings3kPlus 
                    && ((CompressorSettings3kPlus)source.Compressor).Expander == null)
                    dynCompPage3000.Slot3Enabled = false;
                return dynCompPage3000;
            }

            {
            // Other products: a linked noise gate pair (page numbers 1–2) and a linked pair of
            // pages numbered 3–4, reached from a main dynamics page on knobs 3 and 4, with the
            // snapshot pages on knob 2.
            var dynCompPage3 = new SourceMicDynCompPage(1)
            {
                ImagePath = EnumHelper.GetDescription(MainMenuImage.expander),
                PageName = "NOISE GATE"
            };
            dynCompPage3.Source = source;
            pageManager.Add(dynCompPage3);
            var dynCompPage4 = new SourceMicDynCompPage(2)
            {
                ImagePath = EnumHelper.GetDescription(MainMenuImage.expander),
                PageName = "NOISE GATE"
            };
            dynCompPage4.Source = source;
            dynCompPage4.PageLeft = dynCompPage3;
            dynCompPage3.PageRight = dynCompPage4;
            pageManager.Add(dynCompPage4);
            var dynCompPage5 = new SourceMicDynCompPage(3){ Source = source };
            pageManager.Add(dynCompPage5);
            var dynCompPage6 = new SourceMicDynCompPage(4){ Source = source };
            dynCompPage6.PageLeft = dynCompPage5;
            dynCompPage5.PageRight = dynCompPage6;
            pageManager.Add(dynCompPage6);
            var dynCompPage7 = new SourceMicDynCompmainPage();
            pageManager.Add(dynCompPage7);

            dynCompPage7.Source = source;
            dynCompPage7.PageKnob2 = dynamicCompSnapshot1;
            dynCompPage7.PageKnob3 = dynCompPage3;
            dynCompPage7.PageKnob4 = dynCompPage5;

            return dynCompPage7;
            }
        }

        /// <summary>
        /// Makes and registers one MR light RGB page bound to the given source. Each call creates a
        /// new page, so each source has its own.
        /// </summary>
        private IDisplayPage CreateMrLightPage(Source s)
        {
            var mrLightPage = new SourceMrLightRGBPage { Source = s };

            pageManager.Add(mrLightPage);
            return mrLightPage;
        }
        #endregion
    }
}
