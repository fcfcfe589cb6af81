/*
 * Builds the fader settings page from three controls: a knob for the fader threshold and two
 * single-selection wheels for the remote fader mode and the maximum fader level. Each Refresh
 * creates the controllers afresh from the current Mixer.AudioSettings.FaderSettings values and
 * puts them in slots 1 to 3. It then lets the base page refresh, registers the non-null slots by
 * number and initialises each one. Turning a control writes straight into the settings through its
 * callback.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class FaderSettingsPage : AbstractChannelsStatusPage
    {
        KnobWidgetController faderController;

        public FaderSettingsPage() : base()
        {

        }

        public override void Refresh()
        {
            // The lambda reads the faderController field rather than a local, so it can refer to
            // the knob being constructed here. After writing the threshold it reads the stored
            // value back into the knob, so the display shows what the settings actually kept.
            faderController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, Mixer.AudioSettings.FaderSettings.FaderThreshold.Clone(), (v) =>
            {
                Mixer.AudioSettings.FaderSettings.FaderThresholdValue = v;
                faderController.UpdateValue(false, Mixer.AudioSettings.FaderSettings.FaderThresholdValue);
            }, "knobThreshold");

            faderController.UpdateValue(false, Mixer.AudioSettings.FaderSettings.FaderThresholdValue);
            faderController.Description = "FADER THR.";
            faderController.MinValueLabel = "-INF";
            faderController.LeftLabel = "-INF";

            WheelWidgetController remoteModeController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => 
            {
                Mixer.AudioSettings.FaderSettings.RemoteFaderMode = (RemoteFaderModeEnum)v;
            }, (Enum)Mixer.AudioSettings.FaderSettings.RemoteFaderMode, "wheel2");

            remoteModeController.UpdateValueInternally = true;
            remoteModeController.Description = "REMOTE CONTROL MODE";

            WheelWidgetController faderMaxLevelController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                Mixer.AudioSettings.FaderSettings.FaderMaxLevel = (FaderMaxLevel)v;
            }, (Enum)Mixer.AudioSettings.FaderSettings.FaderMaxLevel, "wheel2");

            faderMaxLevelController.UpdateValueInternally = true;
            faderMaxLevelController.Description = "MAX LEVEL";

            // Slots are filled before base.Refresh runs and are registered in the controllers
            // collection only after it returns.
            ctrlSlot1 = faderController;
            ctrlSlot2 = remoteModeController;
            ctrlSlot3 = faderMaxLevelController;

            base.Refresh();

            // Clearing first means a repeated Refresh registers only the controllers built in this
            // call, keyed 1 to 3 by slot.
            controllers.Clear();

            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);

            foreach (IWidgetController controller in controllers.Values)
            {
                controller.Initialize();
            }
        }
    }
}
