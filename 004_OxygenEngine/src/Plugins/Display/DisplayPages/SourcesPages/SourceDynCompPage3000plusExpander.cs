/*
 * Builds one of two noise gate edit pages driven by the Expander part of a source's
 * CompressorSettings3kPlus, and keeps the page's knobs in step with it. Refresh checks that the
 * source's compressor settings are of that type and creates the controllers for the page chosen by
 * pageIdx: on page 1 a mode wheel, expansion threshold, expansion ratio and attack; on page 2
 * release and hold. It places them in slots, registers and initializes them, and then calls
 * Source.Refresh(this). Knobs write user changes back through a confirmed-value lambda and an
 * instant-value lambda. The ICompressorEditSurface3000plusExpander methods push changed Expander
 * values into the knobs, ignoring other settings objects and knobs this instance did not build.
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
    /// Attack speed sits on page 1 here, unlike on the compressor page. On a page 2 instance,
    /// therefore, only the release and hold callbacks reach a knob.
    /// </summary>
    public class SourceDynCompPage3000plusExpander : AbstractGraphSourcePage, ISourcePage,
        ICompressorEditSurface3000plusExpander, ICompressorEnableStateSurface, IExpanderSettingsPage
    {
        WheelWidgetController enableController;
        /// <summary>
        /// These fields are filled by Refresh for the current page only and are read by the surface
        /// callbacks below.
        /// </summary>
        KnobWidgetController expansionThresholdController;
        KnobWidgetController expansionRatioController;
        KnobWidgetController attackSpeedController;
        KnobWidgetController releaseSpeedController;
        KnobWidgetController holdTimeController;
        /// <summary>
        /// This is assigned only in the constructor. Values 1 and 2 pick a layout, and any other
        /// value leaves every slot null.
        /// </summary>
        int pageIdx = 0;
        int applyValueDelay = 300;

        public SourceDynCompPage3000plusExpander(int pageIdx) : base()
        {
            this.pageIdx = pageIdx;

            TemplateName    = "menu-inputs-main";
            PageName        = "NOISE GATE";
            ImagePath       = MainMenuImage.expander.GetDescription();
        }

        public override void Refresh()
        {
            // Each guard returns before the slots are cleared, so earlier controllers stay
            // registered when the source, its compressor or the expected settings type is missing.
            if (Source == null)
                return;

            if (Source.Compressor == null)
                return;

            ICompressorSettings settings              = Source.Compressor;
            CompressorSettings3kPlus compSettings     = settings as CompressorSettings3kPlus;

            if (compSettings == null)
                return;

            // Clearing all four slots keeps page 2, which fills two of them, from carrying
            // controllers from an earlier refresh.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            JArray jitems = new JArray();

            if (pageIdx==1)
            {
                // ExpMode uses the same CompMode enum as the compressor's mode. The selected
                // integer is cast to it, and the wheel starts at the current ExpMode.
                WheelWidgetController WheelCtrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v => { compSettings.Expander.ExpMode = (CompMode)v; }, compSettings.Expander.ExpMode, "wheel1");
                WheelCtrl.UpdateValueInternally = true;
                WheelCtrl.Description = "MODE";

                // Each knob gets a Clone() of its Expander parameter plus two write-back lambdas:
                // the first sets the confirmed ...Value property and the second sets
                // ...ValueInstant.
                expansionThresholdController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Expander.ExpansionThreshold.Clone(), v => { compSettings.Expander.ExpansionThresholdValue = v; }, v => { compSettings.Expander.ExpansionThresholdValueInstant = v; }, "knob2");
                expansionThresholdController.ApplyValueDelayMsec = this.applyValueDelay;
                expansionThresholdController.Description = "EXPANSION THRES.";

                // Units "1:" is flagged to go before the value, the reverse of the compressor
                // page's ":1" suffix, and the value's sign is hidden.
                expansionRatioController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Expander.ExpansionRatio.Clone(), v => { compSettings.Expander.ExpansionRatioValue = v; }, v => { compSettings.Expander.ExpansionRatioValueInstant = v; }, "knob3");
                expansionRatioController.Units = "1:";
                expansionRatioController.UnitsBeforeValue = true;
                expansionRatioController.ShowValueSign = false;
                expansionRatioController.ApplyValueDelayMsec = this.applyValueDelay;
                expansionRatioController.Description = "EXPANSION RATIO";

                attackSpeedController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Expander.AttackSpeed.Clone(), v => { compSettings.Expander.AttackSpeedValue = v; }, v => { compSettings.Expander.AttackSpeedValueInstant = v; }, "knob4");
                attackSpeedController.Units = "dB/msec";
                attackSpeedController.ApplyValueDelayMsec = this.applyValueDelay;
                attackSpeedController.ShowValueSign = false;
                attackSpeedController.Description = "ATTACK SPEED";

                // Here each slot number matches its widget id from slot 2 on: knob2, knob3, knob4.
                ctrlSlot1 = WheelCtrl;
                ctrlSlot2 = expansionThresholdController;
                ctrlSlot3 = expansionRatioController;
                ctrlSlot4 = attackSpeedController;
            }
            else if (pageIdx==2)
            {
                releaseSpeedController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Expander.ReleaseSpeed.Clone(), v => { compSettings.Expander.ReleaseSpeedValue = v; }, v => { compSettings.Expander.ReleaseSpeedValueInstant = v; }, "knob1");
                releaseSpeedController.ShowValueSign = false;
                releaseSpeedController.ApplyValueDelayMsec = this.applyValueDelay;
                releaseSpeedController.Units = "dB/msec";
                releaseSpeedController.Description = "RELEASE SPEED";

                holdTimeController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, compSettings.Expander.HoldTime.Clone(), v => { compSettings.Expander.HoldTimeValue = v; }, v => { compSettings.Expander.HoldTimeValueInstant = v; }, "knob2");
                holdTimeController.ShowValueSign = false;
                holdTimeController.ApplyValueDelayMsec = this.applyValueDelay;
                holdTimeController.Units = "sec";
                holdTimeController.Description = "HOLD TIME";

                // Page 2 fills slots 1 and 2, so slots 3 and 4 stay null and get no controllers
                // entry.
                ctrlSlot1 = releaseSpeedController;
                ctrlSlot2 = holdTimeController;
            }

            if (jitems.Count > 0 && DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(jitems);

            // base.Refresh() runs once the slots are set and before controllers is rebuilt from
            // them.
            base.Refresh();

            // Clearing first means only this pass's non-null slots are registered under keys 1 to
            // 4 and initialized.
            controllers.Clear();
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            foreach (var controller in controllers.Values) controller.Initialize();

            // The source gets this page last, after every registered controller has been
            // initialized.
            Source.Refresh(this);
        }

        /// <summary>
        /// Mirrors the Expander's Enable flag, not the compressor's, into enableController as 1 or
        /// 0, after the base handling and only for this source's settings.
        /// </summary>
        public override void SetCompressorEnable(ICompressorSettings settings, ICompressibleMixerEntity parent)
        {
            base.SetCompressorEnable(settings, parent);

            if (Source.Compressor != settings)
                return;

            if (enableController == null)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if(compSettings!=null) enableController.UpdateValue(false, compSettings.Expander.Enable ? 1 : 0);
        }

        #region  ICompressorEditSurface3000plusExpander implementation
        /// <summary>
        /// Every callback below checks identity against Source.Compressor, casts, and updates its
        /// knob only if it exists. Confirmed methods pass false with the ...Value property; Instant
        /// methods pass true with ...ValueInstant.
        /// </summary>
        public void SetExpExpansionThresholdConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (expansionThresholdController != null) expansionThresholdController.UpdateValue(false, compSettings.Expander.ExpansionThresholdValue);
        }
        public void SetExpExpansionThresholdInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (expansionThresholdController != null) expansionThresholdController.UpdateValue(true, compSettings.Expander.ExpansionThresholdValueInstant);
        }
        /// <summary>
        /// The ratio knob is built only on page 1, so on page 2 this method does nothing after the
        /// cast.
        /// </summary>
        public void SetExpExpansionRatioConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (expansionRatioController != null) expansionRatioController.UpdateValue(false, compSettings.Expander.ExpansionRatioValue);
        }
        public void SetExpExpansionRatioInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (expansionRatioController != null) expansionRatioController.UpdateValue(true, compSettings.Expander.ExpansionRatioValueInstant);
        }
        /// <summary>
        /// The attack knob exists only on a page 1 instance of this class.
        /// </summary>
        public void SetExpAttackSpeedConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (attackSpeedController != null) attackSpeedController.UpdateValue(false, compSettings.Expander.AttackSpeedValue);
        }
        public void SetExpAttackSpeedInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (attackSpeedController != null) attackSpeedController.UpdateValue(true, compSettings.Expander.AttackSpeedValueInstant);
        }
        /// <summary>
        /// The release and hold knobs exist only on page 2, so these callbacks do nothing on a page
        /// 1 instance.
        /// </summary>
        public void SetExpReleaseSpeedConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (releaseSpeedController != null) releaseSpeedController.UpdateValue(false, compSettings.Expander.ReleaseSpeedValue);
        }
        public void SetExpReleaseSpeedInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (releaseSpeedController != null) releaseSpeedController.UpdateValue(true, compSettings.Expander.ReleaseSpeedValueInstant);
        }
        public void SetExpHoldTimeConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (holdTimeController != null) holdTimeController.UpdateValue(false, compSettings.Expander.HoldTimeValue);
        }
        /// <summary>
        /// The instant hold time goes to the knob with true, like the other instant callbacks.
        /// </summary>
        public void SetExpHoldTimeInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings)
                return;

            CompressorSettings3kPlus compSettings = settings as CompressorSettings3kPlus;
            if (compSettings == null)
                return;

            if (holdTimeController != null) holdTimeController.UpdateValue(true, compSettings.Expander.HoldTimeValueInstant);
        }
        #endregion
    }
}
