/*
 * Shows a stereo source's settings on one of four display pages, chosen by the index given at
 * construction. Refresh builds that page's knob and wheel controllers and places them in up to
 * four slots. It then calls the base Refresh, rebuilds the controllers dictionary from the
 * non-null slots, initializes each controller, and finally hands the page to Source.Refresh. Each
 * controller's callback writes back to the source through small setters that cast the wheel's
 * integer to an enum. Gain and balance changes that arrive from the source model reach the live
 * knob through the SetSourceConfig methods. Name changes reach the name wheel through
 * SetCustomName.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceStereoPage: AbstractGraphSourcePage, ISourceConfigPage, ISourcePage, ISourceConfigSurface, ISurface, IDisposable, IGainChangerSurface
    {
        /// <summary>
        /// Selects which group of controllers Refresh builds: 1 is name/gain/on-module, 2 is
        /// balance, 3 is modes and AUX-1, 4 is AUX-2 and lights; any other value leaves all four
        /// slots empty.
        /// </summary>
        private int pageIndex = 0;
        /// <summary>
        /// gainController and balPanController stay null unless this instance's pageIndex is 1 or 2
        /// respectively; the SetSourceConfig methods use that null to ignore updates on other
        /// pages.
        /// </summary>
        private KnobWidgetController gainController;
        private WheelWidgetController nameController;
        private WheelWidgetController stereoModeController;
        private WheelWidgetController f2ModeController = null;
        private KnobWidgetController balPanController;
        private WheelWidgetController f1ModeController;
        private WheelWidgetController aux1Controller;
        private WheelWidgetController aux2Controller;
        private WheelWidgetController buttonLightController;
        private WheelWidgetController faderLightController;
        private WheelWidgetController onModuleController;

        public SourceStereoPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
            this.TemplateName = "menu-inputs-main";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.stereo);
        }

        public override void LeavePage()
        {
            // The name wheel's callback never writes an empty string to the source, so a name
            // cleared on screen only takes effect here, when the page is left with an empty built
            // string.
            if (Source != null && nameController != null)
            {
                if (string.IsNullOrEmpty(nameController.BuiltString))
                {
                    Source.CustomName = string.Empty;
                }
            }

            base.LeavePage();
        }

        public override void Refresh()
        {
            // Slots are reset first so controllers from an earlier build do not carry over; page 2
            // fills only slot 4, and pages 1 and 4 leave slot 4 empty.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;
            var srcStereo = Source as ISourceStereo;
            // For a non-stereo source nothing else runs: base Refresh, the controller rebuild and
            // Source.Refresh are all skipped.
            if (srcStereo == null)
                return;

            if (pageIndex == 1)
            {
                // Gain knob in instant-value mode: the first callback stores the value in
                // Source.GainValue, the second in Source.GainInstantValue.
                gainController = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.instantValue, Source.Gain.Clone(), v =>
                {
                    Source.GainValue = v;
                }, v =>
                {
                    Source.GainInstantValue = v;
                }, "knob2");
                gainController.Description = "GAIN";

                nameController = new WheelWidgetController(this.DisplayObserver, (string value) =>
                {
                    // Empty input is ignored here; clearing the name is handled in LeavePage
                    // instead.
                    if (!string.IsNullOrEmpty(value))
                    {
                        Source.CustomName = value;
                    }
                }, Source.CustomName, "wheel1");

                nameController.Description = "NAME";

                onModuleController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    SetOnModule(Source, v);
                }, Source.OnModuleMode, "wheel1");

                onModuleController.UpdateValueInternally = true;
                onModuleController.Description = "ON MODULE";

                ctrlSlot1 = nameController;
                ctrlSlot2 = gainController;
                ctrlSlot3 = onModuleController;
            }
            else if (pageIndex == 2)
            {
                // Balance knob: the first callback writes BalPanValue, the second
                // BalPanInstantValue; its ends are labelled "R OFF" at the minimum and "L OFF" at
                // the maximum.
                balPanController = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.instantValue, Source.BalPan, v =>
                {
                    Source.BalPanValue = v;
                }, v =>
                {
                    Source.BalPanInstantValue = v;
                }, "knob1");
                balPanController.RightLabel = "R";
                balPanController.LeftLabel = "L";
                balPanController.MinValueLabel = "R OFF";
                balPanController.MaxValueLabel = "L OFF";
                balPanController.Description = "BALANCE";
                ctrlSlot4 = balPanController;
            }
            else if (pageIndex == 3)
            {
                // The mode wheels on page 3 write through the ISourceStereo view of the source,
                // while the AUX wheel writes to the Source itself.
                stereoModeController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    SetStereoMode(srcStereo, v);
                }, srcStereo.StereoMode, "wheel3");

                stereoModeController.UpdateValueInternally = true;
                stereoModeController.Description = "MODE";

                f1ModeController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    SetF1Mode(srcStereo, v);
                }, srcStereo.F1Mode, "wheel3");

                f1ModeController.UpdateValueInternally = true;
                f1ModeController.Description = "F1 MODE";

                f2ModeController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    SetF2Mode(srcStereo, v);
                }, srcStereo.F2Mode, "wheel3");

                f2ModeController.UpdateValueInternally = true;
                f2ModeController.Description = "F2 MODE";

                aux1Controller = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    SetAux1(Source, v);
                }, Source.AUXOutputMode1, "wheel2");

                aux1Controller.UpdateValueInternally = true;
                aux1Controller.Description = "AUX-1";

                ctrlSlot1 = stereoModeController;
                ctrlSlot2 = f1ModeController;
                ctrlSlot3 = f2ModeController;
                ctrlSlot4 = aux1Controller;
            }
            else if (pageIndex == 4)
            {
                aux2Controller = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    SetAux2(Source, v);
                }, Source.AUXOutputMode2, "wheel3");

                aux2Controller.UpdateValueInternally = true;
                aux2Controller.Description = "AUX-2";

                buttonLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    SetButtonLight(Source, v);
                }, Source.ColorButton, "wheel3");

                buttonLightController.UpdateValueInternally = true;
                buttonLightController.Description = "BUTTON LIGHT";

                faderLightController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
                {
                    SetFaderLight(Source, v);
                }, Source.ColorFaderBar, "wheel4");
                faderLightController.UpdateValueInternally = true;
                faderLightController.Description = "FADER BAR LIGHT";

                ctrlSlot1 = aux2Controller;
                ctrlSlot2 = buttonLightController;
                ctrlSlot3 = faderLightController;
            }


            // The base Refresh runs after the slots are set and before the dictionary is rebuilt.
            // The dictionary is then refilled only with the non-null slots under keys 1–4, so page
            // 2 ends up with a single entry under key 4.
            base.Refresh();

            {
                controllers.Clear();
                if (ctrlSlot1 != null)
                    controllers.Add(1, ctrlSlot1);
                if (ctrlSlot2 != null)
                    controllers.Add(2, ctrlSlot2);
                if (ctrlSlot3 != null)
                    controllers.Add(3, ctrlSlot3);
                if (ctrlSlot4 != null)
                    controllers.Add(4, ctrlSlot4);

                foreach (var c in controllers.Values)
                {
                    c.Initialize();
                }
            }

            // Runs last, after every controller in the dictionary has been initialized.
            Source.Refresh(this);
        }

        /// <summary>
        /// The wheel position is cast straight to the enum; unlike the other setters, this one also
        /// calls RefreshSourceData after the change.
        /// </summary>
        private void SetStereoMode(ISourceStereo srcStereo, int v)
        {
            if (srcStereo == null)
                return;

            srcStereo.StereoMode = (SourceStereoModeValue)v;
            RefreshSourceData();
        }

        /// <summary>
        /// Same pattern as the setters below: a null source is ignored, and the wheel's integer
        /// position is cast directly to the target enum.
        /// </summary>
        private void SetFaderLight(Source src, int v)
        {
            if (src == null)
                return;
            src.ColorFaderBar = (MixerColor)v;
        }

        private void SetButtonLight(Source src, int v)
        {
            if (src == null)
                return;
            src.ColorButton = (MixerColor)v;
        }

        private void SetF1Mode(ISourceStereo src, int v)
        {
            if (src == null)
                return;
            src.F1Mode = (F1ModesDefault)v;
        }

        private void SetF2Mode(ISourceStereo src, int v)
        {
            if (src == null)
                return;
            src.F2Mode = (F1ModesDefault)v;
        }

        private void SetAux1(Source src, int v)
        {
            if (src == null)
                return;
            src.AUXOutputMode1 = (OutputMode)v;
        }

        private void SetAux2(Source src, int v)
        {
            if (src == null)
                return;
            src.AUXOutputMode2 = (OutputMode)v;
        }

        /// <summary>
        /// Pushes a confirmed balance value into the knob, but only when this page built the
        /// balance knob and the update concerns the source being shown.
        /// </summary>
        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        {
            if (balPanController == null)
                return;
            if (Source != source)
                return;
            balPanController.UpdateValue(false, value);
        }

        /// <summary>
        /// Same checks as the confirmed variant; the value goes to the knob as an instant value.
        /// </summary>
        public void SetSourceConfigBalPanInstant(Source source, double value)
        {
            if (balPanController == null)
                return;
            if (Source != source)
                return;
            balPanController.UpdateValue(true, value);
        }

        /// <summary>
        /// Gain counterpart of the balance methods; it has an effect only on page 1, where
        /// gainController exists.
        /// </summary>
        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
            if (gainController == null)
                return;
            if (Source != source)
                return;
            gainController?.UpdateValue(false, value);
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
            if (gainController == null)
                return;
            if (Source != source)
                return;
            gainController?.UpdateValue(true, value);
        }

        /// <summary>
        /// The base handling always runs first; the name wheel is updated only for the shown
        /// source, with a display observer attached and a non-empty name, so an empty name leaves
        /// the wheel text as it is.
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
        /// Casts the on-module wheel position to SourceOnModuleMode.
        /// </summary>
        private void SetOnModule(Source src, int v)
        {
            if (src == null)
                return;

            src.OnModuleMode = (SourceOnModuleMode)v;
        }
    }
}
