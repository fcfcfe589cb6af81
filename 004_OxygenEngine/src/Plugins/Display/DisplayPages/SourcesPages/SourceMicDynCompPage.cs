/*
 * Builds one of four knob pages for a source's dynamics compressor and relays compressor value
 * changes back to the knobs. The page number is passed in when the page is constructed, and each
 * Refresh uses it to create up to four knob controllers. Each knob is bound to one compressor
 * setting, gets both a confirmed and an instant setter, and is registered by slot number before
 * the page is handed to Source.Refresh. The ICompressorSettingsPage callbacks then push each
 * confirmed or instant value into whichever controller field this page has built, and skip fields
 * that are still null.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;

using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;

using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    /// <summary>
    /// Acts as the receiver for compressor change notifications, so the knob controllers below have
    /// to stay reachable through fields and not only through the slot dictionary.
    /// </summary>
    public class SourceMicDynCompPage : AbstractGraphSourcePage, ICompressorSettingsPage
    {
        /// <summary>
        /// Each field is null until Refresh builds it. Because pageIdx never changes after
        /// construction, only the fields used by this instance's page are ever assigned, and
        /// callbacks for the other settings return without doing anything.
        /// </summary>
        private KnobWidgetController? compressionThresholdController;
        private KnobWidgetController? compressionRatioController;
        private KnobWidgetController? limitingThresholdController;
        private KnobWidgetController? expansionThresholdController;
        private KnobWidgetController? expansionRatioController;
        private KnobWidgetController? attackSpeedController;
        private KnobWidgetController? releaseSpeedController;
        private KnobWidgetController? holdTimeController;

        /// <summary>
        /// Chooses the knob layout: 1 to 4 each select a layout, and any other value leaves all
        /// four slots empty.
        /// </summary>
        private int pageIdx = 0;

        /// <summary>
        /// All four pages share the template, name and image, so pageIdx is the only thing that
        /// tells them apart.
        /// </summary>
        public SourceMicDynCompPage(int pageIdx) : base()
        {
            this.pageIdx = pageIdx;

            TemplateName = "menu-inputs-main";

            PageName = "DYN. COMP.";

            ImagePath = MainMenuImage.dyn_comp.GetDescription();
        }

        /// <summary>
        /// delay for waiting for value set after receiving an interval value 
        /// to eliminate the situation when the fader on a surface does not respond to the set value
        /// because it was set in realtime and confirmed values was never falls onto the surface's zero ticks
        /// </summary>
        private int applyValueDelay = 300;


        /// <summary>
        /// Refresh discards the previous controllers and builds new ones from the current
        /// compressor settings on every call, so values set on the old knobs are not carried over
        /// except through the model itself.
        /// </summary>
        public override void Refresh()
        {
            // A missing source, a missing compressor or a compressor of another type stops the
            // refresh before any slot or controller is changed.
            if (Source == null) return;

            if (Source.Compressor == null) return;

            if (!(Source.Compressor is CompressorSettings compSettings)) return;

            // Clearing the slots first means a page that fills only some of them, such as page 2,
            // does not leave controllers from an earlier refresh in the others.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            // PAGE 1

            if (pageIdx == 1)
            {
                // ctrl slot 1
                expansionThresholdController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.ExpansionThreshold.Clone<PercValue>(),
                    (v) => compSettings.ExpansionThresholdValue = v,
                    (v) => compSettings.ExpansionThresholdValueInstant = v,
                    WidgetUpdateConstants.knob2);

                // Each knob here and below starts from a cloned copy of the current setting. The
                // first setter writes the confirmed value and the second the instant one, and the
                // last argument picks the physical knob the controller updates.
                expansionThresholdController.ApplyValueDelayMsec = applyValueDelay;

                expansionThresholdController.Description = "EXPANSION THRES.";

                // ctrl slot 2
                expansionRatioController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.ExpansionRatio.Clone<DoubleValue>(),
                    (v) => compSettings.ExpansionRatioValue = v,
                    (v) => compSettings.ExpansionRatioValueInstant = v,
                    WidgetUpdateConstants.knob3);

                // The "1:" unit is flagged to go before the number, while the compression ratio on
                // page 3 uses ":1" after it.
                expansionRatioController.Units = "1:";
                expansionRatioController.UnitsBeforeValue = true;
                // The sign is hidden for ratios, speeds and hold time. The thresholds keep the
                // controller's default sign display.
                expansionRatioController.ShowValueSign = false;
                expansionRatioController.ApplyValueDelayMsec = applyValueDelay;

                expansionRatioController.Description = "EXPANSION RATIO";

                // ctrl slot 3
                attackSpeedController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.AttackSpeed.Clone<DoubleValue>(),
                    (v) => compSettings.AttackSpeedValue = v,
                    (v) => compSettings.AttackSpeedValueInstant = v,
                    WidgetUpdateConstants.knob4);

                // Attack and release speeds are both in dB/msec, and they are configured the same
                // way on every page that shows them.
                attackSpeedController.Units = "dB/msec";
                attackSpeedController.ApplyValueDelayMsec = applyValueDelay;
                attackSpeedController.ShowValueSign = false;

                attackSpeedController.Description = "ATTACK SPEED";

                // ctrl slot 4
                releaseSpeedController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.ReleaseSpeed.Clone<DoubleValue>(),
                    (v) => compSettings.ReleaseSpeedValue = v,
                    (v) => compSettings.ReleaseSpeedValueInstant = v,
                    WidgetUpdateConstants.knob1);

                releaseSpeedController.ShowValueSign = false;
                releaseSpeedController.ApplyValueDelayMsec = applyValueDelay;
                releaseSpeedController.Units = "dB/msec";

                releaseSpeedController.Description = "RELEASE SPEED";

                // Slot numbers and physical knobs differ on this page: slot 1 is knob2, slot 2 is
                // knob3, slot 3 is knob4 and slot 4 is knob1. The WidgetUpdateConstants argument,
                // not the slot, decides which knob a control is drawn on.
                ctrlSlot1 = expansionThresholdController;
                ctrlSlot2 = expansionRatioController;
                ctrlSlot3 = attackSpeedController;
                ctrlSlot4 = releaseSpeedController;
            }
            else if (pageIdx == 2)
            {
                // ctrl slot 1
                holdTimeController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.HoldTime.Clone<DoubleValue>(),
                    (v) => compSettings.HoldTimeValue = v,
                    (v) => compSettings.HoldTimeValueInstant = v,
                    WidgetUpdateConstants.knob2);

                // Page 2 shows only hold time, so slots 2 to 4 stay null and are not registered
                // below.
                holdTimeController.ShowValueSign = false;
                holdTimeController.ApplyValueDelayMsec = applyValueDelay;
                holdTimeController.Units = "sec";

                holdTimeController.Description = "HOLD TIME";

                ctrlSlot1 = holdTimeController;
            }
            else if (pageIdx == 3)
            {
                // ctrl slot 1
                compressionRatioController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.CompressionRatio,
                    (v) => compSettings.CompressionRatioValue = v,
                    (v) => compSettings.CompressionRatioValueInstant = v,
                    WidgetUpdateConstants.knob3);

                // Page 3 holds the compression ratio, both thresholds and attack speed.
                compressionRatioController.ApplyValueDelayMsec = applyValueDelay;
                compressionRatioController.Units = ":1";
                compressionRatioController.Description = "COMP. RATIO";

                // ctrl slot 2
                compressionThresholdController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.CompressionThreshold.Clone<PercValue>(),
                    (v) => compSettings.CompressionThresholdValue = v,
                    (v) => compSettings.CompCompressionThresholdValueInstant = v,
                    WidgetUpdateConstants.knob4);

                compressionThresholdController.ApplyValueDelayMsec = applyValueDelay;
                compressionThresholdController.Description = "COMP. THRESHOLD";

                // ctrl slot 3
                limitingThresholdController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.LimitingThreshold.Clone<PercValue>(),
                    (v) => compSettings.LimitingThresholdValue = v,
                    (v) => compSettings.LimitingThresholdValueInstant = v,
                    WidgetUpdateConstants.knob1);

                limitingThresholdController.ApplyValueDelayMsec = applyValueDelay;
                limitingThresholdController.Description = "LIMITING THRES.";

                // ctrl slot 4
                attackSpeedController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.AttackSpeed.Clone<DoubleValue>(),
                    (v) => compSettings.AttackSpeedValue = v,
                    (v) => compSettings.AttackSpeedValueInstant = v,
                    WidgetUpdateConstants.knob4);

                // The attack speed field is shared with page 1. It holds whichever controller this
                // instance built, which is enough because one instance only ever builds one page.
                attackSpeedController.Units = "dB/msec";
                attackSpeedController.ApplyValueDelayMsec = applyValueDelay;
                attackSpeedController.ShowValueSign = false;

                attackSpeedController.Description = "ATTACK SPEED";

                // Page 3 is the only layout that sets the compression and limiting threshold
                // controllers, so their callbacks have an effect only on a page 3 instance.
                ctrlSlot1 = compressionRatioController;
                ctrlSlot2 = compressionThresholdController;
                ctrlSlot3 = limitingThresholdController;
                ctrlSlot4 = attackSpeedController;
            }
            else if (pageIdx == 4)
            {
                // ctrl slot 1
                releaseSpeedController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.ReleaseSpeed.Clone<DoubleValue>(),
                    (v) => compSettings.ReleaseSpeedValue = v,
                    (v) => compSettings.ReleaseSpeedValueInstant = v,
                    WidgetUpdateConstants.knob1);

                // This is the same release speed setup as page 1, but here it goes in slot 1.
                releaseSpeedController.ShowValueSign = false;
                releaseSpeedController.ApplyValueDelayMsec = applyValueDelay;
                releaseSpeedController.Units = "dB/msec";

                releaseSpeedController.Description = "RELEASE SPEED";

                // ctrl slot 2
                holdTimeController = new KnobWidgetController(DisplayObserver,
                    KnobWidgetMode.instantValue,
                    compSettings.HoldTime.Clone<DoubleValue>(),
                    (v) => compSettings.HoldTimeValue = v,
                    (v) => compSettings.HoldTimeValueInstant = v,
                    WidgetUpdateConstants.knob2);

                holdTimeController.ShowValueSign = false;
                holdTimeController.ApplyValueDelayMsec = applyValueDelay;
                holdTimeController.Units = "sec";

                holdTimeController.Description = "HOLD TIME";

                // Page 4 fills only slots 1 and 2.
                ctrlSlot1 = releaseSpeedController;
                ctrlSlot2 = holdTimeController;
            }

            base.Refresh();

            // The dictionary is rebuilt from scratch and keyed by slot number. For example,
            // pageIdx 4 gives keys 1 and 2, while pageIdx 5 gives an empty dictionary and no
            // Initialize calls.
            controllers.Clear();

            if (ctrlSlot1 != null)
            {
                controllers.Add(1, ctrlSlot1);
            }
            if (ctrlSlot2 != null)
            {
                controllers.Add(2, ctrlSlot2);
            }
            if (ctrlSlot3 != null)
            {
                controllers.Add(3, ctrlSlot3);
            }
            if (ctrlSlot4 != null)
            {
                controllers.Add(4, ctrlSlot4);
            }
            // Only registered controllers are initialized, so a knob built for a slot but not
            // registered would never be initialized.
            foreach (var item in controllers.Values)
            {
                item.Initialize();
            }

            // The page is passed to the source only after its controllers exist and are
            // initialized, so callbacks that come from the source can reach the new controller
            // fields.
            Source.Refresh(this);
        }

        #region ICompressorSettingsPage
        /// <summary>
        /// Every callback in this region follows one pattern. Notifications for a compressor other
        /// than the source's own are dropped by reference comparison, and the value is then pushed
        /// with false for a confirmed value or true for an instant one.
        /// </summary>
        public void SetCompCompressionThresholdConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (compressionThresholdController == null) return;

            if (!(settings is CompressorSettings compSettings)) return;

            // Passing false marks this as the confirmed value, not a live one.
            compressionThresholdController.UpdateValue(false, compSettings.CompressionThresholdValue);
        }

        public void SetCompCompressionThresholdInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (compressionThresholdController == null) return;

            if (!(settings is CompressorSettings compSettings)) return;

            // This reads the same instant property that the compression threshold knob's instant
            // setter writes.
            compressionThresholdController.UpdateValue(true, compSettings.CompCompressionThresholdValueInstant);
        }

        public void SetCompCompressionRatioConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (compressionRatioController == null) return;

            if (!(settings is CompressorSettings compSettings)) return;

            compressionRatioController.UpdateValue(false, compSettings.CompressionRatioValue);
        }

        public void SetCompCompressionRatioInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (compressionRatioController == null) return;

            if (!(settings is CompressorSettings compSettings)) return;

            compressionRatioController.UpdateValue(true, compSettings.CompressionRatioValueInstant);
        }

        /// <summary>
        /// From here on, the type check comes before the controller null check. The result is the
        /// same as in the methods above: nothing happens unless both pass.
        /// </summary>
        public void SetCompLimitingThresholdConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (limitingThresholdController != null)
                limitingThresholdController.UpdateValue(false, compSettings.LimitingThresholdValue);
        }

        public void SetCompLimitingThresholdInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (limitingThresholdController != null)
                limitingThresholdController.UpdateValue(true, compSettings.LimitingThresholdValueInstant);
        }

        /// <summary>
        /// The expansion threshold and expansion ratio controllers exist only on a page 1 instance.
        /// </summary>
        public void SetCompExpansionThresholdConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (expansionThresholdController != null)
                expansionThresholdController.UpdateValue(false, compSettings.ExpansionThresholdValue);
        }

        public void SetCompExpansionThresholdInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (expansionThresholdController != null)
                expansionThresholdController.UpdateValue(true, compSettings.ExpansionThresholdValueInstant);
        }

        /// <summary>
        /// The ratio is relayed as-is. The "1:" prefix is added only in how the controller displays
        /// it.
        /// </summary>
        public void SetCompExpansionRatioConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (expansionRatioController != null)
                expansionRatioController.UpdateValue(false, compSettings.ExpansionRatioValue);
        }

        public void SetCompExpansionRatioInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (expansionRatioController != null)
                expansionRatioController.UpdateValue(true, compSettings.ExpansionRatioValueInstant);
        }

        /// <summary>
        /// Attack speed exists on both page 1 and page 3, so either instance reacts to this
        /// callback.
        /// </summary>
        public void SetCompAttackSpeedConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (attackSpeedController != null)
                attackSpeedController.UpdateValue(false, compSettings.AttackSpeedValue);
        }

        public void SetCompAttackSpeedInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (attackSpeedController != null)
                attackSpeedController.UpdateValue(true, compSettings.AttackSpeedValueInstant);
        }

        /// <summary>
        /// Release speed is built on pages 1 and 4.
        /// </summary>
        public void SetCompReleaseSpeedConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (releaseSpeedController != null)
                releaseSpeedController.UpdateValue(false, compSettings.ReleaseSpeedValue);
        }

        public void SetCompReleaseSpeedInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (releaseSpeedController != null)
                releaseSpeedController.UpdateValue(true, compSettings.ReleaseSpeedValueInstant);
        }

        /// <summary>
        /// Hold time is built on pages 2 and 4.
        /// </summary>
        public void SetCompHoldTimeConfirmed(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (holdTimeController != null)
                holdTimeController.UpdateValue(false, compSettings.HoldTimeValue);
        }

        /// <summary>
        /// This is the instant counterpart of the hold time update, which passes true so the knob
        /// shows the live value.
        /// </summary>
        public void SetCompHoldTimeInstant(ICompressorSettings settings)
        {
            if (Source.Compressor != settings) return;

            if (!(settings is CompressorSettings compSettings)) return;

            if (holdTimeController != null)
                holdTimeController.UpdateValue(true, compSettings.HoldTimeValueInstant);
        }
        #endregion
    }
}
