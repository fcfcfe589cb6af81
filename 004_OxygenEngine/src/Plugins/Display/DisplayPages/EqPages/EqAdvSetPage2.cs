/*
 * Second and third EQ overview pages, selected by the index passed to the constructor. Index 2
 * labels four knobs for the bass-mid, mid, mid-high and high bands, and index 3 labels one knob
 * for the high-cut filter. A knob press opens the matching page with the source and that band or
 * filter. Any other index gets no labels and ignores knobs.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Eq;

using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;

using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.EqPages
{
    public class EqAdvSetPage2 : AbstractGraphSourcePage, IEqPage
    {
        /// <summary>
        /// Only 2 and 3 have behavior, and the value stays fixed for the life of the page.
        /// </summary>
        int pageIdx;

        public EqAdvSetPage2(int pageIdx)
        {
            PageName = "ADV. SET";
            this.pageIdx = pageIdx;
        }

        /// <summary>
        /// Unlike the first EQ page, presses that are not routed are dropped here rather than
        /// passed to the base page.
        /// </summary>
        public override void KnobPress(int index)
        {
            if (DisplayObserver == null) return;
            if (pageIdx == 2)
            {
                if (index == 1 && PageKnob1 != null)
                {
                    // A null Eq yields a null second entry rather than an exception.
                    DisplayObserver.PageChangeRequest(PageKnob1, new IMixerEntity[] { Source, Source.Eq == null ? null : Source.Eq.BassMidBand });
                }
                else if (index == 2 && PageKnob2 != null)
                {
                    DisplayObserver.PageChangeRequest(PageKnob2, new IMixerEntity[] { Source, Source.Eq == null ? null : Source.Eq.MidBand });
                }
                else if (index == 3 && PageKnob3 != null)
                {
                    DisplayObserver.PageChangeRequest(PageKnob3, new IMixerEntity[] { Source, Source.Eq == null ? null : Source.Eq.MidHighBand });
                }
                else if (index == 4 && PageKnob4 != null)
                {
                    DisplayObserver.PageChangeRequest(PageKnob4, new IMixerEntity[] { Source, Source.Eq == null ? null : Source.Eq.HighBand });
                }
            }
            else if (pageIdx == 3)
            {
                if (index == 1 && PageKnob1 != null)
                {
                    DisplayObserver.PageChangeRequest(PageKnob1, new IMixerEntity[] { Source, Source.Eq == null ? null : Source.Eq.HighCutFilter });
                }
            }
        }

        public override void Refresh()
        {
            // Only labels are set here; no wheel controllers are created on these pages.
            if(pageIdx == 2)
            {
                LabelSlot1 = "BASS-MID";
                LabelSlot2 = "MID";
                LabelSlot3 = "MID-HIGH";
                LabelSlot4 = "HIGH";
            }
            else if(pageIdx == 3)
            {
                LabelSlot1 = "HIGH-CUT";
            }
            base.Refresh();
        }
    }
}
