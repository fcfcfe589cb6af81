/*
 * Top EQ page with a single mode wheel bound to the source's EqMode, a label showing the loaded EQ
 * snapshot name, and knobs 2 to 4 that open sub-pages. Refresh builds nothing when the source has
 * no EQ. KnobPress hands any knob it does not route to the base page.
 */
using System;

using OxygenEngine.Model;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.EqPages
{
    public class EqAdvSetPage1 : AbstractGraphSourcePage, IEqPage
    {
        public EqAdvSetPage1()
        {
            PageName = "EQ";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.eq);
        }

        public override void KnobPress(int index)
        {
            if (DisplayObserver == null) return;
            if (index == 2 && PageKnob2 != null)
            {
                DisplayObserver.PageChangeRequest(PageKnob2, new IMixerEntity[] { Source });
            }
            else if (index == 3 && PageKnob3 != null)
            {
                // Sub-pages receive the source plus the filter or band they edit. When the source
                // has no EQ, the second entry is null instead of the dereference failing.
                DisplayObserver.PageChangeRequest(PageKnob3, new IMixerEntity[] { Source, Source.Eq == null ? null : Source.Eq.LowCutFilter  });
            }
            else if (index == 4 && PageKnob4 != null)
            {
                DisplayObserver.PageChangeRequest(PageKnob4, new IMixerEntity[] { Source, Source.Eq == null ? null : Source.Eq.BassBand });
            }
            else base.KnobPress(index);
        }

        public override void Refresh()
        {
            if (Source.Eq == null) return;
            WheelWidgetController modeController = new WheelWidgetController(
                DisplayObserver, WheelWidgetMode.singleSelection,
                (v) => Source.Eq.EqMode = (EqMode)v, Source.Eq.EqMode, "wheel1")
            { UpdateValueInternally = true };
            ctrlSlot1 = modeController;
            LabelSlot1 = "MODE";

            base.Refresh();

            //UPDATE EQ PRESET NAME
            string eqPresetName = Source.EqLoadedSnapshotName;
            // The label is written only for a non-empty name, so an empty name leaves whatever the
            // label already showed.
            if (!String.IsNullOrEmpty(eqPresetName)) DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblCustomName2", "textPrimary", eqPresetName));

            controllers.Clear();
            controllers.Add(1, modeController);

            modeController.Initialize();
        }
    }
}
