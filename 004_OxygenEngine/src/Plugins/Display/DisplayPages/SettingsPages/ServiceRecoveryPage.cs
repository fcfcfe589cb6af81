/*
 * Shows recovery status, and lets knob 1 start a restore point backup and knob 2 format the SD
 * card through the mixer's recovery controller. Refresh draws the page and starts a one-second
 * timer that redraws the status labels until LeavePage stops and disposes it. Each status pass
 * sends one batch of label updates. When the restore point status has changed since the last pass,
 * it also switches surface input on or off and shows a message for the new state.
 */
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Logger;
using System.Timers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class ServiceRecoveryPage : AbstractFourSlottedMenuPage
    {
        /// <summary>
        /// Created on the first Refresh and set back to null by LeavePage, so while the page is
        /// shown this instance runs at most one timer.
        /// </summary>
        private Timer tmrTimeRefresh;

        /// <summary>
        /// Starts at idle, so a first reading of idle triggers nothing, while any other first
        /// reading counts as a change.
        /// </summary>
        private RecoveryCreateCommandStatus lastRecoveryStatus = RecoveryCreateCommandStatus.idle;

        public ServiceRecoveryPage()
        {
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.restore);
            this.PageName = "RECOVERY";
            ImageSlot1 = EnumHelper.GetDescription(MainMenuImage.matitone);
            ImageSlot2 = EnumHelper.GetDescription(MainMenuImage.matitone);
            TemplateName = "menu-service-recovery";
        }

        public override void LeavePage()
        {
            if (tmrTimeRefresh != null)
            {
                tmrTimeRefresh.Stop();
                // The handler is detached before disposal and the field is nulled, so a later
                // Refresh creates a new timer.
                tmrTimeRefresh.Elapsed -= TmrTimeRefresh_Elapsed;
                tmrTimeRefresh.Dispose();
                tmrTimeRefresh = null;
            }
        }

        public override void KnobPress(int index)
        {
            if (index == 1)
            {
                // The message only reports whether the command was accepted; its progress appears
                // through the status polling in RefreshStatus.
                if (this.Mixer.RecoveryController.ExecuteProductBackup())
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Creating restore point");
                else
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.error, "Error executing restore point creation");
            }
            else if(index == 2)
            {
                if (this.Mixer.RecoveryController.ExecuteSdCardFormat())
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Formatting SD card");
                else
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.error, "Error formatting SD card");
            }
            else
                base.KnobPress(index);
        }

        public override void Refresh()
        {
            base.Refresh();

            RefreshStatus();
            if (tmrTimeRefresh == null)
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so RefreshStatus
                // also runs off the calling thread once per second.
                tmrTimeRefresh = new Timer(1000);
                tmrTimeRefresh.Elapsed += TmrTimeRefresh_Elapsed;
                tmrTimeRefresh.Start();
            }
        }

        private void TmrTimeRefresh_Elapsed(object sender, ElapsedEventArgs e)
        {
            RefreshStatus();
        }

        private void RefreshStatus()
        {
            var controller = this.Mixer.RecoveryController;

            var array = new JArray();
            array.Add(DisplayHelper.GetPropertyUpdate("lblEmergencyStatus", "textPrimary", "Emergency overlay status: " + (controller.EmergencyMode ? "ON" : "OFF") + "      Debug mode: " + (controller.DebugMode ? "ON" : "OFF")));
            var recoveryCommand = controller.GetRecoveryCreateCommandStatus();
            array.Add(DisplayHelper.GetPropertyUpdate("lblRestoreStatus", "textPrimary", "Restore create status: " + EnumHelper.GetDescription(recoveryCommand)));
            var sdStatus = controller.GetSdStatus();
            // The SD card lines are sent only when the controller returns a status; otherwise this
            // batch leaves those labels untouched.
            if (sdStatus != null)
            {
                array.Add(DisplayHelper.GetPropertyUpdate("lblSdStatus1", "textPrimary", "SD card command result: " + EnumHelper.GetDescription(sdStatus.LastSdCommandResult)));

                array.Add(DisplayHelper.GetPropertyUpdate("lblSdStatus2", "textPrimary", "Card present: " + (sdStatus.SdCardPresent ? "YES" : "NO") + "  mounted: " + (sdStatus.SdCardMounted ? "YES" : "NO") + "  FS: " + sdStatus.SdCardFS + "  data ok: " + (sdStatus.SdCardDataOk ? "YES" : "NO") + "  timestamp:  " + sdStatus.LastSdCloneTimeStamp));
            }

            this.DisplayObserver.PageUpdateRequest(array);


            // Acts only on a change of status. Running disables surface input and any other new
            // status re-enables it. Only running, success and error show a message, and the
            // running message passes a 300000 duration argument.
            if (this.lastRecoveryStatus != recoveryCommand)
            {
                SurfaceManager.Instance.InvokeMethod("SetInputEnabled", new object[] { recoveryCommand != RecoveryCreateCommandStatus.running });
                if (recoveryCommand == RecoveryCreateCommandStatus.running)
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Creating restore point, surface disabled", 300000);
                else if (recoveryCommand == RecoveryCreateCommandStatus.success)
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Restore point creation finished, surface enabled");
                else if (recoveryCommand == RecoveryCreateCommandStatus.error)
                    EngineLogger.ShowMessageAndAddLog(MessageBoxType.error, "Restore point creation error, surface enabled");
            }
            // Saved on every pass, so each transition is acted on once.
            this.lastRecoveryStatus = recoveryCommand;
        }
    }
}
