/*
 * Edits one digital source across four sub-pages, chosen by the constructor's pageIndex. Sub-page
 * 1 holds name, gain and stereo mode; 2 holds balance/pan and the two AUX outputs; 3 holds button
 * and fader-bar colour, on-module mode and F1 mode; 4 holds F2 mode. Refresh builds only that
 * sub-page's controllers, puts them in display slots 1 to 4, registers the non-null ones and hands
 * the page to Source.Refresh. Wheel callbacks cast the selected position to the matching enum and
 * write it to the source. The SetSourceConfig and SetCustomName methods push source changes back
 * into the gain, balance and name controllers.
 */
#region References

using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;

#endregion

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceDigitalPage : AbstractGraphSourcePage, ISourceConfigPage
    {
        /// <summary>
        /// pageIndex is fixed here for the life of the page; any value outside 1 to 4 leaves every
        /// slot empty.
        /// </summary>
        public SourceDigitalPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
        }
        #region Controllers

        private KnobWidgetController gainController;
        private WheelWidgetController nameController;
        private WheelWidgetController stereoModeController;
        private KnobWidgetController balPanController;
        private WheelWidgetController aux1Controller;
        private WheelWidgetController aux2Controller;
        private WheelWidgetController buttonLightController;
        private WheelWidgetController faderLightController;
        private WheelWidgetController onModuleController;
        private WheelWidgetController f1ModeController;
        private WheelWidgetController f2ModeController;

        #endregion
        /// <summary>
        /// Only the constructor assigns this, so each instance only ever creates the controllers of
        /// its own sub-page and the rest stay null.
        /// </summary>
        private int pageIndex = 0;
        /// <summary>
        /// The wheel callback ignores empty strings, so an emptied name never reaches
        /// Source.CustomName; it is cleared here, on leaving, instead. Only a sub-page 1 instance
        /// has a nameController, so only that sub-page can clear the name.
        /// </summary>
        public override void LeavePage()
        {
            if (Source != null && nameController != null && string.IsNullOrEmpty(nameController.BuiltString))
                Source.CustomName = string.Empty;
            base.LeavePage();
        }
        public override void Refresh()
        {
            // Slots are cleared first so that unused slots are null when base.Refresh and the
            // registration below run.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            var srcDigital = Source as SourceDigital;
            // A source that is not SourceDigital ends Refresh here, before base.Refresh, so no
            // controllers are registered and Source.Refresh is not called.
            if (srcDigital == null)
                return;

            if (pageIndex == 1)
            {
                // Gain uses the instant-value knob mode with two setters: the first writes the
                // confirmed GainValue and the second writes GainInstantValue.
                gainController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Source.Gain.Clone(), (v) => { Source.GainValue = v; }, (v) => { Source.GainInstantValue = v; }, "knob2");
                gainController.Description = "GAIN";
                // Empty names from the wheel are ignored, so the stored name stays until LeavePage
                // clears it.
                nameController = new WheelWidgetController(DisplayObserver, (value) => { if (!string.IsNullOrEmpty(value)) Source.CustomName = value; }, Source.CustomName, "wheel1");
                nameController.Description = "NAME";
                stereoModeController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => { SetStereoMode(srcDigital, v); }, srcDigital.StereoMode, "wheel3");
                stereoModeController.UpdateValueInternally = true;
                stereoModeController.Description = "MODE";
                ctrlSlot1 = nameController;
                ctrlSlot2 = gainController;
                ctrlSlot3 = stereoModeController;
                // Slot 4 on this sub-page gets only the label and no controller.
                LabelSlot4 = "EQ";
            }
            else if (pageIndex == 2)
            {
                // Balance/pan is wired like gain: the first setter takes the confirmed value and
                // the second takes the instant value.
                balPanController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Source.BalPan, (v) => { Source.BalPanValue = v; }, (v) => { Source.BalPanInstantValue = v; }, "knob1");
                balPanController.RightLabel = "R";
                balPanController.LeftLabel = "L";
                balPanController.MinValueLabel = "R OFF";
                balPanController.MaxValueLabel = "L OFF";
                balPanController.Description = "BAL/PAN";
                aux1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => { SetAux1(Source, v); }, Source.AUXOutputMode1, "wheel2");
                aux1Controller.UpdateValueInternally = true;
                aux1Controller.Description = "AUX-1";
                aux2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => { SetAux2(Source, v); }, Source.AUXOutputMode2, "wheel3");
                aux2Controller.UpdateValueInternally = true;
                aux2Controller.Description = "AUX-2";
                ctrlSlot1 = balPanController;
                ctrlSlot2 = aux1Controller;
                ctrlSlot3 = aux2Controller;
            }
            else if (pageIndex == 3)
            {
                buttonLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => { SetButtonLight(Source, v); }, Source.ColorButton, "wheelButtonlight");
                buttonLightController.UpdateValueInternally = true;
                buttonLightController.Description = "BUTTON LIGHT";
                faderLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => { SetFaderLight(Source, v); }, Source.ColorFaderBar, "wheelFaderbarlight");
                faderLightController.UpdateValueInternally = true;
                faderLightController.Description = "FADER BAR LIGHT";
                onModuleController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => { SetOnModule(Source, v); }, Source.OnModuleMode, "wheel3");
                onModuleController.UpdateValueInternally = true;
                onModuleController.Description = "ON MODULE";
                f1ModeController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => { SetF1Mode(srcDigital, v); }, srcDigital.F1Mode, "wheel3");
                f1ModeController.UpdateValueInternally = true;
                f1ModeController.Description = "F1 MODE";
                ctrlSlot1 = buttonLightController;
                ctrlSlot2 = faderLightController;
                ctrlSlot3 = onModuleController;
                ctrlSlot4 = f1ModeController;
            }
            // The F2 sub-page puts its only controller in slot 1 and leaves slots 2 to 4 empty.
            if (pageIndex == 4)
            {
                f2ModeController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => { SetF2Mode(srcDigital, v); }, srcDigital.F2Mode, "wheel3");
                f2ModeController.UpdateValueInternally = true;
                f2ModeController.Description = "F2 MODE";
                ctrlSlot1 = f2ModeController;
            }

            base.Refresh();
            controllers.Clear();
            // Only filled slots are registered, each keyed by its slot number, so the keys match
            // the slots even when slots in between are empty. Example: sub-page 4 registers key 1
            // only.
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            foreach (IWidgetController ctrl in controllers.Values)
                ctrl.Initialize();
            Source.Refresh(this);
        }

        /// <summary>
        /// Like the other wheel setters below, this casts the wheel position straight to the enum,
        /// so position n selects the enum value numbered n; a null source is ignored.
        /// </summary>
        void SetF1Mode(SourceDigital srcDigital, int v)
        {
            if (srcDigital == null)
                return;
            srcDigital.F1Mode = (F1ModesDefault)v;
        }
        void SetF2Mode(SourceDigital srcDigital, int v)
        {
            if (srcDigital == null)
                return;
            srcDigital.F2Mode = (F1ModesDefault)v;
        }
        void SetStereoMode(SourceDigital srcDig, int v)
        {
            if (srcDig == null)
                return;
            srcDig.StereoMode = (SourceStereoModeValue)v;
        }

        void SetFaderLight(Source src, int v)
        {
            if (src == null)
                return;
            src.ColorFaderBar = (MixerColor)v;
        }
        void SetButtonLight(Source src, int v)
        {
            if (src == null)
                return;
            src.ColorButton = (MixerColor)v;
        }
        void SetAux1(Source src, int v)
        {
            if (src == null)
                return;
            src.AUXOutputMode1 = (OutputMode)v;
        }
        void SetAux2(Source src, int v)
        {
            if (src == null)
                return;
            src.AUXOutputMode2 = (OutputMode)v;
        }



        /// <summary>
        /// The confirmed and instant variants differ only in the first argument to UpdateValue,
        /// false or true. Each ignores the call when the knob was not built on this sub-page or
        /// when the change is for another source.
        /// </summary>
        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        {
            if (balPanController == null)
                return;
            if (Source != source)
                return;
            balPanController.UpdateValue(false, value);
        }

        public void SetSourceConfigBalPanInstant(Source source, double value)
        {
            if (balPanController == null)
                return;
            if (Source != source)
                return;
            balPanController.UpdateValue(true, value);
        }

        /// <summary>
        /// Gain updates only take effect on sub-page 1, the only one where gainController exists.
        /// </summary>
        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
            if (gainController == null)
                return;
            if (Source != source)
                return;
            if (gainController != null)
                gainController.UpdateValue(false, value);
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
            if (gainController == null)
                return;
            if (Source != source)
                return;
            if (gainController != null)
                gainController.UpdateValue(true, value);
        }

        /// <summary>
        /// Base handling runs first. The name wheel then takes only non-empty names of this page's
        /// own source, so an empty name leaves the wheel's text as it is.
        /// </summary>
        public override void SetCustomName(ICustomNameEntity entity)
        {
            base.SetCustomName(entity);
            if (nameController == null)
                return;
            if (Source != entity)
                return;
            if (DisplayObserver == null)
                return;
            if (string.IsNullOrEmpty(entity.CustomName))
                return;
            nameController.BuiltString = entity.CustomName;
        }

        /// <summary>
        /// Used by the on-module wheel of sub-page 3.
        /// </summary>
        void SetOnModule(Source src, int v)
        {
            if (src == null)
                return;
            src.OnModuleMode = (SourceOnModuleMode)v;
        }
    }
}
