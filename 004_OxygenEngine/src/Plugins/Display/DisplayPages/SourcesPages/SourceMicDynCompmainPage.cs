/*
 * Shows the main dynamics compressor page for a source: one wheel selects the compressor mode, and
 * knobs 2 to 4 open other pages. Refresh builds the mode wheel, registers it in slot 1, shows the
 * name of any loaded compressor snapshot, and then hands the page to the source.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;

using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceMicDynCompmainPage : AbstractGraphSourcePage
    {
        private WheelWidgetController? enableController;

        public SourceMicDynCompmainPage() : base()
        {
            TemplateName = "menu-inputs-main";

            PageName = "DYN. COMP.";

            ImagePath = MainMenuImage.dyn_comp.GetDescription();
        }

        /// <summary>
        /// Knobs 2, 3 and 4 open the pages stored in PageKnob2 to PageKnob4 for the same source.
        /// Any other index falls through to the base handling.
        /// </summary>
        public override void KnobPress(int index)
        {
            if (index == 2)
            {
                DisplayObserver.PageChangeRequest(PageKnob2, Source);
            }
            else if (index == 3)
            {
                DisplayObserver.PageChangeRequest(PageKnob3, Source);
            }
            else if (index == 4)
            {
                DisplayObserver.PageChangeRequest(PageKnob4, Source);
            }
            else
            {
                base.KnobPress(index);
            }
        }

        public override void Refresh()
        {
            if (!(Source.Compressor is CompressorSettings compSettings)) return;

            // MODE
            var moderController = new WheelWidgetController(DisplayObserver,
                WheelWidgetMode.singleSelection,
                (v) => compSettings.CompMode = (CompMode)v,
                compSettings.CompMode,
                WidgetUpdateConstants.wheel1);

            // The wheel's integer value is cast straight to CompMode, so wheel positions have to
            // match the enum values.
            moderController.UpdateValueInternally = true;
            moderController.Description = "MODE";

            ctrlSlot1 = moderController;

            base.Refresh();

            var loadedName = Source.CompressorLoadedSnapshotName;
            // The snapshot label is sent only when a name is loaded. For a null or empty name, no
            // update is sent for that label.
            if (!string.IsNullOrEmpty(loadedName))
            {
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(WidgetUpdateConstants.lblCustomName2, WidgetUpdateConstants.textPrimary, loadedName));
            }

            // Only slot 1 is registered here, so the mode wheel is the only controller that is
            // initialized.
            controllers.Clear();

            if (ctrlSlot1 != null)
            {
                controllers.Add(1, ctrlSlot1);
            }
            foreach (var item in controllers.Values)
            {
                item.Initialize();
            }

            Source.Refresh(this);
        }

        public override void SetCompressorEnable(ICompressorSettings settings, ICompressibleMixerEntity parent)
        {
            base.SetCompressorEnable(settings, parent);

            if (Source.Compressor != settings) return;

            if (enableController == null) return;

            // The enable flag is sent to the controller as 1 for enabled and 0 for disabled.
            enableController.UpdateValue(false, settings.Enable ? 1 : 0);
        }
    }
}
