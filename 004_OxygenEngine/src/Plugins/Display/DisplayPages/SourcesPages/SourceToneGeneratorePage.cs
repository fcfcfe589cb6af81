/*
 * Builds the configuration pages for a tone generator source; the page number given at
 * construction selects the layout. Refresh fills up to four slots with controllers for name, gain,
 * stereo mode and frequency, for the on-module setting, or for the button and fader lights. It
 * then registers the filled slots by position, initialises them and passes the page to
 * Source.Refresh. Gain updates coming back from the source are forwarded to the gain knob, while
 * pan updates are dropped because no pan control exists here.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceToneGeneratorePage : AbstractGraphSourcePage, ISourceConfigPage
    {
        KnobWidgetController gainController;
        WheelWidgetController nameController;
        WheelWidgetController freqController;
        WheelWidgetController modeController;
        WheelWidgetController buttonLightController;
        WheelWidgetController faderLightController;
        WheelWidgetController onModuleController;

        /// <summary>
        /// Layouts: 1 is name, gain, mode and frequency; 2 is on-module alone; 3 is lights. Other
        /// values give no controls.
        /// </summary>
        int pageIndex = 0;

        public SourceToneGeneratorePage(int pageIndex)
        {
            this.pageIndex = pageIndex;
            ImagePath = MainMenuImage.outToneGen.GetDescription();
        }

        public override void LeavePage()
        {
            // An emptied name is written as an empty custom name only when the page is left,
            // because the name setter skips empty values.
            if (Source != null && nameController != null)
                if (string.IsNullOrEmpty(nameController.BuiltString))
                    Source.CustomName = string.Empty;

            base.LeavePage();
        }
        public override void Refresh()
        {
            // Slots are reset so a smaller layout does not re-register controllers from an earlier
            // refresh.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            var srcTone = Source as SourceToneGenerator;

            if (pageIndex == 1)
            {
                // Page 1 returns before base.Refresh unless Source is a tone generator.
                if (srcTone == null)
                    return;

                nameController = new WheelWidgetController(
                    DisplayObserver,
                    (value) => { if (!string.IsNullOrEmpty(value)) Source.CustomName = value; },
                    Source.CustomName,
                    "wheel1");
                nameController.Description = "NAME";

                // The knob gets a Clone of the generator's gain range and writes GainValue and
                // GainInstantValue through its two callbacks.
                gainController = new KnobWidgetController(
                   DisplayObserver,
                   KnobWidgetMode.instantValue,
                   srcTone.Gain.Clone(),
                   (v) => { srcTone.GainValue = v; },
                   (v) => { srcTone.GainInstantValue = v; },
                   "knobGain");
                gainController.Description = "GAIN";

                // After setting the stereo mode, the wheel is updated from the property read back
                // rather than from v, so it shows whatever value the generator actually holds.
                modeController = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => { srcTone.StereoMode = (ToneStereoModeValue)v; modeController.UpdateEnumValue(false, (int)srcTone.StereoMode); },
                    srcTone.StereoMode,
                    "wheelStereoMode");

                modeController.UpdateValueInternally = true;
                modeController.Description = "MODE";

                // The frequency wheel echoes the stored frequency back the same way the mode wheel
                // does.
                freqController = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => {
                        srcTone.Frequency = (ToneGeneratorFrequency)v;
                        freqController.UpdateEnumValue(false, (int)srcTone.Frequency);
                    },
                    srcTone.Frequency,
                    "wheelFreq");
                freqController.UpdateValueInternally = true;
                freqController.Description = "FREQUENCY";

                ctrlSlot1 = nameController;
                ctrlSlot2 = gainController;
                ctrlSlot3 = modeController;
                ctrlSlot4 = freqController;
            }
            else if (pageIndex == 2)
            {
                onModuleController = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => SetOnModule(Source, v),
                    Source.OnModuleMode,
                    "wheel3");
                onModuleController.UpdateValueInternally = true;
                onModuleController.Description = "ON MODULE";

                // On page 2 the on-module wheel takes slot 1 and the other slots stay empty.
                ctrlSlot1 = onModuleController;
            }

            if (pageIndex == 3)
            {
                buttonLightController = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => SetButtonLight(Source, v),
                    Source.ColorButton,
                    "wheel2");
                buttonLightController.UpdateValueInternally = true;
                buttonLightController.Description = "BUTTON LIGHT";

                faderLightController = new WheelWidgetController(
                    DisplayObserver,
                    WheelWidgetMode.singleSelection,
                    (v) => SetFaderLight(Source, v),
                    Source.ColorFaderBar,
                    "wheel3");
                faderLightController.UpdateValueInternally = true;
                faderLightController.Description = "FADER BAR LIGHT";

                ctrlSlot1 = buttonLightController;
                ctrlSlot2 = faderLightController;
            }

            // Anything base.Refresh leaves in controllers is cleared, and the filled slots are
            // registered under keys 1 to 4 by position, so page 3 registers only keys 1 and 2.
            base.Refresh();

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
                c.Initialize();

            Source.Refresh(this);
        }

        /// <summary>
        /// Both light setters cast the wheel index to MixerColor and do nothing for a null source.
        /// </summary>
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

        /// <summary>
        /// Gain updates apply only once the page-1 knob exists and only for this page's source;
        /// false marks a confirmed value and true an instant one.
        /// </summary>
        public void SetSourceConfigGainConfirmed(Source source, double value)
        {
            if (gainController == null)
                return;

            if (Source != source)
                return;

            gainController.UpdateValue(false, value);
        }

        public void SetSourceConfigGainInstant(Source source, double value)
        {
            if (gainController == null)
                return;

            if (Source != source)
                return;

            gainController.UpdateValue(true, value);
        }
        /// <summary>
        /// The wheel gets a new name only if it exists, the entity is this page's source, a display
        /// observer is set and the name is non-empty.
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
        /// Casts the wheel index to SourceOnModuleMode and ignores a null source.
        /// </summary>
        void SetOnModule(Source src, int v)
        {
            if (src == null)
                return;

            src.OnModuleMode = (SourceOnModuleMode)v;
        }

        /// <summary>
        /// No pan knob is built on these pages, so both pan updates are accepted and dropped.
        /// </summary>
        public void SetSourceConfigBalPanConfirmed(Source source, double value)
        {

        }

        public void SetSourceConfigBalPanInstant(Source source, double value)
        {

        }
    }
}
