/*
 * Service state of the mixer: software versions and update progress, diagnostics, web login
 * password, remote surface clients. The menu pages ask for service actions (update check, download,
 * install, configuration save/restore, factory restore, log save, state save, remote client
 * removal) through the Fire* methods, which raise the matching request events for the program to
 * carry out.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// The class carries out none of its requests itself. Each Fire* method only raises an event.
    /// With no handler attached, a void request is silently dropped and a query yields false or
    /// null, so the program must subscribe before the menu pages call these methods.
    /// </summary>
    public class SystemState
    {
        #region delegates and events

        public delegate void SystemStateRequestDelegate();
        /// <summary>
        /// A query delegate returns a value. If several handlers are attached, the invocation
        /// returns only the last handler's result to the caller.
        /// </summary>
        public delegate bool SystemStateQueryDelegate();
        public delegate void FileSaveRequestDelegate(string filePath);
        public delegate void InstallUpdateRequestDelegate(bool fromUsb);
        public delegate void ConfigSaveDelegate(ConfigSaveLocation location, string name);
        /// <summary>
        /// Returns the file names found at a location. As with any multicast delegate, only the
        /// last handler's list comes back.
        /// </summary>
        public delegate List<string> ConfigSavedFilesRequestDelegate(ConfigSaveLocation location);
        public delegate void RemoteSurfaceClientRemoveDelegate(int index);

        public event FileSaveRequestDelegate FileSaveRequest;
        public event SystemStateRequestDelegate UpdateCheckRequest;
        public event SystemStateQueryDelegate LocalUpdateCheckRequest;
        public event SystemStateRequestDelegate DownloadRequest;
        public event SystemStateRequestDelegate DownloadCancel;
        public event InstallUpdateRequestDelegate InstallUpdateRequest;
        public event SystemStateRequestDelegate CopyFromUSBRequest;
        public event SystemStateRequestDelegate StateSaveRequest;
        public event SystemStateRequestDelegate LogsSaveRequest;
        public event SystemStateRequestDelegate FactoryRestoreRequest;
        public event ConfigSaveDelegate ConfigSave;
        public event FileSaveRequestDelegate ConfigRestoreRequest;
        public event ConfigSavedFilesRequestDelegate ConfigSavedFilesRequest;
        public event SystemStateRequestDelegate RemoteSurfaceClientsRefreshRequest;
        public event RemoteSurfaceClientRemoveDelegate RemoteSurfaceClientRemoveRequest;

        #endregion

        /// <summary>
        /// Backing field for RemoteReleaseType, starting at release. CopyFrom writes it directly so
        /// that restoring settings skips the setter's update check.
        /// </summary>
        private DeviceReleaseTypeOxygen remoteReleaseType = DeviceReleaseTypeOxygen.release;

        /// <summary>
        /// Every owned object is created here and the properties have private setters. MixerInfo
        /// and DiagnosticsController are therefore non-null after construction, which CopyFrom and
        /// Dispose rely on.
        /// </summary>
        public SystemState()
        {
            this.CurrentMixerVersion = new MixerVersion();
            this.RemoteMixerVersion = new MixerVersion();
            this.UpdateState = new UpdateState();
            this.MixerInfo = new MixerInfo();
            this.DiagnosticsController = new DiagnosticsController();
            this.RemoteSurfaceClients = new List<WebSocketConnection>();
        }

        #region properties

        /// <summary>
        /// JsonIgnore keeps runtime data out of saved settings. In this class that covers versions,
        /// update progress, diagnostics, the client list and the remove trigger. The public
        /// properties left for serialization are MixerInfo, WebPassword and RemoteReleaseType.
        /// </summary>
        [JsonIgnore]
        public MixerVersion CurrentMixerVersion { get; private set; }

        [JsonIgnore]
        [Browsable(false)]
        public MixerVersion RemoteMixerVersion { get; private set; }

        [JsonIgnore]
        [Browsable(false)]
        public UpdateState UpdateState { get; private set; }

        [Browsable(false)]
        public MixerInfo MixerInfo { get; private set; }

        [JsonIgnore]
        [Path("DIAGNOSTICS")]
        public DiagnosticsController DiagnosticsController { get; private set; }

        [Browsable(false)]
        public string WebPassword { get; set; } = string.Empty;

        /// <summary>
        /// Release type looked for by the update check; changing it checks again
        /// </summary>
        [DisplayName("Release type")]
        [TypeConverter(typeof(EnumDescConverter))]
        public DeviceReleaseTypeOxygen RemoteReleaseType
        {
            get { return this.remoteReleaseType; }
            set
            {
                // Assigning the current value returns early, so re-selecting the same release type
                // raises no update check.
                if (this.remoteReleaseType == value)
                    return;

                this.remoteReleaseType = value;
                // While AbstractEngine.Deserializing is set, the value is only stored. Reading
                // settings back therefore never starts an update check; a user change outside
                // deserialization does.
                if (!AbstractEngine.Deserializing)
                    this.FireUpdateCheckRequest();
            }
        }

        /// <summary>
        /// Remote surfaces (remote controls) connected to the mixer
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public List<WebSocketConnection> RemoteSurfaceClients { get; private set; }

        /// <summary>
        /// Setting a client index disconnects that remote client
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public int RemoveRemoteSurfaceClient
        {
            // The getter always returns -1, so the property reads as "no client chosen". The
            // setter only forwards the index to RemoteSurfaceClientRemoveRequest and leaves
            // RemoteSurfaceClients untouched. The list changes only through whoever handles the
            // event.
            get { return -1; }
            set { this.RemoteSurfaceClientRemoveRequest?.Invoke(value); }
        }

        #endregion

        #region requests

        /// <summary>
        /// Ask for one of the API dump files (dump_api.json, dump_api_menu.json, dump_api_rangevalues.json)
        /// </summary>
        public void FireFileSaveRequest(string filePath)
        {
            // With no subscriber the null-conditional call does nothing and the path is ignored.
            this.FileSaveRequest?.Invoke(filePath);
        }

        public void FireUpdateCheckRequest()
        {
            this.UpdateCheckRequest?.Invoke();
        }

        /// <summary>
        /// Look for an update on the local (USB) media; true when one is found
        /// </summary>
        public bool FireLocalUpdateCheckRequest()
        {
            // The null check short-circuits, giving false when nothing is subscribed. Otherwise
            // the handler's own answer is returned.
            return this.LocalUpdateCheckRequest != null && this.LocalUpdateCheckRequest();
        }

        public void FireDownloadRequestEvent()
        {
            this.DownloadRequest?.Invoke();
        }

        public void FireDownloadCancelEvent()
        {
            this.DownloadCancel?.Invoke();
        }

        public void FireInstallUpdateRequestEvent(bool fromUsb)
        {
            this.InstallUpdateRequest?.Invoke(fromUsb);
        }

        public void FireCopyFromUSBRequest()
        {
            this.CopyFromUSBRequest?.Invoke();
        }

        public void FireStateSaveRequest()
        {
            this.StateSaveRequest?.Invoke();
        }

        public void FireLogsSaveRequest()
        {
            this.LogsSaveRequest?.Invoke();
        }

        public void FireFactoryRestoreRequest()
        {
            this.FactoryRestoreRequest?.Invoke();
        }

        public void FireConfigSaveEvent(ConfigSaveLocation location, string name)
        {
            this.ConfigSave?.Invoke(location, name);
        }

        public void FireConfigRestoreRequest(string filePath)
        {
            this.ConfigRestoreRequest?.Invoke(filePath);
        }

        /// <summary>
        /// Saved configuration files at a location (null when nobody can list them)
        /// </summary>
        public List<string> FireConfigSavedFilesRequest(ConfigSaveLocation location)
        {
            // The null-conditional invoke yields null when no handler is attached, so callers must
            // handle a null list as well as an empty one.
            return this.ConfigSavedFilesRequest?.Invoke(location);
        }

        public void RefreshConnectedClients()
        {
            this.RemoteSurfaceClientsRefreshRequest?.Invoke();
        }

        #endregion

        #region methods

        /// <summary>
        /// Pushes the current version, the remote version and the update progress to one surface by
        /// method name through SurfaceManager. The same three objects this state holds are passed.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetCurrentVersion", this.CurrentMixerVersion);
            SurfaceManager.Instance.InvokeMethod(surface, "SetRemoteVersion", this.RemoteMixerVersion);
            SurfaceManager.Instance.InvokeMethod(surface, "SetUpdateState", this.UpdateState);
        }

        /// <summary>
        /// Copies only the values that are saved with the settings. A null source leaves everything
        /// unchanged. The remote release type goes into the field, bypassing the setter, so
        /// restoring never asks for an update check. The two MixerInfo values go through
        /// MixerInfo's setters, so PropertyChanged fires for each one that actually changes.
        /// </summary>
        public void CopyFrom(SystemState settings)
        {
            if (settings == null)
                return;

            this.WebPassword = settings.WebPassword;
            this.remoteReleaseType = settings.RemoteReleaseType;
            // The source's MixerInfo is checked before its values are read. The local MixerInfo
            // needs no check because the constructor creates it.
            if (settings.MixerInfo != null)
            {
                this.MixerInfo.WebSurfaceDataMode = settings.MixerInfo.WebSurfaceDataMode;
                this.MixerInfo.WebSurfacePollingInterval = settings.MixerInfo.WebSurfacePollingInterval;
            }
        }

        /// <summary>
        /// Only the DiagnosticsController is released; the other owned objects have nothing
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            this.DiagnosticsController.Dispose();
        }

        #endregion
    }
}
