/*
 * Drives the software update screen. Knob 1 downloads or cancels, knob 2 installs a prepared
 * update, knob 3 is a wheel choosing the release type, and knob 4 reads an update from USB. Knob
 * actions fire request events on the mixer's system state. Results come back through the
 * ISystemUpdateSurface methods, which push label and enable updates to the display. Refresh hands
 * the page to the system state and starts a remote version check. The download command stays
 * disabled while the remote version is checking, in error or equal to the current version.
 */
using GalvoRo;
using GalvoRo.Updater;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Logger;
using System;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class UpdatePage : AbstractFourSlottedMenuPage, ISystemUpdateSurface, IGainChangerSurface
    {
        /// <summary>
        /// Set by the local update check in Refresh; the knob 4 release copies from USB only when
        /// it is true.
        /// </summary>
        private bool usbEnabled;

        /// <summary>
        /// Tells a knob 2 long press from a short one: the press clears it, a long press sets it,
        /// and the release installs only while it is still false.
        /// </summary>
        private bool updateStartLongPress = false;

        /// <summary>
        /// Set when a version check is requested. The first finished version reported clears it,
        /// and later finished versions are ignored until the next request.
        /// </summary>
        private bool waitingForVersionCheck = false;

        public UpdatePage()
        {
            TemplateName = "menu-global-update";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.upgrade);
        }

        public override void KnobPress(int index)
        {
            base.KnobPress(index);

            // pressedKnobs is kept by the base page. With all four held, a download is forced
            // without knob 1's same-version check, and the download command is shown as enabled.
            if (pressedKnobs.Count == 4)
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Download forced");
                var array = new JArray();
                array.Add(DisplayHelper.GetPropertyUpdate("imgSelection1", "enabled", true));
                array.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "enabled", true));
                DisplayObserver?.PageUpdateRequest(array);
                Mixer.SystemState.FireDownloadRequestEvent();
            }
            else
            if (index == 1)
            {
                // While downloading or extracting, knob 1 cancels; otherwise it requests a
                // download unless the current version already equals the remote one.
                if (Mixer.SystemState.UpdateState.Phase == UpdatePhase.downloading || Mixer.SystemState.UpdateState.Phase == UpdatePhase.extractingFile)
                    Mixer.SystemState.FireDownloadCancelEvent();
                else
                {
                    if (this.Mixer.SystemState.CurrentMixerVersion.Equals(this.Mixer.SystemState.RemoteMixerVersion))
                        return;
                    Mixer.SystemState.FireDownloadRequestEvent();
                }
            }
            else if (index == 2)
            {
                updateStartLongPress = false;
            }
        }

        public override void KnobRelease(int index)
        {
            base.KnobRelease(index);

            if (index == 2)
            {
                if (updateStartLongPress)
                    return;

                // A short release installs only when an update is prepared, sending the page
                // change request before the install request.
                if (Mixer.SystemState.UpdateState.Phase != UpdatePhase.preparingToExecute)
                    return;
                DisplayObserver?.PageChangeRequest(null);
                Mixer.SystemState.FireInstallUpdateRequestEvent(false);
            }
            else if (index == 4)
            {
                if (usbEnabled)
                    Mixer.SystemState.FireCopyFromUSBRequest();
            }
        }

        public override void KnobLongPress(int index)
        {
            if (index == 1)
            {
                // A long press requests a download whatever the version comparison says, unless a
                // download or extraction is already under way.
                if (this.Mixer.SystemState.UpdateState.Phase != UpdatePhase.downloading && this.Mixer.SystemState.UpdateState.Phase != UpdatePhase.extractingFile)
                    Mixer.SystemState.FireDownloadRequestEvent();
            }

            if (index == 2)
            {
                if (Mixer.SystemState.UpdateState.Phase != UpdatePhase.preparingToExecute)
                    return;
                // Instead of installing now, the update is marked to run on the next boot, and the
                // flag stops the following release from installing as well.
                updateStartLongPress = true;
                SystemHelper.SetAutoUpdateOnNextBoot(true);
            }
            else if (index == 4)
            {
                // Requests an install with true, where a short knob 2 release passes false, and
                // then sends the page change request.
                Mixer.SystemState.FireInstallUpdateRequestEvent(true);
                DisplayObserver?.PageChangeRequest(null);
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            // The release type wheel is the only controller. Choosing a value sets
            // waitingForVersionCheck, so the next finished remote version is displayed.
            controllers.Clear();
            var releaseWheel = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                waitingForVersionCheck = true;
                Mixer.SystemState.RemoteReleaseType = (DeviceReleaseTypeOxygen)v;
            }, Mixer.SystemState.RemoteReleaseType, "wheelReleaseType");

            releaseWheel.UpdateValueInternally = true;
            releaseWheel.Initialize();
            controllers.Add(3, releaseWheel);


            if (Mixer.SystemState != null)
                Mixer.SystemState.Refresh(this);
            // A cancelled phase left over from before is reset to idle when the page refreshes.
            if (Mixer.SystemState.UpdateState.Phase == UpdatePhase.cancelled)
                Mixer.SystemState.UpdateState.Phase = UpdatePhase.idle;

            // Set before the check starts so that SetRemoteVersion does not drop its result.
            waitingForVersionCheck = true;

            // The check runs on a thread-pool task that is never awaited, so Refresh carries on
            // without its result.
            var task = Task.Run(() =>
            {
                Mixer.SystemState.FireUpdateCheckRequest();
            }).ConfigureAwait(false);

            RefreshDownloadCommand();


            LabelSlot4 = "READ USB";
            // The local check's result decides whether the USB command is enabled on screen.
            this.usbEnabled = Mixer.SystemState.FireLocalUpdateCheckRequest();
            var array = new JArray();
            array.Add(DisplayHelper.GetPropertyUpdate("imgSelection4", "enabled", usbEnabled));
            array.Add(DisplayHelper.GetPropertyUpdate("lblSelection4", "enabled", usbEnabled));
            DisplayObserver?.PageUpdateRequest(array);
        }


        public void ResetLeds()
        {
            //not needed
        }

        public void SetCurrentVersion(MixerVersion version)
        {
            DisplayObserver?.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblCurrentVersion", "textPrimary", version.ToString()));
        }

        public void SetRemoteVersion(MixerVersion version)
        {
            if (version == null)
                return;

            // While checking, the text always updates. A finished version is shown only if a check
            // was pending, and showing it clears the flag.
            if (!version.Checking)
            {
                if (!waitingForVersionCheck)
                    return;
                waitingForVersionCheck = false;
            }

            string text;
            if (version.Checking)
                text = "Checking...";
            else
                text = version.ToString();

            DisplayObserver?.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblRemoteVersion", "textPrimary", text));

            RefreshDownloadCommand();
        }



        /// <summary>
        /// Maps the phase to the status text and the knob 1 command. Example: downloading at 40
        /// percent shows "Downloading upgrade... 40%" with the command CANCEL. Only
        /// preparingToExecute enables the install selection, and phases not listed, such as idle,
        /// leave the status empty.
        /// </summary>
        public void SetUpdateState(UpdateState state)
        {
            var array = new JArray();
            string remoteVersion = String.Empty;
            bool imageOn = false;
            string command = "START DOWNLOAD";
            if (state.Phase == UpdatePhase.downloading || state.Phase == UpdatePhase.extractingFile)
                command = "CANCEL";
            if (state.Phase == UpdatePhase.downloading)
                remoteVersion = "Downloading upgrade... " + state.Percentage + "%";
            else if (state.Phase == UpdatePhase.readingUSB)
                remoteVersion = "Reading USB... ";
            else if (state.Phase == UpdatePhase.extractingFile)
                remoteVersion = state.Message;
            else if (state.Phase == UpdatePhase.error)
                remoteVersion = "Error upgrading";
            else if (state.Phase == UpdatePhase.cancelled)
                remoteVersion = "Upgrade cancelled";
            else if (state.Phase == UpdatePhase.preparingToExecute)
            {
                imageOn = true;
                remoteVersion = "Upgrade ready, install when ready";
            }

            array.Add(DisplayHelper.GetPropertyUpdate("imgSelection2", "enabled", imageOn));
            array.Add(DisplayHelper.GetPropertyUpdate("lblSelection2", "enabled", imageOn));
            array.Add(DisplayHelper.GetPropertyUpdate("lblStatus", "textPrimary", remoteVersion));
            array.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "textPrimary", command));

            DisplayObserver?.PageUpdateRequest(array);
        }

        /// <summary>
        /// Each of the three checks can only disable the command, so it stays enabled only when
        /// none of them applies.
        /// </summary>
        private void RefreshDownloadCommand()
        {
            bool enabled = true;

            if (this.Mixer.SystemState.RemoteMixerVersion.Checking)
                enabled = false;
            if (this.Mixer.SystemState.CurrentMixerVersion.Equals(this.Mixer.SystemState.RemoteMixerVersion))
                enabled = false;
            if (this.Mixer.SystemState.RemoteMixerVersion.Error)
                enabled = false;

            var array = new JArray();
            array.Add(DisplayHelper.GetPropertyUpdate("imgSelection1", "enabled", enabled));
            array.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "enabled", enabled));
            DisplayObserver?.PageUpdateRequest(array);
        }
    }
}
