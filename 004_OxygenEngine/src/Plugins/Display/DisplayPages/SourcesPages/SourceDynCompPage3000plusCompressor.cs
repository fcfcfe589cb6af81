/*
 * Builds one of two compressor edit pages for a source whose compressor settings are a
 * CompressorSettings3kPlus, and keeps the page's knobs in step with those settings. Refresh reads
 * Source.Compressor and creates the controllers for the page chosen by pageIdx: on page 1 a mode
 * wheel, the ratio and the two thresholds; on page 2 attack, release and hold. It puts them in
 * slots, registers and initializes them, and then calls Source.Refresh(this). Turning a knob
 * writes back into the settings through two lambdas per controller, one for the confirmed value
 * and one for the instant value. The ICompressorEditSurface3000plusCompressor methods work the
 * other way: each pushes a changed value into its knob, but only for this source's own settings
 * and only when that knob exists.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Compressor;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    /// <summary>
    /// Each instance serves the one page fixed at construction. Fields for the other page's knobs
    /// stay null, so callbacks for those parameters stop at their null checks.
    /// </summary>
    public class SourceDynCompPage3000plusCompressor : AbstractGraphSourcePage, ISourcePage,
        ICompressorEditSurface3000plusCompressor, ICompressorEnableStateSurface, ICompressorSettingsPage
    {
        private WheelWidgetController enableController;
        /// <summary>
        /// Each knob field is set by Refresh and kept so the surface callbacks below can update the
        /// knob that is currently built. Every Refresh replaces them with new controllers.
        /// </summary>
        private KnobWidgetController compressionThresholdController;
        private KnobWidgetController compressionRatioController;
        private KnobWidgetController limitingThresholdController;
        private KnobWidgetController attackSpeedController;
        private KnobWidgetController releaseSpeedController;
        private KnobWidgetController holdTimeController;
        /// <summary>
        /// This is assigned only in the constructor. Values 1 and 2 select a layout; any other
        /// value leaves every slot null, so no controllers are registered.
        /// </summary>
        int pageIdx = 0;
        /// <summary>
        /// This one value is given to ApplyValueDelayMsec of every knob on both pages.
        /// </summary>
        int applyValueDelay = 300;

        /// <summary>
        /// The constructor only stores the page index and the page's template, image and name.
        /// Controllers are built later by Refresh, which needs Source.
        /// </summary>
        public SourceDynCompPage3000plusCompressor(int pageIdx) : base()
        {
            this.pageIdx = pageIdx;

            TemplateName = "menu-inputs-main";
            ImagePath = MainMenuImage.dyn_comp.GetDescription();
            PageName = "COMPRESSOR";
        }

        public override void Refresh()
        {
            // Each of the three guards returns before the slots are touched, so a missing source,
            // a missing compressor, or settings of another type leave the earlier controllers in
            // place.
            if (Source == null)
                return;

            if (Source.Compressor == null)
                return;

            ICompressorSettings settings             = Source.Compressor;
            CompressorSettings3kPlus compSettings    = settings as CompressorSettings3kPlus;

            if (compSettings == null)
                return;

            // Slots are cleared first so that a slot the chosen page does not use (slot 4 on page
            // 2) holds no controller from an earlier refresh.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            JArray jitems = new JArray();

            if (pageIdx == 1)
            {
                // The wheel starts at the current CompMode, and its callback casts the selected
                // integer to CompMode and stores it in the settings.
                WheelWidgetController WheelCtrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v => { compSettings.Compressor.CompMode = (CompMode)v; }, compSettings.Compressor.CompMode, "wheel1");
                WheelCtrl.UpdateValueInternally = true;
                WheelCtrl.Description = "MODE";

                // The first lambda sets the confirmed ...Value property and the second sets
                // ...ValueInstant. The ratio passes its parameter object as it is, while the knobs
                // below pass a Clone() of theirs.
                compressionRatioController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Compressor.CompressionRatio, v => { compSettings.Compressor.CompressionRatioValue = v; }, v => { compSettings.Compressor.CompressionRatioValueInstant = v; }, "knob3");
                compressionRatioController.ApplyValueDelayMsec = this.applyValueDelay;
                compressionRatioController.Units = ":1";
                compressionRatioController.Description = "COMP. RATIO";

                compressionThresholdController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Compressor.CompressionThreshold.Clone(), v => { compSettings.Compressor.CompressionThresholdValue = v; }, v => { compSettings.Compressor.CompressionThresholdValueInstant = v; }, "knob4");
                compressionThresholdController.ApplyValueDelayMsec = this.applyValueDelay;
                compressionThresholdController.Description = "COMP. THRESHOLD";

                limitingThresholdController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Compressor.LimitingThreshold.Clone(), v => { compSettings.Compressor.LimitingThresholdValue = v; }, v => { compSettings.Compressor.LimitingThresholdValueInstant = v; }, "knob1");
                limitingThresholdController.ApplyValueDelayMsec = this.applyValueDelay;
                limitingThresholdController.Description = "LIMITING THRES.";

                // Slot order differs from the widget ids: slot 2 is knob3, slot 3 is knob4 and
                // slot 4 is knob1. The slot number becomes the key in controllers below.
                ctrlSlot1 = WheelCtrl;
                ctrlSlot2 = compressionRatioController;
                ctrlSlot3 = compressionThresholdController;
                ctrlSlot4 = limitingThresholdController;
            }
            else if (pageIdx == 2)
            {
                // Page 2 fills three slots with knobs only and has no wheel.
                attackSpeedController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Compressor.AttackSpeed.Clone(), v => { compSettings.Compressor.AttackSpeedValue = v; }, v => { compSettings.Compressor.AttackSpeedValueInstant = v; }, "knob4");
                attackSpeedController.Units = "dB/msec";
                attackSpeedController.ApplyValueDelayMsec = this.applyValueDelay;
                attackSpeedController.ShowValueSign = false;
                attackSpeedController.Description = "ATTACK SPEED";

                releaseSpeedController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Compressor.ReleaseSpeed.Clone(), v => { compSettings.Compressor.ReleaseSpeedValue = v; }, v => { compSettings.Compressor.ReleaseSpeedValueInstant = v; }, "knob1");
                releaseSpeedController.ShowValueSign = false;
                releaseSpeedController.ApplyValueDelayMsec = this.applyValueDelay;
                releaseSpeedController.Units = "dB/msec";
                releaseSpeedController.Description = "RELEASE SPEED";

                holdTimeController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Compressor.HoldTime.Clone(), v => { compSettings.Compressor.HoldTimeValue = v; }, v => { compSettings.Compressor.HoldTimeValueInstant = v; }, "knob2");
                holdTimeController.ShowValueSign = false;
                holdTimeController.ApplyValueDelayMsec = this.applyValueDelay;
                holdTimeController.Units = "sec";
                holdTimeController.Description = "HOLD TIME";

                // Slot 4 stays null on this page, so it gets no entry in controllers.
                ctrlSlot1 = attackSpeedController;
                ctrlSlot2 = releaseSpeedController;
                ctrlSlot3 = holdTimeController;
            }

            if (jitems.Count > 0 && DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(jitems);

            // base.Refresh() runs after the slots are set and before controllers is rebuilt from
            // them.
            base.Refresh();

            // Clearing first drops the previous refresh's controllers, so only the non-null slots
            // of this pass get keys 1 to 4 and are initialized.
            controllers.Clear();
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            foreach (var controller in controllers.Values) controller.Initialize();

            // The source gets this page, which implements the compressor surface interfaces, only
            // after every controller has been initialized.
            Source.Refresh(this);
        }

        /// <summary>
        /// The base handling runs first. After that, the compressor's Enable flag is mirrored into
        /// enableController as 1 or 0, provided the settings belong to this source and the
        /// controller is present.
        /// </summary>
        public override void SetCompressorEnable(ICompressorSettings settings, ICompressibleMixerEntity parent)
        {
            base.SetCompressorEnable(settings, parent);

            // Using != on interface references compares identity, so a notification about any
            // other compressor settings object is ignored.
            if (Source.Compressor != settings)
                return;

            if (enableController == null)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus; 
            if (compSettings != null) enableController.UpdateValue(false, compSettings.Compressor.Enable ? 1 : 0);
        }

        #region ICompressorEditSurface3000plusCompressor implementation
        /// <summary>
        /// Every callback below follows the same pattern: check identity against Source.Compressor,
        /// check that the knob exists, cast to CompressorSettings3kPlus, then call UpdateValue.
        /// Confirmed methods pass false with the ...Value property; Instant methods pass true with
        /// ...ValueInstant.
        /// </summary>
        public void SetCompCompressionThresholdConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            if (compressionThresholdController == null)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            compressionThresholdController.UpdateValue(false, compSettings.Compressor.CompressionThresholdValue);
        }
        public void SetCompCompressionThresholdInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            if (compressionThresholdController == null)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            compressionThresholdController.UpdateValue(true, compSettings.Compressor.CompressionThresholdValueInstant);
        }
        /// <summary>
        /// The ratio knob exists only on a page 1 instance; on page 2 this method returns at the
        /// null check.
        /// </summary>
        public void SetCompCompressionRatioConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            if (compressionRatioController == null)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            compressionRatioController.UpdateValue(false, compSettings.Compressor.CompressionRatioValue);
        }
        public void SetCompCompressionRatioInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            if (compressionRatioController == null)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            compressionRatioController.UpdateValue(true, compSettings.Compressor.CompressionRatioValueInstant);
        }
        /// <summary>
        /// From here on, the knob's null check comes after the cast, which gives the same outcome
        /// as the order above.
        /// </summary>
        public void SetCompLimitingThresholdConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (limitingThresholdController != null) limitingThresholdController.UpdateValue(false, compSettings.Compressor.LimitingThresholdValue);
        }
        public void SetCompLimitingThresholdInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (limitingThresholdController != null) limitingThresholdController.UpdateValue(true, compSettings.Compressor.LimitingThresholdValueInstant);
        }
        /// <summary>
        /// On a page 1 instance attackSpeedController is null, so this method and the release and
        /// hold callbacks update nothing there.
        /// </summary>
        public void SetCompAttackSpeedConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (attackSpeedController != null) attackSpeedController.UpdateValue(false, compSettings.Compressor.AttackSpeedValue);
        }
        public void SetCompAttackSpeedInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (attackSpeedController != null) attackSpeedController.UpdateValue(true, compSettings.Compressor.AttackSpeedValueInstant);
        }
        public void SetCompReleaseSpeedConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (releaseSpeedController != null) releaseSpeedController.UpdateValue(false, compSettings.Compressor.ReleaseSpeedValue);
        }
        public void SetCompReleaseSpeedInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (releaseSpeedController != null) releaseSpeedController.UpdateValue(true, compSettings.Compressor.ReleaseSpeedValueInstant);
        }
        public void SetCompHoldTimeConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (holdTimeController != null) holdTimeController.UpdateValue(false, compSettings.Compressor.HoldTimeValue);
        }
        /// <summary>
        /// The instant hold time goes to the knob with true, like the other instant callbacks; the
        /// knob exists only on page 2.
        /// </summary>
        public void SetCompHoldTimeInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (holdTimeController != null) holdTimeController.UpdateValue(true, compSettings.Compressor.HoldTimeValueInstant);
        }
        #endregion
    }
}
