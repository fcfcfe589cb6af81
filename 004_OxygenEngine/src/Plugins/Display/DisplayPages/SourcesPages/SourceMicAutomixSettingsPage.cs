/*
 * Builds the display controls for one of three screens of mic automix settings, chosen by the page
 * index fixed at construction. Each Refresh creates fresh knob or wheel controllers bound to the
 * current Source, read as a SourceMicAutoMix, and puts them in the inherited slots 1 to 4. It then
 * rebuilds the controllers map from the non-null slots, initializes each entry and finally hands
 * the page to Source.Refresh. Turning a knob runs its delegate, which writes the new value into
 * the model and then shows the value read back from the model. Source must be a SourceMicAutoMix
 * whenever the index is 1, 2 or 3.
 */
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceMicAutomixSettingsPage : AbstractGraphSourcePage
    {      
        /// <summary>
        /// Controllers are kept in fields so that each knob's delegate can reach its own controller
        /// through this when it echoes the stored value. A local could not be read inside the
        /// lambda passed in its own initializer.
        /// </summary>
        private KnobWidgetController idleMicAttController;
        private KnobWidgetController attAttackSpeedController;
        private KnobWidgetController attRelSpeedController;
        private KnobWidgetController compThrController;
        private KnobWidgetController compRatioController;
        private KnobWidgetController compAttackSpeedController;
        private KnobWidgetController compRelSpeedController;
        private WheelWidgetController autogainSpeedController;
        private KnobWidgetController autogainMaxGainController;
        private KnobWidgetController autogainMaxAttenuationController;

        /// <summary>
        /// Selects the group that Refresh builds: 1 is idle attenuation, the attenuation speeds and
        /// the compressor threshold; 2 is the compressor ratio and speeds plus the autogain speed;
        /// 3 is the autogain limits. Any other value builds no controllers.
        /// </summary>
        private int pageIndex = 0;

        /// <summary>
        /// Only stores the index and the fixed display data; no controller exists until Refresh
        /// runs.
        /// </summary>
        public SourceMicAutomixSettingsPage(int pageIndex)
        {
            this.pageIndex = pageIndex;
            TemplateName = "menu-inputs-main";
            ImagePath = MainMenuImage.mic.GetDescription();
            PageName = "SETTINGS";
        }

        public override void Refresh()
        {
            // The slots are cleared first, so a slot this page leaves unfilled ends up absent from
            // the controllers map instead of keeping an earlier controller. Page 3, for example,
            // leaves slots 3 and 4 unfilled.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            // The as cast yields null for any other source type, and every branch below reads
            // srcAutomix without a check, so pages 1 to 3 rely on Source being a SourceMicAutoMix.
            SourceMicAutoMix srcAutomix = Source as SourceMicAutoMix;
            if(this.pageIndex == 1)
            {
                // The knob receives a Clone of the model parameter rather than the model's own
                // object, and uses the "knobThreshold" template. Its delegate sets MicOffAttValue,
                // then passes the value read back from that property to UpdateValue(false, ...).
                // The knob therefore shows what the model holds rather than the raw input.
                idleMicAttController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.MicOffAtt.Clone(), v => { srcAutomix.MicOffAttValue = v; this.idleMicAttController.UpdateValue(false, srcAutomix.MicOffAttValue); }, "knobThreshold");
                // Seeds the knob with the current model value before it goes into a slot. Every
                // knob below repeats the same steps: build, seed, label and, where set, units.
                idleMicAttController.UpdateValue(false, srcAutomix.MicOffAttValue);
                idleMicAttController.Description = "IDLE MIC ATT";

                attAttackSpeedController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.AttAttackSpeed.Clone(), v => { srcAutomix.AttAttackSpeedValue = v; this.attAttackSpeedController.UpdateValue(false, srcAutomix.AttAttackSpeedValue); }, "knobThreshold");
                attAttackSpeedController.UpdateValue(false, srcAutomix.AttAttackSpeedValue);
                attAttackSpeedController.Description = "ATT ATK SPEED";
                attAttackSpeedController.Units = "dB/msec";

                attRelSpeedController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.AttRelSpeed.Clone(), v => { srcAutomix.AttRelSpeedValue = v; this.attRelSpeedController.UpdateValue(false, srcAutomix.AttRelSpeedValue); }, "knobThreshold");
                attRelSpeedController.UpdateValue(false, srcAutomix.AttRelSpeedValue);
                attRelSpeedController.Description = "ATT REL SPEED";
                attRelSpeedController.Units = "dB/msec";

                compThrController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.CompThreshold.Clone(), v => { srcAutomix.CompThresholdValue = v; this.compThrController.UpdateValue(false, srcAutomix.CompThresholdValue); }, "knobThreshold");
                compThrController.UpdateValue(false, srcAutomix.CompThresholdValue);
                compThrController.Description = "COMP THR";

                ctrlSlot1 = idleMicAttController;
                ctrlSlot2 = attAttackSpeedController;
                ctrlSlot3 = attRelSpeedController;
                ctrlSlot4 = compThrController;
            }
            else if(this.pageIndex == 2)
            {
                compRatioController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.CompRatio.Clone(), v => { srcAutomix.CompRatioValue = v; this.compRatioController.UpdateValue(false, srcAutomix.CompRatioValue); }, "knobThreshold");
                compRatioController.UpdateValue(false, srcAutomix.CompRatioValue);
                compRatioController.Description = "COMP RATIO";
                compRatioController.Units = ":1";

                compAttackSpeedController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.CompAttackSpeed.Clone(), v => { srcAutomix.CompAttackSpeedValue = v; this.compAttackSpeedController.UpdateValue(false, srcAutomix.CompAttackSpeedValue); }, "knobThreshold");
                compAttackSpeedController.UpdateValue(false, srcAutomix.CompAttackSpeedValue);
                compAttackSpeedController.Description = "COMP ATK SPEED";
                compAttackSpeedController.Units = "dB/msec";

                compRelSpeedController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.CompReleaseSpeed.Clone(), v => { srcAutomix.CompReleaseSpeedValue = v; this.compRelSpeedController.UpdateValue(false, srcAutomix.CompReleaseSpeedValue); }, "knobThreshold");
                compRelSpeedController.UpdateValue(false, srcAutomix.CompReleaseSpeedValue);
                compRelSpeedController.Description = "COMP REL SPEED";
                compRelSpeedController.Units = "dB/msec";

                // The autogain speed uses a wheel, not a knob. Its delegate casts the selected int
                // to OxygenProtocolAutogainSpeed and, unlike the knobs, does not echo a value
                // back. The current AutogainSpeed is passed in as the starting selection.
                autogainSpeedController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    srcAutomix.AutogainSpeed = (OxygenProtocolAutogainSpeed)v;
                }, srcAutomix.AutogainSpeed, "knobSpeed");
                autogainSpeedController.Description = "AUTOGAIN SPEED";
                // This flag is set only on the wheel; the knobs on this page refresh themselves
                // through their own delegates instead.
                autogainSpeedController.UpdateValueInternally = true;

                ctrlSlot1 = compRatioController;
                ctrlSlot2 = compAttackSpeedController;
                ctrlSlot3 = compRelSpeedController;
                ctrlSlot4 = autogainSpeedController;
            }
            else if(this.pageIndex == 3)
            {
                autogainMaxGainController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.AutogainMaxGain.Clone(), v => { srcAutomix.AutogainMaxGainValue = v; this.autogainMaxGainController.UpdateValue(false, srcAutomix.AutogainMaxGainValue); }, "knobThreshold");
                autogainMaxGainController.UpdateValue(false, srcAutomix.AutogainMaxGainValue);
                autogainMaxGainController.Description = "AUTOGAIN MAX GAIN";
                autogainMaxGainController.Units = "dB";

                autogainMaxAttenuationController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue,
                    srcAutomix.AutogainMaxAttenuation.Clone(), v => { srcAutomix.AutogainMaxAttenuationValue = v; this.autogainMaxAttenuationController.UpdateValue(false, srcAutomix.AutogainMaxAttenuationValue); }, "knobThreshold");
                autogainMaxAttenuationController.UpdateValue(false, srcAutomix.AutogainMaxAttenuationValue);
                autogainMaxAttenuationController.Description = "AUTOGAIN MAX ATT";
                autogainMaxAttenuationController.Units = "dB";

                // Page 3 fills only two slots; slots 3 and 4 stay null from the reset above.
                ctrlSlot1 = autogainMaxGainController;
                ctrlSlot2 = autogainMaxAttenuationController;
            }

            // base.Refresh runs after the slots are filled but before the map is rebuilt, so at
            // this point controllers still holds the previous refresh's set.
            base.Refresh();

            // Clearing before the adds means each key from 1 to 4 is added at most once, and no
            // controller from the previous refresh stays registered. Key numbers match slot
            // numbers, so page 3 yields keys 1 and 2 only.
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
                // Initialize runs only for controllers that made it into the map.
                item.Initialize();
            }

            // Called last, after every slotted controller is initialized, with this page as the
            // argument.
            this.Source.Refresh(this);
        }
    }
}
