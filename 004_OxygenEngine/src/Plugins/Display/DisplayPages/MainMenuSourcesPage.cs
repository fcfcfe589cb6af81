/*
 * Builds a paged main menu that puts up to four enabled mixer sources of the allowed types on the
 * four knobs, each knob opening the page the page manager returns for its source. CreateNextPage
 * walks Mixer.Sources, skips up to and past LastShownSource when one is set, and fills the knobs
 * in order. When a fifth match exists it builds a follow-on page that starts after knob 4, linked
 * through PageRight and PageLeft. Refresh refills the knobs only when autoFill is on, then pushes
 * custom names and greys out the panels of knobs whose source is disabled.
 */
using GalvoRo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenEngine.Plugins.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public class MainMenuSourcesPage : MainMenuPage, IDisplayNameSurface
    {
        /// <summary>
        /// A source is listed only if its runtime type equals one of these types exactly; a
        /// subclass of a listed type does not match, and an empty list leaves every knob empty.
        /// </summary>
        public List<Type> SourceTypes { get; set; } = new List<Type>();
        /// <summary>
        /// The source shown on knob 4 of the previous page; null means listing starts at the first
        /// matching source.
        /// </summary>
        private Source LastShownSource { get; set; } = null;
        private DisplayPageManager pageManager;
        private IDisplayPage eqAdv1Page;
        /// <summary>
        /// When false, Refresh keeps the current knob assignment; follow-on pages use false because
        /// CreateSourcesPage fills them when they are created.
        /// </summary>
        private bool autoFill;

        public MainMenuSourcesPage(DisplayPageManager pageManager, IDisplayPage eqAdv1Page,bool autoFill = true) : base()
        {
            this.TemplateName = "menu-main";

            this.pageManager = pageManager;
            this.eqAdv1Page = eqAdv1Page;
            this.autoFill = autoFill;
        }

        public Source SourceKnob1 { get; set; }
        public Source SourceKnob2 { get; set; }
        public Source SourceKnob3 { get; set; }
        public Source SourceKnob4 { get; set; }

        /// <summary>
        /// A press on a knob whose source is disabled is swallowed; a knob with no source still
        /// reaches the base handler.
        /// </summary>
        public override void KnobPress(int index)
        {
            if (index == 1 && SourceKnob1 != null && !SourceKnob1.Enabled) return;
            if (index == 2 && SourceKnob2 != null && !SourceKnob2.Enabled) return;
            if (index == 3 && SourceKnob3 != null && !SourceKnob3.Enabled) return;
            if (index == 4 && SourceKnob4 != null && !SourceKnob4.Enabled) return;

            base.KnobPress(index);
        }

        /// <summary>
        /// Only sources sitting on one of this page's knobs are handled; the label is written only
        /// when a custom name exists and differs from Name, otherwise no update is sent.
        /// </summary>
        public void SetCustomName(ICustomNameEntity entity)
        {
            Source s = entity as Source;

            if (s == null) return;

            if (this.DisplayObserver == null) return;

            string knob = string.Empty;

            if (s == this.SourceKnob1)
            {
                knob = "lblCustomName1";
            }
            else if (s == this.SourceKnob2)
            {
                knob = "lblCustomName2";
            }
            else if (s == this.SourceKnob3)
            {
                knob = "lblCustomName3";
            }
            else if (s == this.SourceKnob4)
            {
                knob = "lblCustomName4";
            }
            else return;

            if (!String.IsNullOrEmpty(s.CustomName) && s.CustomName != s.Name)
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(knob, "textPrimary", s.CustomName));
        }

        public override void Refresh()
        {
            // Knobs are refilled before base.Refresh runs, so the rest of the refresh sees the new
            // assignment.
            if (this.autoFill) CreateNextPage();

            base.Refresh();

            // Every mixer source is offered; SetCustomName drops the ones not on a knob.
            foreach (Source mixerSource in Mixer.Sources)
            {
                SetCustomName(mixerSource);
            }


            JArray array = new JArray();

            if(SourceKnob1 != null && !SourceKnob1.Enabled) array.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection1", "enabled", 0));
            if(SourceKnob2 != null && !SourceKnob2.Enabled) array.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection2", "enabled", 0));
            if(SourceKnob3 != null && !SourceKnob3.Enabled) array.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection3", "enabled", 0));
            if(SourceKnob4 != null && !SourceKnob4.Enabled) array.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection4", "enabled", 0));

            // All disabled-panel updates go out as one request, and only if at least one knob is
            // disabled.
            if(array.Count > 0) this.DisplayObserver.PageUpdateRequest(array);
        }

        public void CreateNextPage()
        {
            SourceKnob1 = null;
            SourceKnob2 = null;
            SourceKnob3 = null;
            SourceKnob4 = null;

            bool found = true;
            bool foundNext = false;

            // When continuing from a previous page, every matching source up to and including
            // LastShownSource is skipped; that source still counts as found even if it is now
            // disabled.
            if (LastShownSource != null) found = false;

            foreach (Source source in Mixer.Sources)
            {
                // The type filter runs before the skip logic, so LastShownSource is only
                // recognised if its type is still in SourceTypes.
                if (!SourceTypes.Any(x => x == source.GetType())) continue;

                if(!found)
                {
                    if (source == LastShownSource) found = true;

                    continue;
                }

                if (!source.Enabled)
                {
                    continue;
                }

                // Example: with enabled matches A to F, A to D fill the knobs, E sets foundNext
                // and stops the scan; the next page gets LastShownSource D and shows E and F.
                if (this.SourceKnob1 == null) this.SourceKnob1 = source;
                else if (this.SourceKnob2 == null) this.SourceKnob2 = source;
                else if (this.SourceKnob3 == null) this.SourceKnob3 = source;
                else if (this.SourceKnob4 == null)
                {
                    this.SourceKnob4 = source;
                }
                else
                {
                    foundNext = true;
                    break;
                }
            }

            this.PageKnob1 = this.pageManager.GetMixerEntityPage(this.SourceKnob1);
            this.PageKnob2 = this.pageManager.GetMixerEntityPage(this.SourceKnob2);
            this.PageKnob3 = this.pageManager.GetMixerEntityPage(this.SourceKnob3);
            this.PageKnob4 = this.pageManager.GetMixerEntityPage(this.SourceKnob4);

            // PageRight is cleared when nothing follows, so an older follow-on page is no longer
            // reachable.
            if (foundNext) this.PageRight = CreateSourcesPage();
            else this.PageRight = null;
        }

        private MainMenuSourcesPage CreateSourcesPage()
        {
            // autoFill is false because this page fills itself once below and should keep that set
            // on Refresh.
            MainMenuSourcesPage page = new MainMenuSourcesPage(pageManager, eqAdv1Page, false);
            page.LastShownSource = SourceKnob4;

            page.SourceTypes = SourceTypes;
            page.Mixer = Mixer;
            page.DisplayObserver = DisplayObserver;
            page.PageStack = PageStack;
            page.PageName = PageName;

            page.PageLeft = this;

            // The new page may itself find more sources and build another page, so the whole chain
            // of pages is built at once.
            page.CreateNextPage();
            return page;
        }
    }
}
