/*
 * Edits the name of a configuration save for either USB or microSD on a text wheel. Knob 2 clears
 * the name and knob 3 saves under it. Refresh seeds the name with a UTC timestamp and builds the
 * wheel; the wheel's callback writes every edit back into confName, so KnobPress always saves the
 * text last shown. Every other knob falls through to the base page.
 */
using GalvoRo;
using OxygenProxy.Common;
using OxygenProxy.Logger;
using System;
using System.Globalization;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Configuration
{
    public class ConfigurationSaveNamePage : AbstractChannelsStatusPage
    {
        ConfigSaveLocation location;
        Controllers.WheelWidgetController nameController;

        /// <summary>
        /// Shared by the wheel callback, KnobPress and Refresh, and overwritten with a fresh
        /// timestamp on each Refresh.
        /// </summary>
        string confName = string.Empty;

        public ConfigurationSaveNamePage(ConfigSaveLocation location) : base()
        {
            this.location = location;

            // Any other location leaves ImagePath as the base page set it.
            if (location == ConfigSaveLocation.usb) ImagePath = EnumHelper.GetDescription(MainMenuImage.toUSB);
            else if (location == ConfigSaveLocation.sd) ImagePath = EnumHelper.GetDescription(MainMenuImage.toSD);

            ImageSlot2 = EnumHelper.GetDescription(MainMenuImage.delete);
            LabelSlot2 = "CLEAR NAME";

            ImageSlot3 = EnumHelper.GetDescription(MainMenuImage.save);
            LabelSlot3 = "SAVE";
        }

        public override void KnobPress(int index)
        {
            if (index == 2)
            {
                confName = string.Empty;
                // The empty string is also pushed to the wheel so the display matches the cleared
                // field.
                nameController.BuiltString = confName;
            }
            else if (index == 3)
            {
                // An empty name is rejected with a danger message, and no save event is fired.
                if (string.IsNullOrEmpty(confName))
                {
                    EngineLogger.ShowMessageAndAddLog(GalvoRo.MessageBoxType.danger, "Configuration save: please set a name");
                    return;
                }
                Mixer.SystemState.FireConfigSaveEvent(location, confName);
            }
            else base.KnobPress(index);
        }

        public override void Refresh()
        {
            // A year-month-day_hour-minute-second stamp in UTC with invariant culture, so the
            // digits and separators do not depend on the device locale.
            confName = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);

            nameController = new Controllers.WheelWidgetController(DisplayObserver, (string value) =>
            {
                confName = value;
            }, confName, "wheel1");
            nameController.Description = "NAME";

            ctrlSlot1 = nameController;

            base.Refresh();

            controllers.Clear();
            // Only filled slots are registered, since base.Refresh may or may not leave
            // controllers in slots 2 to 4.
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

            foreach (var ctrl in controllers.Values) ctrl.Initialize();
            // The wheel's text is set from confName only after every registered controller has
            // been initialized.
            nameController.BuiltString = confName;
        }
    }
}
