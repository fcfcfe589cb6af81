/*
 * Lists saved configurations on two selection wheels, one for USB and one for microSD, and
 * restores the chosen file when a wheel commits a value. The wheels show file names without
 * extension, but the restore callbacks index back into the full path lists. Wheel position i must
 * therefore refer to list entry i. Refresh asks the system state for fresh lists on every call,
 * builds both controllers, and registers them on knobs 1 and 2 after base.Refresh. Only then does
 * it initialize them.
 */
using GalvoRo;
using OxygenProxy.Common;
using System;
using System.Collections.Generic;
using System.IO;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.Configuration
{
    public class ConfigurationRestorePage : AbstractChannelsStatusPage
    {
        public ConfigurationRestorePage() : base()
        {
            PageName = "RESTORE";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.restore);
        }

        public override void Refresh()
        {
            // A null result leaves WheelValues unassigned on this controller.
            List<string> usbPaths = Mixer.SystemState.FireConfigSavedFilesRequest(ConfigSaveLocation.usb);
            Controllers.WheelWidgetController usbSaveCtrl = new Controllers.WheelWidgetController(DisplayObserver, Controllers.WheelWidgetMode.singleSelection, "");

            if (usbPaths != null)
            {
                usbSaveCtrl.WheelValues = new List<string>();
                foreach (string entry in usbPaths) usbSaveCtrl.WheelValues.Add(Path.GetFileNameWithoutExtension(entry));
            }

            usbSaveCtrl.Description = "FROM USB";
            usbSaveCtrl.SetIntValueDelegate = (int v) =>
            {
                // v is the wheel position. The lambda captures this Refresh's usbPaths list, so a
                // later refresh does not change what an older controller restores.
                Mixer.SystemState.FireConfigRestoreRequest(usbPaths[v]);
            };
            usbSaveCtrl.UpdateValueInternally = true;
            usbSaveCtrl.RestoreSaveValueOnDispose = false;

            List<string> sdPaths = Mixer.SystemState.FireConfigSavedFilesRequest(ConfigSaveLocation.sd);
            Controllers.WheelWidgetController sdSaveCtrl = new Controllers.WheelWidgetController(DisplayObserver, Controllers.WheelWidgetMode.singleSelection, "");
            if (sdPaths != null)
            {
                sdSaveCtrl.WheelValues = new List<string>();
                foreach (string entry in sdPaths)
                {
                    try
                    {
                        sdSaveCtrl.WheelValues.Add(Path.GetFileNameWithoutExtension(entry));
                    }
                    catch (Exception) { }
                }
            }

            sdSaveCtrl.UpdateValueInternally = true;
            sdSaveCtrl.RestoreSaveValueOnDispose = false;
            sdSaveCtrl.Description = "FROM uSD";
            sdSaveCtrl.SetIntValueDelegate = (int v) =>
            {
                Mixer.SystemState.FireConfigRestoreRequest(sdPaths[v]);
            };

            ctrlSlot1 = usbSaveCtrl;
            ctrlSlot2 = sdSaveCtrl;

            base.Refresh();

            // The map is cleared and refilled after base.Refresh, so knob 1 always drives the USB
            // wheel and knob 2 the microSD wheel, whatever base.Refresh registered.
            controllers.Clear();
            controllers.Add(1, usbSaveCtrl);
            controllers.Add(2, sdSaveCtrl);

            // Initialization comes last, once both controllers are registered under their knob
            // keys.
            usbSaveCtrl.Initialize();
            sdSaveCtrl.Initialize();
        }

        public override void LeavePage()
        {
            base.LeavePage();
        }
    }
}
