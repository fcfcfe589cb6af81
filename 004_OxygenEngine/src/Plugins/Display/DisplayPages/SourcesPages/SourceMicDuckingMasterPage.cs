/*
 * Builds the display pages for the master-mode ducking settings of the current source. Page 1
 * holds the mode wheel and the threshold, ducking and attack knobs; page 2 holds the release knob.
 * Refresh does nothing unless Source, its DuckingSettings and their GlobalSettings all exist.
 * Otherwise it builds the controllers, fills the inherited slots, rebuilds the controllers map
 * from the non-null slots and initializes each entry. Knob delegates write the new value into the
 * parameter's SavedValue and redraw the knob with that same value.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceMicDuckingMasterPage : AbstractGraphSourcePage
    {
        private int pageIdx;

        public SourceMicDuckingMasterPage(int pageIdx)
        {
            this.pageIdx = pageIdx;
            ImagePath = MainMenuImage.ducking_master.GetDescription();
            PageName = "MASTER MODE";
        }

        public override void Refresh()
        {
            // If any link in this chain is missing, Refresh returns before base.Refresh and before
            // the map is cleared, so the page keeps whatever controllers it already had.
            if (Source == null)
                return;

            if (Source.DuckingSettings == null)
                return;

            if (Source.DuckingSettings.GlobalSettings == null)
                return;

            // Each local is declared as null first because the knob's delegate refers to its own
            // controller. C# rejects reading a local inside the lambda that initializes it.
            KnobWidgetController ctrlThres = null;
            KnobWidgetController ctrlDuckVal = null;
            KnobWidgetController ctrlAttack = null;
            KnobWidgetController ctrlRelease = null;
            if (pageIdx == 1)
            {
                // The selected index is cast directly to DuckingMasterModeValue, and the current
                // MasterMode is passed in as the starting selection.
                WheelWidgetController ctrlMode = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) =>
                    {
                        this.Source.DuckingSettings.MasterMode = (DuckingMasterModeValue)v;
                    },
                    this.Source.DuckingSettings.MasterMode, "wheel");
                ctrlMode.UpdateValueInternally = true;
                ctrlMode.Description = "STATUS";
                this.ctrlSlot1 = ctrlMode;

                // The knob gets a Clone of the threshold parameter, while its delegate writes to
                // the original parameter's SavedValue. It then echoes the raw v rather than a
                // value read back from the model.
                ctrlThres = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    this.Source.DuckingSettings.GlobalSettings.Threshold.Clone(), v => { this.Source.DuckingSettings.GlobalSettings.Threshold.SavedValue = v; ctrlThres.UpdateValue(false, v); }, "knob");
                ctrlThres.Description = "THRESHOLD";
                this.ctrlSlot2 = ctrlThres;

                ctrlDuckVal = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    this.Source.DuckingSettings.GlobalSettings.DuckingValue.Clone(), v => { this.Source.DuckingSettings.GlobalSettings.DuckingValue.SavedValue = v; ctrlDuckVal.UpdateValue(false, v); }, "knob");
                ctrlDuckVal.Description = "DUCKING";
                this.ctrlSlot3 = ctrlDuckVal;

                ctrlAttack = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    this.Source.DuckingSettings.GlobalSettings.AttackSpeed.Clone(), v => { this.Source.DuckingSettings.GlobalSettings.AttackSpeed.SavedValue = v; ctrlAttack.UpdateValue(false, v); }, "knob");
                ctrlAttack.Description = "ATTACK";
                ctrlAttack.Units = "dB/Sec";
                this.ctrlSlot4 = ctrlAttack;
            }
            else if (pageIdx == 2)
            {
                // Page 2 sets only slot 1; slots 2 to 4 are not touched here.
                ctrlRelease = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                this.Source.DuckingSettings.GlobalSettings.ReleaseSpeed.Clone(), v => { this.Source.DuckingSettings.GlobalSettings.ReleaseSpeed.SavedValue = v; ctrlRelease.UpdateValue(false, v); }, "knob");
                ctrlRelease.Description = "RELEASE";
                ctrlRelease.Units = "dB/Sec";
                this.ctrlSlot1 = ctrlRelease;
            }

            base.Refresh();

            // Clearing first means each key from 1 to 4 is added at most once per refresh.
            this.controllers.Clear();

            if (ctrlSlot1 != null)
                this.controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null)
                this.controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null)
                this.controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null)
                this.controllers.Add(4, ctrlSlot4);

            foreach (IWidgetController item in this.controllers.Values)
            {
                item.Initialize();
            }
        }
    }
}
