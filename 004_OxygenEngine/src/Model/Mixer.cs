/*
 * Holds the whole mixer model (fader channels, sources, outputs, buses, monitoring controllers,
 * snapshots and settings objects) and keeps it in step with the connected surfaces and the audio
 * engine. The constructor creates the settings objects and wires their events. The Init methods,
 * UpdateSources and UpdateOutputs then attach the live entities, and LoadSettings copies a
 * deserialized Mixer onto this one in a fixed, throttled order. Fader channel events reach
 * Fc_GainChange, which sums the gains per bus and source, drives AbstractEngine.Instance, and
 * re-evaluates on-air lights, counters, speaker cut and PFL override. Snapshot save and load run
 * on background tasks guarded by snapshotLock, and many string or long properties act as command
 * endpoints whose setters run actions.
 */
using GalvoRo.Protocols.Easy;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenEngine;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Monitoring;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Settings.MrLightRgb;
using OxygenEngine.Model.SmartKeys.CommandSenders;
using OxygenEngine.Model.Sources;
using OxygenEngine.Model.Status;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Display.DisplayPages.HomePages;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Logger;
using OxygenProxy.Models;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Common;
using OxygenUpdater;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using GalvoRo;
using OxygenProxy;
using OxygenEngine.Plugins.Engine.Interfaces;

namespace OxygenEngine.Model
{
    /// <summary>
    /// Implements IGainChangerSurface so the mixer can pass itself as the sender of
    /// MixerFaderGainChange when it starts a snapshot load through the one-argument
    /// LoadSnapshotFaderChannels.
    /// </summary>
    public class Mixer : IDisposable, IGainChangerSurface
    {
        #region GETDATA - Private fields

        /// <summary>
        /// Backing field for PgmVuMeterEntity. LoadSettings points it at the "PGM" bus when that
        /// bus exists.
        /// </summary>
        private IVuMeteredMixerEntity pgmVumeterEntity;
        /// <summary>
        /// Backing field for MultiFunctionVuMeterEntity. A null assignment to the property stores
        /// MonitoringControlRoom here instead, so after the setter runs this field only holds null
        /// when the assigned value is not an IMultifunctionVuMeterMixerEntity.
        /// </summary>
        private IMultifunctionVuMeterMixerEntity multiFunctionVuMeterEntity;

        /// <summary>
        /// On-air timers for the control room and the studio. CheckOnairLight sets their
        /// OnAirState, and GetOnAirTimeSpan reads their duration and state.
        /// </summary>
        private OnAirController onairControllerCr;
        private OnAirController onairControllerSt;

        /// <summary>
        /// When set, each fader gain change is forwarded to it before the VjPro handling in
        /// Fc_FaderGainChanged. When null, that forwarding is skipped.
        /// </summary>
        private FaderChannelController faderChannelController;

        /// <summary>
        /// Last status reported by a streaming output; updated by
        /// O3kStream_OutStreamingStatusChangeEvent.
        /// </summary>
        private IStreamingStatus streamingOutStatus;

        /// <summary>
        /// One-shot latch for ForceNotifyPropertyUpdate: once true, later assignments to that
        /// property do nothing.
        /// </summary>
        private bool forceNotifyPropertyUpdate;
        /// <summary>
        /// Lock shared by snapshot save and snapshot load, so a save and a load never run at the
        /// same time. A request that finds it taken on its task is dropped, not queued.
        /// </summary>
        private object snapshotLock = new object();

        /// <summary>
        /// Previous on-air states of studio and control room. CheckOnairSource compares against
        /// them so that SetCounterRunning is sent to surfaces only when a state flips.
        /// </summary>
        private bool studioOnair;
        private bool controlRoomOnair;

        /// <summary>
        /// Raised by the APICommands setter with the split keys. Its return value becomes the next
        /// APICommands value.
        /// </summary>
        public event MixerStringRequestDelegate GetAPICommands;

        /// <summary>
        /// Raised after a fader channel has been added to or removed from FaderChannels, with the
        /// channel ID and instance.
        /// </summary>
        public event MixerFaderChannelCallback MixerAddFaderChannel;
        public event MixerFaderChannelCallback MixerRemoveFaderChannel;

        /// <summary>
        /// Raised by snapshot loading to ask listeners to move a fader to a stored gain, instead of
        /// the mixer writing FaderChannel.Gain itself.
        /// </summary>
        public event MixerFaderChannelGainChangeDelegate MixerFaderGainChange;

        /// <summary>
        /// Cap on the number of virtual fader channels. AddFaderChannel(int, bool) refuses to add
        /// more, and enabling virtual channels tries to add this many.
        /// </summary>
        private int maxVirtualChannels = 8;

        /// <summary>
        /// Result of the last APICommands request; empty until a non-blank value is set.
        /// </summary>
        private string apiCommands = string.Empty;

        #endregion GETDATA - Private fields

        #region GETDATA - Constructors

        /// <summary>
        /// Costruttore della classe Mixer, alloca tutti i membri di classe
        /// </summary>
        public Mixer()
        {
            // SortedDictionary keeps channels ordered by ID. Loops over it therefore visit
            // physical channels, then virtual ones, then the VjPro channels at IDs 100 and 101
            // that InitVjProMode adds.
            this.FaderChannels = new SortedDictionary<int, FaderChannel>();

            this.Sources = new List<Source>();
            this.Outputs = new List<Output>();
            this.Buses = new Dictionary<string, Bus>();

            this.SystemState = new SystemState();

            // Default GUID of the PFL bus. InitVjProMode replaces it with the engine's PFL bus
            // GUID when the engine is an IOxygenEngine.
            this.BusPflGuid = "PFL";
            this.BusesNMinusOne = new Dictionary<string, BusNMinusOne>();
            this.AvailableBusesSingleSelection = new List<BusSingleSelection>();
            this.pgmVumeterEntity = null;
            this.multiFunctionVuMeterEntity = null;

            // Both monitoring controllers raise PflCancelRequest, which clears the PFL assignment
            // of every fader channel through Monitoring_PflCancelRequest.
            this.MonitoringControlRoom = new ControlRoomMonitoringController("CRM");
            this.MonitoringControlRoom.PflCancelRequest += this.Monitoring_PflCancelRequest;

            this.MonitoringStudio = new StudioMonitoringController("ST");
            this.MonitoringStudio.PflCancelRequest += this.Monitoring_PflCancelRequest;

            this.AccessCode = new AccessCodeSettings();

            this.IpSettings = new IPSettings();
            this.SnapshotSettings = new SnapshotSettings();

            this.MrLightRgbSettings = new MrLightRgbSettings();
            // The controller receives the same MrLightRgbSettings instance that the Devices
            // property exposes, so changes made through either are shared.
            this.MrLightRgbController = new MrLightRgbController(MrLightRgbSettings);
            
            this.Snapshots = new SnapshotContainer();

            this.DateTimeSettings = new DateTimeSettings();

            this.AudioSettings = new AudioSettings();
            // Changes to the input mode or to Bluetooth enablement cause disabled sources to be
            // unassigned from channels and external monitor buses.
            this.AudioSettings.InputMode.InputModeChanged += this.AudioSettings_InputModeChanged;
            this.AudioSettings.BluetoothEnableChanged += this.AudioSettings_BluetoothEnableChanged;

            // SurfaceSettings is built on top of AudioSettings, so AudioSettings must be created
            // first.
            this.SurfaceSettings = new SurfaceSettings(AudioSettings);
            this.SurfaceSettings.VirtualChannelEnableChanged += this.SurfaceSettings_VirtualChannelEnableChanged;
            this.GPIOSettings = new GPIOSettings();
            this.BusSpeedSettings = new BusSpeedSettings();

            this.GPIOController = new GPIOController();
            // A GPIO input can request a snapshot load, which goes through the same lock-guarded
            // async loader as the FaderChannelSnapshotLoad property.
            this.GPIOController.SnapshotLoadRequested += this.GPIOController_SnapshotLoadRequested;

            this.VoltageStatus = new VoltageStatus();

            this.NMinusOneController = new NMinusOneController();

            this.DisplaySettings = new DisplaySettings();

            this.ColorSettings = new ColorSettings();
            // ColorSettings needs its DisplaySettings reference before EnergySavingSettings is
            // built from both objects on the next step.
            this.ColorSettings.DisplaySettings = this.DisplaySettings;

            EnergySavingSettings = new EnergySavingSettings(ColorSettings, DisplaySettings);

            this.ColorSettings.ChannelsButtonColorEdit += this.ColorSettings_ChannelsButtonColorEdit;
            this.ColorSettings.FullChannelsRefresh += this.ColorSettings_FullChannelsRefresh;
            this.ColorSettings.FaderColorEdit += this.ColorSettings_FaderColorEdit;

            this.onairControllerCr = new OnAirController(StudioControlRoomValue.cr);
            this.onairControllerSt = new OnAirController(StudioControlRoomValue.st);

            this.DuckingSettings = new DuckingGlobalSettings();

            // Smart key macros can send commands over REST, TCP or UDP, or insert a delay, through
            // these four senders.
            this.SmartKeys = new SmartKeysManager(new ICommandSender[]
            {
                new RestCommandSender(),
                new TcpCommandSender(),
                new UdpCommandSender(),
                new DelayCommandSender()
            });
            this.SmartKeyController = new SmartKeyController(this.SmartKeys);
            this.RecoveryController = new RecoveryController();

            // Needs SystemState.MixerInfo, so SystemState must be created before this line.
            this.PerformanceSettings = new PerformanceSettings(this.SystemState.MixerInfo);
        }

        #endregion GETDATA - Constructors

        #region GETDATA - Properties

        [Browsable(false)]
        [WcfIgnore]
        public Product ProductOrigin { get; set; } //WcfIgnore

        [Browsable(false)]
        [WcfIgnore]
        public string ProductVersion //WcfIgnore
        {
            // Empty string when no mixer version is known yet, otherwise the version's ToString.
            get { return this.SystemState.CurrentMixerVersion == null ? string.Empty : this.SystemState.CurrentMixerVersion.ToString(); }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string LastLogError
        {
            // Passes straight through to the static EngineLogger, so every Mixer instance shares
            // the same value.
            get { return EngineLogger.LastError; }
            set { EngineLogger.LastError = value; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string ShowMessage
        {
            // Works as a write-only command: the getter always returns an empty string and only
            // the setter acts.
            get { return string.Empty; }
            set
            {
                if (string.IsNullOrEmpty(value)) return;

                try
                {
                    JObject obj = null;
                    // Expects a JSON object with "message", "timeoutMsec" and "messageType". A
                    // missing key or a wrong type throws inside the try block and is only logged,
                    // so no message is shown.
                    obj = JObject.Parse(value);

                    string message = obj["message"].ToString();
                    int timeout = obj["timeoutMsec"].Value<int>();
                    int type = obj["messageType"].Value<int>();

                    // messageType is cast straight to MessageBoxType without any range check.
                    EngineLogger.ShowMessageAndAddLog((MessageBoxType)type, message, timeout);
                }
                catch (Exception ex)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Error deserializing ShowMessage data: " + ex.Message);
                }
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string LastLogEntries
        {
            get
            {
                if (EngineLogger.LastLogEntries == null) return string.Empty;
                // Copies the log buffer to an array first, so the loop works on a fixed snapshot
                // of the entries.
                LogEntry[] entries = EngineLogger.LastLogEntries.ToArray(); // Serializable ILIST<T>
                if (entries == null) return string.Empty;

                StringBuilder sb = new StringBuilder();
                // Emits one line per non-null entry, using each entry's ToString. Null slots are
                // skipped without leaving a blank line.
                for (int i = 0; i < entries.Length; i++)
                {
                    if (entries[i] != null)
                        sb.AppendLine(entries[i].ToString());
                }
                entries = null;
                return sb.ToString();
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string EasyCommunicationHelp
        {
            get { return Easy.Help; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string TextLogPath
        {
            get { return EngineLogger.TextLogPath; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public long LogFilter
        {
            // Write-only. The long is truncated to int before it is passed to the logger.
            set { EngineLogger.SetLogFilter((int)value); }
        }

        /// <summary>
        /// Settings di definizione dei canali meccanici di cui il mixer dispone
        /// </summary>
        [Path(new string[] { "MAIN", "AUDIO", "SETTINGS", "SURFACE MODE" })]
        public SurfaceSettings SurfaceSettings { get; private set; }

        /// <summary>
        /// Settings di configurazione delle sorgenti audio del mixer
        /// </summary>
        [Path(new string[] { "MAIN", "AUDIO", "SETTINGS" })]
        public AudioSettings AudioSettings { get; private set; }

        // ----------- SOURCES -----------

        [Path(new string[] { "MAIN", "AUDIO", "INPUTS" })]
        public List<Source> Sources { get; private set; }

        [JsonIgnore]
        [Browsable(false)]
        public Dictionary<string, Source> SourcesDictionary
        {
            // Builds a new dictionary on every read. ToDictionary throws if two sources share a
            // Guid, so source GUIDs must be unique.
            get { return Sources.ToDictionary(a => a.Guid); }
        }

        // ----------- OUTPUTS -----------

        [Path(new string[] { "MAIN", "AUDIO", "OUTPUTS" })]
        public List<Output> Outputs { get; private set; }

        // ----------- CHANNELS -----------
        [Path(new string[] { "MAIN", "AUDIO", "CHANNELS" })]
        public SortedDictionary<int, FaderChannel> FaderChannels { get; private set; }

        /// <summary>
        /// Keyed by bus GUID. LoadSettings, snapshot loading and Fc_GetBusByIdRequest all look
        /// buses up here, and Monitoring_PflCancelRequest needs a "PFL" key to exist.
        /// </summary>
        public Dictionary<string, Bus> Buses { get; private set; }

        [Browsable(false)]
        public string BusPflGuid { get; private set; }

        [WcfIgnore]
        public Dictionary<string, BusNMinusOne> BusesNMinusOne { get; private set; }

        [WcfIgnore]
        public List<BusSingleSelection> AvailableBusesSingleSelection { get; protected set; }

        [Path(new string[] { "MAIN", "AUDIO", "OUTPUTS", "MONITOR" })]
        public ControlRoomMonitoringController MonitoringControlRoom { get; private set; }

        [Path(new string[] { "MAIN", "AUDIO", "OUTPUTS", "MONITOR" })]
        public StudioMonitoringController MonitoringStudio { get; private set; }

        [JsonIgnore]
        [Path(new string[] { "MAIN", "AUDIO", "OUTPUTS", "MONITOR", "MON. SETTINGS" })]
        public AudioSettingsMonitorSettings MonitorSettings
        {
            // Passes through AudioSettings.MonitorSettings. The setter is empty, so assignments
            // through this property are ignored.
            get 
            {
                if (AudioSettings.MonitorSettings == null)
                    return null;

                return AudioSettings.MonitorSettings;
            }
            private set { }
        }

        public BusRec Rec1 { get; set; }
        public BusRec Rec2 { get; set; }

        [Path(new string[] { "MAIN", "GENERAL", "GPIO" })]
        [OxygenIgnore(Product.ItalyStreaming)]
        public GPIOSettings GPIOSettings { get; private set; }

        [JsonIgnore]
        [Browsable(false)]
        [Path(new string[] { "MAIN", "GENERAL", "COMMUNICATIONS", "TCP-IP" })]
        public IPSettings IpSettings { get; set; }

        [Path(new string[] { "MAIN", "GENERAL", "COMMUNICATIONS", "TIME&DATE" })]
        public DateTimeSettings DateTimeSettings { get; private set; }

        [Path(new string[] { "MAIN", "GENERAL", "ACCESS CODE" })]
        public AccessCodeSettings AccessCode { get; private set; }

        [Path(new string[] { "MAIN", "SERVICE" })]
        public SystemState SystemState { get; private set; }

        public SnapshotContainer Snapshots { get; private set; }

        [Path(new string[] { "MAIN", "GENERAL", "BUS SPEED" })]
        [OxygenIgnore(Product.ItalyStreaming)]
        [OxygenIgnore(Product.France)]
        [OxygenIgnore(Product.AMERICA)]
        [OxygenIgnore(Product.T39)]
        public BusSpeedSettings BusSpeedSettings { get; private set; }

        [Browsable(false)]
        public DuckingGlobalSettings DuckingSettings { get; private set; }

        [Browsable(false)]
        [WcfIgnore]
        public IGPIOSettings GPIOSettingsSave { get; set; }

        [JsonIgnore]
        [WcfIgnore]
        [OxygenIgnore(Product.ItalyStreaming)]
        public GPIOController GPIOController { get; set; }

        [Path(new string[] { "MAIN", "SERVICE", "SOFTWARE", "DIAGNOSTICS" })]
        public VoltageStatus VoltageStatus { get; set; }

        [JsonIgnore]
        [WcfIgnore]
        public NMinusOneController NMinusOneController { get; private set; }

        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public SmartKeyController SmartKeyController { get; private set; }

        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public RecoveryController RecoveryController { get; private set; }

        [Path(new string[] { "MAIN", "GENERAL", "LIGHT&DISPLAY", "BUTTON LIGHT" })]
        public ColorSettings ColorSettings { get; private set; }

        [Path(new string[] { "MAIN", "GENERAL", "LIGHT&DISPLAY", "DISPLAY" })]
        public DisplaySettings DisplaySettings { get; set; }

        [Path(new string[] { "MAIN", "GENERAL", "LIGHT&DISPLAY", "ENERGY SAVING" })]
        public EnergySavingSettings EnergySavingSettings { get; set; }

        [Path(new string[] { "MAIN", "GENERAL", "SNAPSHOT" })]
        public SnapshotSettings SnapshotSettings { get; set; }

        [Path(new string[] { "MAIN", "GENERAL", "MR LIGHT RGB" })]
        [JsonIgnore]
        [Browsable(false)]
        public SortedDictionary<MrLightRgbIDs, MrLightRgbSettingsDevice> Devices
        {
            get { return MrLightRgbSettings.Devices; }
        }

        [Browsable(false)]
        public MrLightRgbSettings MrLightRgbSettings { get; set; }

        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public MrLightRgbController MrLightRgbController { get; private set; }

        [Path(new string[] { "MAIN", "SERVICE", "PERFORMANCE" })]
        public PerformanceSettings PerformanceSettings { get; private set; }

        [JsonIgnore]
        [WcfIgnore]
        public Dictionary<SourceMicMono, SourceMicData> SourceMicIndexes { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public List<SourceMicMono> SourcesMicrophone
        {
            get { return GetSourcesMicrophone(); }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string SourcesDisabledGuids
        {
            get { return ConcatSourcesDisabledGuids(); }
        }

        [Browsable(false)]
        [JsonIgnore]
        public IVuMeteredMixerEntity PgmVuMeterEntity
        {
            get { return pgmVumeterEntity; }
            set
            {
                // The same value is skipped only once the engine state is loaded. Before that,
                // every assignment is pushed to the surfaces, even when it repeats the current
                // value.
                if (pgmVumeterEntity == value && AbstractEngine.InstanceStateLoaded) return;
                pgmVumeterEntity = value;
                // Every surface receives the entity through SetProgramVumeter.
                SurfaceManager.Instance.InvokeMethod("SetProgramVumeter", pgmVumeterEntity);
            }
        }

        public SmartKeysManager SmartKeys { get; set; }

        [JsonIgnore]
        public IVuMeteredMixerEntity MultiFunctionVuMeterEntity
        {
            // The control-room monitor is the internal default, so it reads back as null. This
            // lets a null round-trip through the setter unchanged.
            get { return multiFunctionVuMeterEntity == this.MonitoringControlRoom ? null : multiFunctionVuMeterEntity as IVuMeteredMixerEntity; }
            set
            {
                IMultifunctionVuMeterMixerEntity entity = null;
                // A null value selects MonitoringControlRoom. A value that is not an
                // IMultifunctionVuMeterMixerEntity becomes null after the cast.
                if (value == null)
                    entity = this.MonitoringControlRoom;
                else
                    entity = value as IMultifunctionVuMeterMixerEntity;

                if (multiFunctionVuMeterEntity == entity && AbstractEngine.InstanceStateLoaded) return;

                // Stores the selection's GUID, which LoadSettings later uses to restore the
                // selection.
                MultiFunctionVuMeterEntity_guid = entity != null ? entity.Guid : string.Empty;

                // The monitoring selection-change handler is attached only while the control-room
                // monitor is the selected entity. The old subscription is removed before the field
                // changes and the new one is added after, so the handler is never attached twice.
                if (multiFunctionVuMeterEntity == this.MonitoringControlRoom)
                    this.MonitoringControlRoom.MonitoringSelectionChange -= this.MonitoringControlRoom_MonitoringSelectionChange;

                multiFunctionVuMeterEntity = entity;

                if (multiFunctionVuMeterEntity == this.MonitoringControlRoom)
                    this.MonitoringControlRoom.MonitoringSelectionChange += this.MonitoringControlRoom_MonitoringSelectionChange;

                SurfaceManager.Instance.InvokeMethod("SetMultifunctionVumeterBus", multiFunctionVuMeterEntity);

                // Refreshes the post-gain meter so the newly selected source shows a current
                // reading at once.
                if (multiFunctionVuMeterEntity.VuMeterPostGain != null)
                    multiFunctionVuMeterEntity.VuMeterPostGain.Refresh(true);
            }
        }

        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public IMultifunctionVuMeterMixerEntity MultiFunctionVuMeterEntityObject
        {
            get { return multiFunctionVuMeterEntity; }
        }

        [Browsable(false)]
        public string MultiFunctionVuMeterEntity_guid { get; set; }

        private void MonitoringControlRoom_MonitoringSelectionChange(ISurface surface, MonitoringController sender)
        {
            // Acts only when the control room's selected bus feeds from a source that can drive
            // the multifunction meter.
            if (!(sender.SelectedBus.SelectedSource is IMultifunctionVuMeterMixerEntity))
                return;

            // A null surface means the change did not come from one specific surface, so all
            // surfaces are updated. Otherwise only the originating surface is updated. In both
            // cases the controller itself is sent.
            if (surface == null)
                SurfaceManager.Instance.InvokeMethod("SetMultifunctionVumeterBus", sender as IMultifunctionVuMeterMixerEntity);
            else
                SurfaceManager.Instance.InvokeMethod(surface, "SetMultifunctionVumeterBus", sender as IMultifunctionVuMeterMixerEntity);
        }

        //Resetto le assegnazioni dei canali in pfl
        private void Monitoring_PflCancelRequest(ISurface surface, MonitoringController sender)
        {
            // Indexing throws if no bus is stored under the "PFL" key.
            Bus pflBus = this.Buses["PFL"];
            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                // The third argument of SetBusEnable is passed as false here, as it also is in
                // forced snapshot loads.
                if (fc.IsBusEnable(pflBus))
                    fc.SetBusEnable(pflBus, false, false);
            }
        }

        [JsonIgnore]
        [WcfIgnore]
        public SourceBluetooth SourceBluetooth { get; set; } //WcfIgnore

        [JsonIgnore]
        [WcfIgnore]
        public SourceTelephone SourceTelephone { get; set; } //WcfIgnore

        [JsonIgnore]
        [Browsable(false)]
        public bool ForceNotifyPropertyUpdate
        {
            get { return this.forceNotifyPropertyUpdate; }
            set
            {
                // The assigned value is ignored. The first assignment runs the notifications once
                // and sets the latch, and later assignments return at once.
                if (this.forceNotifyPropertyUpdate) return;
                this.forceNotifyPropertyUpdate = true;

                // Re-raises property-changed notifications for names, settings and the last loaded
                // snapshot name, so clients that connect after startup receive current values.
                if (this.Sources != null)
                {
                    foreach (Source source in this.Sources)
                        source.ForceNameAndSubCategoryNotifyPropertyChanged();
                }

                if (this.Outputs != null)
                {
                    foreach (Output output in this.Outputs)
                        output.ForceNameAndSubCategoryNotifyPropertyChanged();
                }

                this.SystemState.MixerInfo.NotifyPropertyChanged("BluetoothName");
                this.SystemState.MixerInfo.NotifyPropertyChanged("Bluetooth2Name");

                this.SystemState.MixerInfo.NotifyPropertyChanged("WebSurfacePollingInterval");
                this.SystemState.MixerInfo.NotifyPropertyChanged("WebSurfaceDataMode");

                this.Snapshots.NotifyPropertyChanged("LastLoadedFaderChannelSnapshotName");

                this.GPIOSettings.NotifyPropertyChanged();
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string FaderChannelSnapshotNames
        {
            get
            {
                // Each name is followed by ReflectionHelper.Separator, including the last one, so
                // the result ends with a separator whenever any snapshots exist.
                StringBuilder sb = new StringBuilder();

                foreach (var snapshot in Snapshots.FaderChannelSnapShots)
                    sb.Append(snapshot.Value.Name).Append(ReflectionHelper.Separator);

                return sb.ToString();
            }
            set
            {
                // Snapshot slots are numbered from 1: names[0] goes to slot 1, names[1] to slot 2,
                // and so on. Every slot from 1 to the number of names must exist, or the indexer
                // throws.
                string[] names = ReflectionHelper.Split(value);
                for (int i = 1; i <= names.Length; i++)
                    Snapshots.FaderChannelSnapShots[i].Name = names[i - 1];
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string EqSnapshotNames
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (var snapshot in Snapshots.EqSnapShots)
                    sb.Append(snapshot.Value.Name).Append(ReflectionHelper.Separator);

                return sb.ToString();
            }
            set
            {
                string[] names = ReflectionHelper.Split(value);
                for (int i = 1; i <= names.Length; i++)
                    Snapshots.EqSnapShots[i].Name = names[i - 1];
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string CompressorSnapshotNames
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (var snapshot in Snapshots.CompressorSnapShots)
                    sb.Append(snapshot.Value.Name).Append(ReflectionHelper.Separator);

                return sb.ToString();
            }
            set
            {
                string[] names = ReflectionHelper.Split(value);
                for (int i = 1; i <= names.Length; i++)
                    Snapshots.CompressorSnapShots[i].Name = names[i - 1];
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public long FaderChannelSnapshotLoad
        {
            // Write-only trigger. The value is the snapshot index, loaded on a background task.
            set { LoadSnapshotFaderChannelAsync(value); }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string SourcesEqCapable
        {
            get
            {
                // Keys are positions in the Sources list, not GUIDs. For example, with Sources
                // [micA with Eq, null, line without Eq, micB with Eq] the JSON maps 0 and 3 to
                // their display names.
                Dictionary<int, string> dictionary = new Dictionary<int, string>();

                for (int i = 0; i < Sources.Count; i++)
                {
                    Source source = Sources[i];

                    if (source == null ||
                        source.Eq == null)
                        continue;

                    dictionary.Add(i, source.DisplayName);
                }

                // TypeNameHandling.Objects adds type metadata to the serialized objects.
                return JsonConvert.SerializeObject(dictionary, Newtonsoft.Json.Formatting.None,
                                                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects });
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string SourcesCompressorCapable
        {
            get
            {
                // Same index-keyed scheme as SourcesEqCapable, but selects the sources that have a
                // Compressor.
                Dictionary<int, string> dictionary = new Dictionary<int, string>();

                for (int i = 0; i < Sources.Count; i++)
                {
                    Source source = Sources[i];

                    if (source == null ||
                        source.Compressor == null)
                        continue;

                    dictionary.Add(i, source.DisplayName);
                }

                return JsonConvert.SerializeObject(dictionary, Newtonsoft.Json.Formatting.None,
                                                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects });
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public long FaderChannelSnapshotSave
        {
            set
            {
                // Monitor.IsEntered is true only when the calling thread already holds
                // snapshotLock. In that case the request is not started, and the call blocks for
                // two seconds.
                if (Monitor.IsEntered(snapshotLock))
                {
                    SystemHelper.Sleep(2000);
                }
                else
                {
                    // The save runs on a pool thread. TryEnter does not wait, so if another task
                    // holds the lock, this save is dropped.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        if (Monitor.TryEnter(snapshotLock))
                        {
                            try
                            {
                                SaveSnapshotFaderChannels((int)value);
                            }
                            finally
                            {
                                Monitor.Exit(snapshotLock);
                            }
                        }
                    });
                }
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string APICommands
        {
            get { return this.apiCommands; }
            set
            {
                // A null, empty or whitespace value clears the result without raising
                // GetAPICommands.
                if (string.IsNullOrWhiteSpace(value))
                    this.apiCommands = string.Empty;
                else
                    this.apiCommands = this.FiresGetAPICommands(ReflectionHelper.Split(value, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public double GetStudioOnairTime
        {
            get
            {
                TimeSpan retTs;
                bool running;
                // Only the duration is used; the running flag is discarded. The result is in
                // seconds, for example 1.5 minutes gives 90.
                this.GetOnAirTimeSpan(StudioControlRoomValue.st, out running, out retTs);
                return retTs.TotalSeconds;
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public double GetControlRoomOnairTime
        {
            get
            {
                TimeSpan retTs;
                bool running;
                this.GetOnAirTimeSpan(StudioControlRoomValue.cr, out running, out retTs);
                return retTs.TotalSeconds;
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public IStreamingStatus StreamingOutStatus
        {
            get { return this.streamingOutStatus; }
            set { this.streamingOutStatus = value; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public long FaderChannelAdd
        {
            // Command property: reading always returns 0, and any assigned value adds one virtual
            // channel.
            get { return 0; }
            set
            {
                // Nothing is added when virtual channels are disabled in AudioSettings or when the
                // cap of virtual channels is already reached.
                AddVirtualFaderChannel();
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public long FaderChannelRemove
        {
            get { return 0; }
            set
            {
                // Only existing virtual channels can be removed this way; physical and missing IDs
                // are ignored.
                int ch = (int)value;
                if (!FaderChannels.ContainsKey(ch)) return;
                if (!FaderChannels[ch].IsVirtual) return;

                RemoveFaderChannel(ch);

                // Surfaces are told the new channel count, excluding the VjPro channels.
                int count = FaderChannels.Where(x => !x.Value.IsVjPro).Count();
                SurfaceManager.Instance.InvokeMethod("RefreshChannels", count);
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string FaderChannelSourceSet
        {
            set
            {
                if (string.IsNullOrEmpty(value)) return;

                // TypeNameHandling.None means no type metadata from the JSON is honored, so the
                // payload always becomes a plain FaderSource.
                var obj = JsonConvert.DeserializeObject<FaderSource>(value, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });

                if (obj == null)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot deserialize smart key settings");
                }
                else if (FaderChannels == null)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Fader channels are null");
                }
                else if (!FaderChannels.ContainsKey(obj.ChannelIndex))
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, string.Format("Fader channel {0} is not present", obj.ChannelIndex));
                }
                else if (obj.SourceIndex == 0)
                {
                    FaderChannels[obj.ChannelIndex].SelectedSourceA_guid = obj.Source;
                }
                else if (obj.SourceIndex == 1)
                {
                    FaderChannels[obj.ChannelIndex].SelectedSourceB_guid = obj.Source;
                }
                else
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, string.Format("Fader channel source {0} doesn't exist", obj.SourceIndex));
                }
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string FaderChannelsStatusList
        {
            get
            {
                if (FaderChannels == null) return string.Empty;

                Dictionary<int, FaderStatus> obj = new Dictionary<int, FaderStatus>();

                // VjPro channels and null entries are left out. Each remaining channel reports its
                // active source GUID, gain limits, virtual flag and A/B source GUIDs, keyed by
                // channel ID.
                foreach (var channel in FaderChannels)
                {
                    var fader = channel.Value;
                    if (fader == null) continue;

                    if (fader.IsVjPro)
                        continue;

                    FaderStatus status = new FaderStatus();

                    status.ActiveSource = fader.ActiveSource.Guid;
                    status.GainMax = fader.ActiveSource.Gain.MaxValue;
                    status.GainMin = fader.ActiveSource.Gain.MinValue;
                    status.IsVirtual = fader.IsVirtual;
                    status.SourceA = fader.SelectedSourceA_guid;
                    status.SourceB = fader.SelectedSourceB_guid;

                    obj.Add(channel.Key, status);
                }

                return JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.None,
                                                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects });
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string WebSurfaceStatus
        {
            get
            {
                string status = GetMixerStatusForWebSurface();

                return status;
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public OxygenWebSurface WebSurfaceEventsController
        {
            get
            {
                // Returns the first registered web surface, or null when none is registered.
                var surface = SurfaceManager.Instance.Surfaces.FirstOrDefault(x => x is OxygenWebSurface) as OxygenWebSurface;

                if (surface != null)
                    return surface;

                return null;
            }
        }

        #endregion GETDATA - Properties

        #region GETDATA - Public methods

        /// <summary>
        /// Procedura per aggiungere un channel fader al mixer
        /// </summary>
        /// <param name="type">Tipo del canale: meccanico / virtuale da gestire nel Display</param>
        public void AddFaderChannel(int i, bool isVirtual)
        {
            // A virtual channel is refused once the number of virtual channels reaches
            // maxVirtualChannels. Physical channels have no cap.
            if (isVirtual)
            {
                int count = this.FaderChannels.Select(c => c.Value).Where(c => c.IsVirtual).Count();

                if (count >= maxVirtualChannels) return;
            }

            // The private overload registers the channel and resets it to muted gain with the
            // mixer's own empty source.
            FaderChannel fc = new FaderChannel(i);
            fc.IsVirtual = isVirtual;
            this.AddFaderChannel(fc);

            Source source = null;

            // Both slots then take the engine's empty source when the engine exposes one,
            // replacing the source set during the reset.
            if (AbstractEngine.Instance != null)
                source = AbstractEngine.Instance.AvailableSources.Where(s => s is SourceEmpty).FirstOrDefault() as SourceEmpty;

            if (source != null)
            {
                fc.SelectedSourceA = source;
                fc.SelectedSourceB = source;
            }

            // Only virtual channels push a new channel count and full channel status to the
            // surfaces here.
            if (isVirtual)
            {
                int count = this.FaderChannels.Where(x => !x.Value.IsVjPro).Count();
                SurfaceManager.Instance.InvokeMethod("RefreshChannels", count);
                SurfaceManager.Instance.InvokeMethod("SetFaderChannelStatus", this.FaderChannels);
            }
        }

        /// <summary>
        /// Procedura per rimuovere un canale al mixer
        /// </summary>
        /// <param name="i">Index del channel fader da rimuovere</param>
        public void RemoveFaderChannel(int i)
        {
            // Unknown IDs are ignored. The virtual flag is read before removal because the channel
            // is gone from the dictionary afterwards.
            if (!this.FaderChannels.ContainsKey(i)) return;
            bool removeVirtual = this.FaderChannels[i].IsVirtual;

            this.RemoveFaderChannel(this.FaderChannels[i]);

            // Surface refresh and RemoveChannel are sent only for virtual channels.
            if (removeVirtual)
            {
                int count = this.FaderChannels.Where(x => !x.Value.IsVjPro).Count();
                SurfaceManager.Instance.InvokeMethod("RefreshChannels", count);

                SurfaceManager.Instance.InvokeMethod("SetFaderChannelStatus", this.FaderChannels);

                SurfaceManager.Instance.InvokeMethod("RemoveChannel", i);
            }
        }

        /// <summary>
        /// Procedura per caricare le impostazioni del mixer
        /// </summary>
        /// <param name="settingsMixer">Nuovo mixer di impostazioni</param>
        public void LoadSettings(Mixer settingsMixer)
        {
            // Applies a stored configuration in stages. Surface input and output stay disabled for
            // the whole load, and each stage sleeps 50 to 300 ms scaled by LoadDelayMultiplier;
            // with a multiplier of 2, a 50 ms step waits 100 ms.
            if (settingsMixer == null) return;

            // Resets the packet counter when one exists, so the LogPacketCounter calls below
            // report the packets sent per stage.
            if (EngineHelper.SentPacketCounter != null) EngineHelper.PacketSentReset();

            //Blocco la ricezione da parte dei fader
            SurfaceManager.Instance.InvokeMethod("SetInputEnabled", false);
            //Spengo tutti i led dei fader e contatori
            SurfaceManager.Instance.InvokeMethod("ResetLeds");

            // From here on surfaces neither send nor receive, so the many intermediate states
            // below do not move faders or LEDs.
            SurfaceManager.Instance.InvokeMethod("SetOutputEnabled", false);

            // SystemState and ColorSettings are copied before any channel work.
            this.SystemState.CopyFrom(settingsMixer.SystemState);
            this.ColorSettings.CopyFrom(settingsMixer.ColorSettings);

            // FADERS ---------------------------------------
            for (int key = 1; key <= settingsMixer.FaderChannels.Count; key++)
            {
                SystemHelper.Sleep((int)(50 * SystemHelper.LoadDelayMultiplier));

                if (!this.FaderChannels.ContainsKey(key))
                    continue;

                // Clears the cached state, turns off every bus and stops the channel, so the
                // stored bus enables can be applied later from a clean state.
                this.FaderChannels[key].ClearCache();

                foreach (Bus bus in this.Buses.Values)
                    this.FaderChannels[key].SetBusEnable(bus, false);

                this.FaderChannels[key].Start = false;
            }

            // BUS SINGLE SELECTION ---------------------------
            foreach (BusSingleSelection busSS_Current in this.AvailableBusesSingleSelection)
                busSS_Current.ClearCache();

            // Controller caches are cleared so the values copied below are not skipped as
            // unchanged.
            this.GPIOController.ClearCache();
            this.MrLightRgbController.ClearCache();
            this.NMinusOneController.ClearCache();

            this.MonitoringControlRoom.ClearCache();
            this.MonitoringStudio.ClearCache();

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done resetting audio");
            EngineHelper.LogPacketCounter();

            // SOURCES -----------------------
            foreach (Source settingsSource in settingsMixer.Sources)
            {
                SystemHelper.Sleep((int)(100 * SystemHelper.LoadDelayMultiplier));

                if (settingsSource == null) continue;

                string settingsSourceGuid = settingsSource.Guid;

                // Bluetooth sources stored with "BLUETOOTH" in their GUID are matched to local
                // sources whose GUID uses "BT" instead.
                SourceBluetooth tempBt = settingsSource as SourceBluetooth;
                if (tempBt != null) settingsSourceGuid = settingsSourceGuid.Replace("BLUETOOTH", "BT");

                // Stored sources without a local counterpart are skipped, so the local source list
                // is never extended by a load.
                Source source = this.Sources.Where(s => s.Guid.Equals(settingsSourceGuid)).FirstOrDefault();

                if (source == null)
                    continue;

                source.CopyFrom(settingsSource);
            }

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done loading source settings");
            EngineHelper.LogPacketCounter();

            // BUSES ----------------------------
            foreach (var bus in settingsMixer.Buses)
            {
                SystemHelper.Sleep((int)(50 * SystemHelper.LoadDelayMultiplier));

                // Only buses that already exist locally are updated; unknown stored buses are
                // ignored.
                if (!this.Buses.ContainsKey(bus.Key))
                    continue;

                this.Buses[bus.Key].CopyFrom(bus.Value);
            }

            SystemHelper.Sleep((int)(50 * SystemHelper.LoadDelayMultiplier));

            // Record buses are cleared and then copied only when they exist on this mixer.
            if (this.Rec1 != null)
            {
                this.Rec1.ClearCache();
                this.Rec1.CopyFrom(settingsMixer.Rec1);
            }

            SystemHelper.Sleep((int)(50 * SystemHelper.LoadDelayMultiplier));

            if (this.Rec2 != null)
            {
                this.Rec2.ClearCache();
                this.Rec2.CopyFrom(settingsMixer.Rec2);
            }

            // BUSES SINGLE SELECTION -------------
            foreach (BusSingleSelection busSS in settingsMixer.AvailableBusesSingleSelection)
            {
                SystemHelper.Sleep((int)(300 * SystemHelper.LoadDelayMultiplier));

                string settingsBusGuid = busSS.Guid;

                // Single-selection buses are matched by GUID, with a longer pause per bus than the
                // other stages.
                var bssCurrent = this.AvailableBusesSingleSelection.Where(b => b.Guid == settingsBusGuid)
                                    .FirstOrDefault();

                if (bssCurrent != null)
                    bssCurrent.CopyFrom(busSS);
            }
            SystemHelper.Sleep((int)(100 * SystemHelper.LoadDelayMultiplier));

            // The monitoring controllers are copied after all buses, since they select among those
            // buses.
            this.MonitoringControlRoom.CopyFrom(settingsMixer.MonitoringControlRoom);
            SystemHelper.Sleep((int)(100 * SystemHelper.LoadDelayMultiplier));
            this.MonitoringStudio.CopyFrom(settingsMixer.MonitoringStudio);

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done loading main buses settings");
            EngineHelper.LogPacketCounter();

            // OUTPUTS ------------------------
            foreach (Output settingsOutput in settingsMixer.Outputs)
            {
                if (settingsOutput == null) continue;

                SystemHelper.Sleep((int)(100 * SystemHelper.LoadDelayMultiplier));

                Output output = null;

                // Outputs are matched by GUID. A stored output without a local match is skipped
                // apart from the warning below.
                output = this.Outputs.Where(o => o.Guid.Equals(settingsOutput.Guid)).FirstOrDefault();

                IBusInputEntity bus = null;

                // Outputs with a fixed bus keep their bus. For the others the stored GUID is
                // resolved first among Buses, then among single-selection buses, then among N-1
                // buses.
                if (!string.IsNullOrEmpty(settingsOutput.SelectedBus_guid) && !(settingsOutput is IOutputFixedBus))
                {
                    if (this.Buses.ContainsKey(settingsOutput.SelectedBus_guid))
                        bus = this.Buses[settingsOutput.SelectedBus_guid];

                    if (bus == null)
                        bus = this.AvailableBusesSingleSelection.FirstOrDefault(x => x.Guid == settingsOutput.SelectedBus_guid);

                    if (bus == null && this.BusesNMinusOne.ContainsKey(settingsOutput.SelectedBus_guid))
                        bus = this.BusesNMinusOne[settingsOutput.SelectedBus_guid];

                    // If no bus matches, only the GUID string is stored on the output.
                    if (bus == null && output != null)
                        output.SelectedBus_guid = settingsOutput.SelectedBus_guid;

                    if (output != null && bus != null)
                    {
                        output.SelectedBus = bus;
                    }

                    // A warning is logged when the output is missing or still has no selected bus
                    // after resolution.
                    if (output == null || output.SelectedBus == null)
                        EngineLogger.AddLog(ENUM_LogType.WARNING, "Cannot find bus " + settingsOutput.SelectedBus_guid);
                }

                // CopyFrom runs after the bus has been assigned.
                if (output != null)
                    output.CopyFrom(settingsOutput);
            }

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done loading output settings");
            EngineHelper.LogPacketCounter();

            // N-1 ----------------------------
            
            foreach (BusNMinusOne settingsBusNMinusOne in settingsMixer.BusesNMinusOne.Values)
            {
                SystemHelper.Sleep((int)(50 * SystemHelper.LoadDelayMultiplier));

                // N-1 buses are matched by Name, not by dictionary key. The streaming Enable flag
                // is copied explicitly when the stored bus has streaming settings.
                if (!this.BusesNMinusOne.ContainsKey(settingsBusNMinusOne.Name))
                    continue;

                this.BusesNMinusOne[settingsBusNMinusOne.Name].CopyFrom(settingsBusNMinusOne);

                if (settingsBusNMinusOne.InOutStreamingSettings != null)
                    this.BusesNMinusOne[settingsBusNMinusOne.Name].InOutStreamingSettings.Enable = settingsBusNMinusOne.InOutStreamingSettings.Enable;
            }

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done loading n-1 buses settings");
            EngineHelper.LogPacketCounter();

            // VUMETERS -----------------------
            if (this.Buses.ContainsKey("PGM"))
                this.PgmVuMeterEntity = this.Buses["PGM"];

            // Combines buses, N-1 buses and, on compatible products, extended single-selection
            // buses into one map. Dictionary.Add throws on a repeated key, so their GUIDs must not
            // collide.
            Dictionary<string, IVuMeteredMixerEntity> list = new Dictionary<string, IVuMeteredMixerEntity>();

            foreach (var bus in this.Buses)
                list.Add(bus.Key, bus.Value);

            foreach (var bus in this.BusesNMinusOne)
                list.Add(bus.Key, bus.Value);

            if (SystemHelper.MixerVersion.IsProductCompatible(Product.ItalyStreamingFR_1))
            {
                foreach (var bus in this.AvailableBusesSingleSelection)
                {
                    BusSingleSelectionExt busExt;
                    busExt = bus as BusSingleSelectionExt;
                    if (busExt != null)
                        list.Add(bus.Guid, busExt);
                }
            }
            SurfaceManager.Instance.InvokeMethod("SetBusesVumeters", list);

            // An empty stored GUID resets the multifunction meter to the control-room monitor. A
            // GUID that names no entry in Buses leaves the current selection unchanged.
            if (string.IsNullOrEmpty(settingsMixer.MultiFunctionVuMeterEntity_guid))
                this.MultiFunctionVuMeterEntity = null;
            else if (this.Buses.ContainsKey(settingsMixer.MultiFunctionVuMeterEntity_guid))
                this.MultiFunctionVuMeterEntity = this.Buses[settingsMixer.MultiFunctionVuMeterEntity_guid];

            SystemHelper.Sleep((int)(50 * SystemHelper.LoadDelayMultiplier));

            // AUDIO SETTINGS -----------------
            this.AudioSettings.CopyFrom(settingsMixer.AudioSettings);

            // VjProMode is copied with the live sources and buses so it can resolve its references
            // against them.
            if (settingsMixer.AudioSettings.VjProMode != null)
                this.AudioSettings.VjProMode.CopyFrom(settingsMixer.AudioSettings.VjProMode, this.Sources, this.Buses);

            this.SurfaceSettings.CopyFrom(settingsMixer.SurfaceSettings);

            Source sourceEmpty = this.Sources
                .Where(s => s is SourceEmpty).FirstOrDefault() as SourceEmpty;
            
            // FADER STATUS ----------------------------
            foreach (int key in settingsMixer.FaderChannels.Keys)
            {
                if (!settingsMixer.FaderChannels.ContainsKey(key)) continue;
                if (!this.FaderChannels.ContainsKey(key))
                {
                    if (settingsMixer.FaderChannels[key].IsVirtual)
                        this.AddFaderChannel(key, true);
                    else
                        continue;
                }
                if (this.FaderChannels[key].IsVjPro)
                    continue;

                SystemHelper.Sleep((int)(50 * SystemHelper.LoadDelayMultiplier));

                if (!string.IsNullOrEmpty(settingsMixer.FaderChannels[key].SelectedSourceA_guid))
                {
                    string guid = settingsMixer.FaderChannels[key].SelectedSourceA_guid;
                    // Applies the same "BLUETOOTH" to "BT" renaming as the sources stage. An empty
                    // stored GUID selects the local empty source.
                    if (guid.StartsWith("BLUETOOTH"))
                        guid = guid.Replace("BLUETOOTH", "BT");

                    this.FaderChannels[key].SelectedSourceA_guid = guid;
                }
                else
                {
                    this.FaderChannels[key].SelectedSourceA = sourceEmpty;
                }

                if (!string.IsNullOrEmpty(settingsMixer.FaderChannels[key].SelectedSourceB_guid))
                {
                    string guid = settingsMixer.FaderChannels[key].SelectedSourceB_guid;
                    if (guid.StartsWith("BLUETOOTH"))
                        guid = guid.Replace("BLUETOOTH", "BT");

                    this.FaderChannels[key].SelectedSourceB_guid = guid;
                }
                else
                {
                    this.FaderChannels[key].SelectedSourceB = sourceEmpty;
                }

                this.FaderChannels[key].ChB = settingsMixer.FaderChannels[key].ChB;

                // Buses are only switched on here, because the earlier reset switched every bus
                // off on channels 1 to the stored count.
                foreach (string busGuid in settingsMixer.FaderChannels[key].EnabledBuses_guids)
                {
                    if (!this.Buses.ContainsKey(busGuid))
                        continue;

                    this.FaderChannels[key].SetBusEnable(this.Buses[busGuid], true);
                }

                // Gain is set before Start, with a pause in between, so the channel starts at its
                // stored level.
                this.FaderChannels[key].Gain = settingsMixer.FaderChannels[key].Gain;

                SystemHelper.Sleep((int)(100 * SystemHelper.LoadDelayMultiplier));

                this.FaderChannels[key].Start = settingsMixer.FaderChannels[key].Start;
            }

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done loading channels settings");
            EngineHelper.LogPacketCounter();

            // ACCESS CODE ---------------------------
            this.AccessCode.CopyFrom(settingsMixer.AccessCode);

            // DATETIME -----------------------------
            this.DateTimeSettings.CopyFrom(settingsMixer.DateTimeSettings);

            // GPIO ---------------------------------
            if (GPIOSettings != null)
            {
                // GPIOSettingsSave takes precedence when the stored mixer has it; otherwise the
                // plain GPIOSettings are copied. Nothing happens when this mixer has no
                // GPIOSettings.
                if (settingsMixer.GPIOSettingsSave == null)
                    this.GPIOSettings.CopyFrom(settingsMixer.GPIOSettings);
                else
                    this.GPIOSettings.CopyFrom(settingsMixer.GPIOSettingsSave);
            }

            // DUCKING GLOBAL -----------------------
            this.DuckingSettings.CopyFrom(settingsMixer.DuckingSettings);

            // VOLTAGE ------------------------------
            this.VoltageStatus.CopyFrom(settingsMixer.VoltageStatus);

            // BUS SPEED ----------------------------
            BusSpeedSettings.CopyFrom(settingsMixer.BusSpeedSettings);

            // PERFORMANCE SETTINGS -----------------
            PerformanceSettings.CopyFrom(settingsMixer.PerformanceSettings);

            // SNAPSHOT SETTINGS --------------------
            this.SnapshotSettings.CopyFrom(settingsMixer.SnapshotSettings);

            // SNAPSHOTS ----------------------------
            this.Snapshots.CopyFrom(settingsMixer.Snapshots);

            // SMART KEYS ---------------------------
            this.SmartKeys.CopyFrom(settingsMixer.SmartKeys);

            // MR LIGHT RGB -------------------------
            this.MrLightRgbController.CopyFrom(settingsMixer.MrLightRgbSettings);

            // Final pause before surfaces are re-enabled, then a full color refresh pushes the
            // loaded state to the hardware.
            SystemHelper.Sleep((int)(500 * SystemHelper.LoadDelayMultiplier));

            //Riabilito la ricezione da parte dei fader
            SurfaceManager.Instance.InvokeMethod("SetInputEnabled", true);
            SurfaceManager.Instance.InvokeMethod("SetOutputEnabled", true);

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done loading smart keys");
            EngineHelper.LogPacketCounter();

            // BUTTON LIGHT -----------------------------
            this.ColorSettings.FullSurfaceRefresh();

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done refreshing surface");
            EngineHelper.LogPacketCounter();

            // DISPLAY SETTINGS --------------------------
            this.DisplaySettings.CopyFrom(settingsMixer.DisplaySettings);


            // ENERGY SAVING SETTINGS --------------------
            this.EnergySavingSettings.CopyFrom(settingsMixer.EnergySavingSettings);

            // Fixed three-second wait, not scaled by LoadDelayMultiplier.
            SystemHelper.Sleep(3000);

            EngineLogger.AddLog(ENUM_LogType.INFORMATION, "Done loading misc settings");
            EngineHelper.LogPacketCounter();
        }

        public void LoadSnapshotFaderChannels(int index)
        {
            // Staged load, with the mixer itself as the gain-change sender.
            LoadSnapshotFaderChannels(index, false, this);
        }

        /// <summary>
        /// Procedura per caricare la snapshot dei canali
        /// </summary>
        /// <param name="index">Index dello snapshot da caricare</param>
        /// <param name="bForceAll">Settare a <c>true</c> per forzare il caricamento dei valori dello snapshot ignorando le impostazioni snapshot in GlobalSettings------
        public void LoadSnapshotFaderChannels(int index, bool bForceAll, IGainChangerSurface sender)
        {
            // Does nothing for unknown indexes. It warns and stops when snapshots are disabled or
            // the slot was never saved.
            if (!this.Snapshots.FaderChannelSnapShots.ContainsKey(index)) return;

            if (this.SnapshotSettings.Enable == false)
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.WARNING, "Snapshots are disabled");
                return;
            }

            if (!this.Snapshots.FaderChannelSnapShots[index].Saved)
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.WARNING, "Snapshot is empty");
                return;
            }

            // Stored source GUIDs that are no longer present fall back to the empty source.
            Source sourceEmpty = this.Sources
                .Where(s => s is SourceEmpty).FirstOrDefault();

            // Channels missing from the snapshot and VjPro channels are skipped.
            foreach (KeyValuePair<int, FaderChannel> fc in this.FaderChannels)
            {
                if (!this.Snapshots.FaderChannelSnapShots[index].FaderChannels.ContainsKey(fc.Key))
                    continue;

                if (fc.Value.IsVjPro)
                    continue;

                Source source = this.Sources.Where(s => s.Guid.Equals(this.Snapshots.FaderChannelSnapShots[index].FaderChannels[fc.Key].SourceAID)).FirstOrDefault();

                if (source == null)
                    source = sourceEmpty;

                // bForceAll writes the live selection directly; otherwise the value goes to the
                // SnapShot properties of the channel. The SnapshotSettings flags below still
                // decide which parts are applied in both modes.
                if (bForceAll)
                    fc.Value.SelectedSourceA = source;
                else
                    fc.Value.SnapShotSourceA = source;

                if (this.SnapshotSettings.ChannelOnOff)
                    fc.Value.Start = this.Snapshots.FaderChannelSnapShots[index].FaderChannels[fc.Key].OnStart;

                source = this.Sources.Where(s => s.Guid.Equals(this.Snapshots.FaderChannelSnapShots[index].FaderChannels[fc.Key].SourceBID)).FirstOrDefault();

                if (source == null)
                    source = sourceEmpty;

                if (bForceAll)
                    fc.Value.SelectedSourceB = source;
                else
                    fc.Value.SnapShotSourceB = source;

                if (bForceAll)
                    fc.Value.ChB = this.Snapshots.FaderChannelSnapShots[index].FaderChannels[fc.Key].ChB;
                else
                    fc.Value.ChBSnapshot = this.Snapshots.FaderChannelSnapShots[index].FaderChannels[fc.Key].ChB;

                // Bus assignment covers every local bus: a bus absent from the stored list is
                // disabled.
                if (this.SnapshotSettings.BusAssignment)
                {
                    foreach (string guid in this.Buses.Keys)
                    {
                        bool enable = this.Snapshots.FaderChannelSnapShots[index].FaderChannels[fc.Key].EnabledBuses_guids.Contains(guid);

                        if (bForceAll)
                            fc.Value.SetBusEnable(this.Buses[guid], enable, false);
                        else
                            fc.Value.SetBusEnableSnaphot(this.Buses[guid], enable);
                    }
                }

                // Gain is not written here; listeners of MixerFaderGainChange move the fader.
                if (this.SnapshotSettings.FaderLevel)
                    this.MixerFaderGainChange?.Invoke(sender, fc.Key, this.Snapshots.FaderChannelSnapShots[index].FaderChannels[fc.Key].Gain);
            }

            // Without stored sources the method returns here, so outputs, monitoring, the
            // last-loaded index and the confirmation message are all skipped.
            if (this.Snapshots.FaderChannelSnapShots[index].Sources == null) return;

            foreach (Source source in this.Sources)
            {
                Source sourceSnapshot = this.Snapshots.FaderChannelSnapShots[index].Sources.Where(s => s.Guid.Equals(source.Guid)).FirstOrDefault();

                if (sourceSnapshot == null) continue;

                // Eq and compressor are copied only when the live source has them and the matching
                // preset flag is on. The preamp is restored only between microphone sources.
                if (source.Eq != null && this.SnapshotSettings.EqPreset)
                    source.Eq.CopyFrom(sourceSnapshot.Eq);

                if (source.Compressor != null && this.SnapshotSettings.DynPreset)
                    source.Compressor.CopyFrom(sourceSnapshot.Compressor);

                if (this.SnapshotSettings.PreMicLevel)
                {
                    SourceMicrophone s;
                    SourceMicrophone ss;
                    if ((s = source as SourceMicrophone) != null
                    && (ss = sourceSnapshot as SourceMicrophone) != null)
                        s.PreampValue = ss.PreampValue;
                }
            }

            if (this.SnapshotSettings.OutputSettings)
            {
                // Outputs are matched by Name. A missing stored output list returns early, which
                // skips the monitoring stage and the last-loaded index.
                if (this.Snapshots.FaderChannelSnapShots[index].Outputs == null) return;

                foreach (Output output in this.Outputs)
                {
                    Output outputSnapshot = this.Snapshots.FaderChannelSnapShots[index].Outputs.Where(o => o.Name.Equals(output.Name)).FirstOrDefault();

                    if (outputSnapshot == null) continue;

                    output.CopyFrom(outputSnapshot);
                    // The bus is restored by GUID string after CopyFrom.
                    output.SelectedBus_guid = outputSnapshot.SelectedBus_guid;
                }
            }

            // MONITORING SOURCES SNAPSHOT ============================

            if (this.SnapshotSettings.MonitorSettings)
            {
                //Carico le impostazioni di snapshot sul monitoraggio
                if (this.Snapshots.FaderChannelSnapShots[index].MonitoringControlRoom != null)
                    MonitoringControlRoom.CopyFrom(this.Snapshots.FaderChannelSnapShots[index].MonitoringControlRoom);

                if (this.Snapshots.FaderChannelSnapShots[index].MonitoringStudio != null)
                    MonitoringStudio.CopyFrom(this.Snapshots.FaderChannelSnapShots[index].MonitoringStudio);
            }

            // =============================

            this.Snapshots.LastLoadedFaderChannelSnapshotIndex = index;
            // Records the index so GetLoadedFaderChannelSnapshot can later compare against this
            // slot.
            EngineLogger.ShowMessageAndAddLog(MessageBoxType.INFORMATION, "Snapshot " + this.Snapshots.FaderChannelSnapShots[index].Name + " loaded");
        }

        /// <summary>
        /// Returns the last loaded snapshot, or null when that slot is gone or unsaved, and reports
        /// through modified whether the live state differs. It stops at the first difference it
        /// finds.
        /// </summary>
        public FaderChannelSnapShotContainer GetLoadedFaderChannelSnapshot(out bool modified)
        {
            FaderChannelSnapShotContainer loadedSnapShot = null;
            modified = false;
            if (!this.Snapshots.FaderChannelSnapShots.ContainsKey(this.Snapshots.LastLoadedFaderChannelSnapshotIndex))
                return null;

            loadedSnapShot = this.Snapshots.FaderChannelSnapShots[this.Snapshots.LastLoadedFaderChannelSnapshotIndex];

            if (!loadedSnapShot.Saved)
                return null;

            foreach (KeyValuePair<int, FaderChannel> fc in this.FaderChannels)
            {
                if (!loadedSnapShot.FaderChannels.ContainsKey(fc.Key))
                    continue;

                if (fc.Value.IsVjPro)
                    continue;

                // Sources
                if (loadedSnapShot.FaderChannels[fc.Key].SourceAID != fc.Value.SelectedSourceA.Guid)
                {
                    modified = true;
                    return loadedSnapShot;
                }
                if (loadedSnapShot.FaderChannels[fc.Key].SourceBID != fc.Value.SelectedSourceB.Guid)
                {
                    modified = true;
                    return loadedSnapShot;
                }

                if (!(loadedSnapShot.FaderChannels[fc.Key].ChB == fc.Value.ChB))
                {
                    modified = true;
                    return loadedSnapShot;
                }

                // Status
                if (this.SnapshotSettings.ChannelOnOff)
                    if (!(loadedSnapShot.FaderChannels[fc.Key].OnStart == fc.Value.Start))
                    {
                        modified = true;
                        return loadedSnapShot;
                    }

                if (this.SnapshotSettings.BusAssignment)
                {
                    // Bus assignment
                    foreach (string busGuid in fc.Value.EnabledBuses_guids)
                    {
                        if (!loadedSnapShot.FaderChannels[fc.Key].EnabledBuses_guids.Contains(busGuid))
                        {
                            modified = true;
                            return loadedSnapShot;
                        }
                    }

                    foreach (string busGuid in loadedSnapShot.FaderChannels[fc.Key].EnabledBuses_guids)
                    {
                        if (!fc.Value.EnabledBuses_guids.Contains(busGuid))
                        {
                            modified = true;
                            return loadedSnapShot;
                        }
                    }
                }
                // Gain
                if (this.SnapshotSettings.FaderLevel)
                    if (!(loadedSnapShot.FaderChannels[fc.Key].Gain == fc.Value.Gain))
                    {
                        modified = true;
                        return loadedSnapShot;
                    }
            }// END FADERCHANNEL FOR

            // Only microphone sources present in both lists are compared, and only by preamp
            // value; Eq and compressor are not compared.
            if (this.SnapshotSettings.PreMicLevel)
                if (loadedSnapShot.Sources != null)
                {
                    foreach (var source in this.Sources)
                    {
                        SourceMicrophone srcMIC = source as SourceMicrophone;

                        if (srcMIC == null) continue;

                        SourceMicrophone srcSnapMIC = loadedSnapShot.Sources.Where(s => s.Guid.Equals(source.Guid)).FirstOrDefault() as SourceMicrophone;

                        if (srcSnapMIC == null) continue;

                        if (!(srcMIC.PreampValue == srcSnapMIC.PreampValue))
                        {
                            modified = true;
                            return loadedSnapShot;
                        }
                    }
                }

            if (loadedSnapShot.Outputs != null)
                if (this.SnapshotSettings.OutputSettings)
                {
                    foreach (var output in this.Outputs)
                    {
                        Output outputSnapshot = loadedSnapShot.Outputs.Where(o => o.Name.Equals(output.Name)).FirstOrDefault();

                        if (outputSnapshot == null)
                            continue;

                        if (!output.CompareTo(outputSnapshot))
                        {
                            modified = true;
                            return loadedSnapShot;
                        }
                    }
                }

            if (this.SnapshotSettings.MonitorSettings)
            {
                ControlRoomMonitoringController controlRoom = loadedSnapShot.MonitoringControlRoom;
                if (controlRoom != null)
                {
                    if (!MonitoringControlRoom.CompareTo(controlRoom))
                    {
                        modified = true;
                        return loadedSnapShot;
                    }
                }

                StudioMonitoringController studio = loadedSnapShot.MonitoringStudio;
                if (studio != null)
                {
                    if (!MonitoringStudio.CompareTo(studio))
                    {
                        modified = true;
                        return loadedSnapShot;
                    }
                }
            }
            // Reached with modified still false when no compared field differs.
            return loadedSnapShot;
        }

        /// <summary>
        /// Procedura per salvare il valore del channel fader in uno snapshot
        /// </summary>
        /// <param name="index">Index dello snapshot da salvare</param>
        public void SaveSnapshotFaderChannels(int index)
        {
            // Unknown indexes are ignored. The slot is marked as saved before its content is
            // filled in.
            FaderChannelSnapShotContainer snapShot;
            if (!this.Snapshots.FaderChannelSnapShots.TryGetValue(index, out snapShot)) return;

            #region save global
            snapShot.Saved = true;

            // FADERS STATUS -------------------
            foreach (KeyValuePair<int, FaderChannel> fc in this.FaderChannels)
            {
                if (!snapShot.FaderChannels.ContainsKey(fc.Key)) continue;

                if (fc.Value.IsVjPro)
                    continue;

                // Captures each non-VjPro channel that has a slot in the snapshot. The bus GUID
                // list is cleared and refilled, so it reflects the live enables exactly.
                snapShot.FaderChannels[fc.Key].SourceAID = fc.Value.SelectedSourceA.Guid;
                snapShot.FaderChannels[fc.Key].SourceBID = fc.Value.SelectedSourceB.Guid;

                snapShot.FaderChannels[fc.Key].ChB = fc.Value.ChB;

                snapShot.FaderChannels[fc.Key].Gain = fc.Value.Gain;

                snapShot.FaderChannels[fc.Key].OnStart = fc.Value.Start;

                snapShot.FaderChannels[fc.Key].EnabledBuses_guids.Clear();
                foreach (string busGuid in fc.Value.EnabledBuses_guids)
                    snapShot.FaderChannels[fc.Key].EnabledBuses_guids.Add(busGuid);
            }

            // SOURCES -------------------------
            snapShot.Sources.Clear();
            foreach (var source in this.Sources)
            {
                Source newSource = null;

                if (source is SourceMicrophone)
                    newSource = new SourceMicrophone(source.Name);
                else
                    newSource = new Source(source.Name);

                if (source.Eq != null) newSource.Eq = new EqSettings();

                if (source.Compressor != null) newSource.Compressor = CompressorFactory.CreateCompressorSettings(null as ICompressibleMixerEntity);

                newSource.CopyFrom(source);
                snapShot.Sources.Add(newSource);
            }

            // OUTPUT --------------------------
            snapShot.Outputs.Clear();
            // Outputs are stored as clones of the live outputs.
            foreach (var output in this.Outputs)
                snapShot.Outputs.Add(output.Clone());

            // CONTROLROOM MONITOR
            snapShot.MonitoringControlRoom = new ControlRoomMonitoringController(this.MonitoringControlRoom.Name);
            snapShot.MonitoringControlRoom.CrHeadPhones = new BusMonitoringControlRoomHdp(this.MonitoringControlRoom.CrHeadPhones.Name);
            foreach (IBusInputEntity availableSource in this.MonitoringControlRoom.CrHeadPhones.SelectableSources)
                snapShot.MonitoringControlRoom.CrHeadPhones.AddSelectableSource(availableSource);

            snapShot.MonitoringControlRoom.CrSpeaker = new BusMonitoringControlRoomSpk(this.MonitoringControlRoom.CrSpeaker.Name);
            foreach (IBusInputEntity availableSource in this.MonitoringControlRoom.CrSpeaker.SelectableSources)
                snapShot.MonitoringControlRoom.CrSpeaker.AddSelectableSource(availableSource);

            snapShot.MonitoringControlRoom.CopyFrom(this.MonitoringControlRoom);

            // STUDIO MONITOR
            snapShot.MonitoringStudio = new StudioMonitoringController(this.MonitoringStudio.Name);
            snapShot.MonitoringStudio.StHeadPhones = new BusMonitoringStudioHdp(this.MonitoringStudio.StHeadPhones.Name);

            foreach (IBusInputEntity availableSource in this.MonitoringStudio.StHeadPhones.SelectableSources)
                snapShot.MonitoringStudio.StHeadPhones.AddSelectableSource(availableSource);

            snapShot.MonitoringStudio.StSpeaker = new BusMonitoringStudioSpk(this.MonitoringStudio.StSpeaker.Name);

            foreach (IBusInputEntity availableSource in this.MonitoringStudio.StSpeaker.SelectableSources)
                snapShot.MonitoringStudio.StSpeaker.AddSelectableSource(availableSource);

            // The guest headphone bus is included only when the studio controller has one.
            if (this.MonitoringStudio.StHeadPhonesGuest != null)
            {
                snapShot.MonitoringStudio.StHeadPhonesGuest = new BusMonitoringGuest(this.MonitoringStudio.StHeadPhonesGuest.Name);

                foreach (IBusInputEntity availableSource in this.MonitoringStudio.StHeadPhonesGuest.SelectableSources)
                    snapShot.MonitoringStudio.StHeadPhonesGuest.AddSelectableSource(availableSource);
            }

            snapShot.MonitoringStudio.CopyFrom(this.MonitoringStudio);
            #endregion
            // SAVE --------------
            this.Snapshots.SaveFaderChannelSnapshot(index);
            
            EngineLogger.ShowMessageAndAddLog(MessageBoxType.INFORMATION, "Snapshot " + snapShot.Name + " saved");
        }

        /// <summary>
        /// Procedura per cancellare un fader channel snapshot
        /// </summary>
        /// <param name="index"></param>
        public void DeleteSnapshotFaderChannels(int index)
        {
            // Clears the slot's content and removes it through the container. The message reads
            // the slot's name afterwards.
            if (!this.Snapshots.FaderChannelSnapShots.ContainsKey(index)) return;

            this.Snapshots.FaderChannelSnapShots[index].Clear();
            this.Snapshots.DeleteFaderChannelSnapshot(index);

            EngineLogger.ShowMessageAndAddLog(MessageBoxType.INFORMATION, "Snapshot " + this.Snapshots.FaderChannelSnapShots[index].Name + " deleted");
        }

        /// <summary>
        /// Procedura per aggiornare le sorgenti del mixer esistente
        /// </summary>
        /// <param name="sources">Lista delle sorgenti aggiornate</param>
        public void UpdateSources(List<Source> sources)
        {
            // Detaches the mixer's handlers from the old sources, so a source removed by this
            // update no longer reaches the mixer.
            foreach (var source in this.Sources)
            {
                if (source is SourceMicMono)
                {
                    ((SourceMicMono)source).CutOffChanged -= this.Mixer_CutOffChanged;
                    ((SourceMicMono)source).OnairLightChanged -= this.Mixer_OnairLightChanged;
                }

                source.TalkBackRequestReceived -= this.S_TalkBackRequestReceived;
                source.OnairStatusChange -= this.S_OnairStatusChange;
            }

            // The Sources list instance is kept and only its contents are replaced, so objects
            // holding this list see the new sources. Only sources not present before are
            // initialized.
            List<Source> previous = new List<Source>(this.Sources);
            this.Sources.Clear();
            this.Sources.AddRange(sources);

            foreach (var source in this.Sources)
            {
                if (source is IMixerEntityInitializable && !previous.Contains(source))
                    ((IMixerEntityInitializable)source).Initialize();

                SourceMicMono monoMic = source as SourceMicMono;
                if (monoMic != null)
                {
                    monoMic.CutOffChanged += this.Mixer_CutOffChanged;
                    monoMic.OnairLightChanged += this.Mixer_OnairLightChanged;

                    // Microphones share the mixer-wide MrLight settings, and every source shares
                    // the global ducking settings, the snapshot container and the source list.
                    monoMic.MrLight.GlobalSettings = this.MrLightRgbSettings;
                }

                source.DuckingSettings.GlobalSettings = this.DuckingSettings;
                source.TalkBackRequestReceived += this.S_TalkBackRequestReceived;
                source.OnairStatusChange += this.S_OnairStatusChange;
                source.SnapShots = this.Snapshots;
                source.AvailableSources = this.Sources;
            }
            
            // Trigger settings are pruned to existing source GUIDs, and an entry is added for each
            // non-empty source that lacks one.
            if (this.SmartKeys != null && this.SmartKeys.TriggerSettings != null)
            {
                List<string> oldTrgGuids = this.SmartKeys.TriggerSettings.Keys.ToList();

                foreach (string guid in oldTrgGuids)
                {
                    if (!this.Sources.Where(s => s.Guid.Equals(guid)).Any()) // no longer exists
                        this.SmartKeys.TriggerSettings.Remove(guid);
                }

                foreach (var source in this.Sources)
                {
                    if (source is SourceEmpty)
                        continue;

                    if (!this.SmartKeys.TriggerSettings.ContainsKey(source.Guid))
                        this.SmartKeys.TriggerSettings.Add(source.Guid, new OxygenProxy.Models.SmartKeys.TriggerSettings());
                }
            }

            // Channels get the same list instance the mixer now holds.
            foreach (var channel in this.FaderChannels.Values)
                channel.Sources = this.Sources;
        }

        /// <summary>
        /// Procedura per aggiornare le uscite fisiche del mixer esistente
        /// </summary>
        /// <param name="outputs">Lista delle uscite aggiornate</param>
        public void UpdateOutputs(List<Output> outputs)
        {
            // Streaming outputs are unsubscribed before the list is replaced and resubscribed
            // after, so each reports status to the mixer once.
            foreach (var output in this.Outputs)
            {
                OutputDigitalStreamingOutO3kPlus stream = output as OutputDigitalStreamingOutO3kPlus;

                if (stream != null)
                    stream.OutStreamingStatusChangeEvent -= this.O3kStream_OutStreamingStatusChangeEvent;
            }

            this.Outputs.Clear();
            this.Outputs.AddRange(outputs);

            foreach (var output in this.Outputs)
            {
                OutputDigitalStreamingOutO3kPlus stream = output as OutputDigitalStreamingOutO3kPlus;

                if (stream != null)
                    stream.OutStreamingStatusChangeEvent += this.O3kStream_OutStreamingStatusChangeEvent;

                output.AvailableOutputs = this.Outputs;
            }
        }

        public void PrepareForSerialize()
        {
            // Stamps the product of the running mixer so a saved configuration records which
            // product produced it.
            this.ProductOrigin = SystemHelper.MixerVersion.Product;

            if (this.Snapshots != null)
                this.Snapshots.PrepareForSerialize();
        }

        public void InitMonitoring()
        {
            // Speaker input changes on either monitor re-run the speaker cut evaluation. The
            // handler is attached before Initialize.
            this.MonitoringControlRoom.Speaker.InputChanged += this.Speaker_InputChanged;
            this.MonitoringControlRoom.Initialize();

            this.MonitoringStudio.Speaker.InputChanged += this.Speaker_InputChanged;
            this.MonitoringStudio.Initialize();
        }

        public void InitNMinusOne()
        {
            if (this.NMinusOneController == null)
                return;

            // Gives the N-1 controller the live collections; the PFL bus is set only when the
            // engine is an IOxygenEngine.
            this.NMinusOneController.FaderChannels = this.FaderChannels;
            this.NMinusOneController.Buses = this.Buses;
            this.NMinusOneController.BusesNMinusOne = this.BusesNMinusOne;
            this.NMinusOneController.Sources = this.Sources;

            if (AbstractEngine.Instance is IOxygenEngine)
                this.NMinusOneController.BusPFL = AbstractEngine.Instance.BusPfl;
        }

        public void InitGPIO()
        {
            // The engine initializes the GPIO controller. If that produces settings, they replace
            // GPIOSettings and are also kept as GPIOSettingsSave, which LoadSettings prefers.
            if (AbstractEngine.Instance is IOxygenEngine)
                (AbstractEngine.Instance as IOxygenEngine).InitGPIOController(this.GPIOController);

            if (this.GPIOController.GPIOSettings != null)
            {
                this.GPIOSettings = this.GPIOController.GPIOSettings;
                this.GPIOSettingsSave = this.GPIOSettings;
                this.GPIOSettings.GpoValueChanged += this.GPIOSettings_GpoValueChanged;
            }
        }

        public void InitTelBt()
        {
            if (AbstractEngine.Instance is IOxygenEngine)
                (AbstractEngine.Instance as IOxygenEngine).InitTelBtSources(this);
        }

        public void InitVjProMode()
        {
            // The two VjPro channels take IDs 100 and 101. The private AddFaderChannel gives them
            // no snapshot slot, and AddVirtualFaderChannel ignores them when it picks the next ID.
            int count = 100;

            this.AudioSettings.VjProMode.VjproChannel1 = new FaderChannelVjPro(count);
            this.AddFaderChannel(this.AudioSettings.VjProMode.VjproChannel1);

            count++;

            this.AudioSettings.VjProMode.VjproChannel2 = new FaderChannelVjPro(count);
            this.AddFaderChannel(this.AudioSettings.VjProMode.VjproChannel2);

            if (AbstractEngine.Instance is IOxygenEngine)
                this.BusPflGuid = AbstractEngine.Instance.BusPfl.Guid;
        }

        /// <summary>
        /// Metodo per la gestione del tb studio via comando di surface
        /// </summary>
        /// <param name="tbBuffer">Tb buffer</param>
        public void SetMonitoringTB_SurfaceCommand(List<bool> tbBuffer)
        {
            // Routes studio talkback from a surface button state. Nothing happens when the studio
            // has no talkback bus.
            if (this.MonitoringStudio.TalkBackBus == null) return;

            bool playTBOnBus = false;
            StTalkBackMode activeMode = StTalkBackMode.off;

            // Each pressed button adds 2 to the power of its index. For example, [false, true,
            // true] gives 2 + 4 = 6.
            for (int i = 0; i < tbBuffer.Count; i++)
            {
                if (tbBuffer[i])
                    activeMode += (int)Math.Pow(2, i);  // +1 / +2 / +4 ...
            }

            if (activeMode != StTalkBackMode.off) // ex: value "st_cr" = 12
                playTBOnBus = true;

            //Invio il valore sui bus monitor, il controllo su quali abilitare spetta al metodo
            this.SetMonitoringTbBus(this.MonitoringStudio, this.MonitoringStudio.StSpeaker, activeMode);
            this.SetMonitoringTbBus(this.MonitoringStudio, this.MonitoringStudio.StHeadPhones, activeMode);
            this.SetMonitoringTbBus(this.MonitoringStudio, this.MonitoringStudio.StHeadPhonesGuest, activeMode);

            //Invio la entrata del tb negli output
            foreach (Output output in this.Outputs)
            {
                if (output.TbMode == StTalkBackMode.off)
                    continue;

                // An output is overridden when its TbMode shares a bit with the active mode. Only
                // outputs with on_cr_to_st signal are handled; the rest are skipped.
                bool on = ((int)output.TbMode & (int)activeMode) > 0;

                IBusInputEntity bus = null;

                if (output.TbSignal == OutputTBModeValue.on_cr_to_st)
                {
                    bus = this.MonitoringStudio.TalkBackBus;

                    if (on)
                        playTBOnBus = true;
                }
                else
                {
                    continue;
                }

                if (bus == null) continue;

                if (on)
                    output.SetOverrideInput(bus);
                else
                    output.SetOverrideInput(null);
            }

            //Invio la entrata del tb sulle sorgenti
            foreach (Source source in this.Sources)
            {
                // Opens or mutes each enabled microphone set to on_cr_to_st on the studio talkback
                // bus. A gain of 0 is used only when talkback is active and the buffer is
                // non-empty.
                if (AbstractEngine.Instance == null) break;

                if (!(source is SourceMicrophone))
                    continue;

                if (!source.Enabled)
                    continue;

                if ((source as SourceMicrophone).TbMic == MicTBModeValue.on_cr_to_st)
                {
                    if (playTBOnBus)
                        AbstractEngine.Instance.SetBusGainSingleSel(this.MonitoringStudio.TalkBackBus, source, tbBuffer.Any() ? 0 : EngineHelper.MutedBLevel);
                    else
                        AbstractEngine.Instance.SetBusGainSingleSel(this.MonitoringStudio.TalkBackBus, source, EngineHelper.MutedBLevel);
                }
            }

            //Imposto i led della surface tb con il giusto stato
            for (int i = 0; i < tbBuffer.Count; i++)
                SurfaceManager.Instance.InvokeMethod("SetMonitoringTbLed", i + 1, tbBuffer[i] ? ButtonLedState.ON : ButtonLedState.OFF);
        }

        /// <summary>
        /// Metodo per la gestione del tb su microfono o radio via comando su sorgente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="on"></param>
        public void SetMonitoringTB_TalkboxCommand(Source sender, bool on)
        {
            // Handles talkback raised by a source. Nothing happens when the control room has no
            // talkback bus.
            if (this.MonitoringControlRoom.TalkBackBus == null) return;

            //Invio la entrata del tb negli output
            foreach (Output output in this.Outputs)
            {
                // Outputs with on_cr_to_st signal follow the on flag directly, whatever their
                // TbMode bits are.
                if (output.TbMode == StTalkBackMode.off)
                    continue;

                bool activeMode = on;

                IBusInputEntity bus = null;

                if (output.TbSignal == OutputTBModeValue.on_cr_to_st)
                {
                    bus = this.MonitoringStudio.TalkBackBus;
                }
                else
                {
                    continue;
                }

                if (bus == null) continue;

                if (activeMode)
                    output.SetOverrideInput(bus);
                else
                    output.SetOverrideInput(null);
            }

            bool cancelTbOverCR = false;
            foreach (Source srcTemp in this.Sources)
            {
                SourceMicMono srcMic = srcTemp as SourceMicMono;

                if (srcMic == null) continue;

                // A sender that is not an on_st_to_cr microphone returns here, which leaves the
                // control-room monitor buses unchanged.
                if (srcMic.TbMic != MicTBModeValue.on_st_to_cr)
                {
                    if (srcTemp == sender)
                        return;
                    continue;
                }

                // Only the sender's gain on the control-room talkback bus is changed: 0 when on,
                // muted when off.
                if (srcTemp == sender)
                {
                    if (AbstractEngine.Instance != null)
                        AbstractEngine.Instance.SetBusGainSingleSel(this.MonitoringControlRoom.TalkBackBus, srcTemp, on ? 0 : EngineHelper.MutedBLevel);
                }

                // On release, a GPI2 or remote talkback flag still set on any on_st_to_cr
                // microphone keeps the control-room override in place.
                if (!on)
                {
                    SourceMicGPI gpiSource = srcTemp as SourceMicGPI;
                    if ((gpiSource != null && gpiSource.GPI2) ||
                          (srcMic != null && srcMic.TbRemoteCommand))
                        cancelTbOverCR = true;
                }
            }

            if (cancelTbOverCR) return;

            // Each control-room bus takes the override only when its TalkBack is on; otherwise it
            // is cleared.
            SetMonitoringBus(this.MonitoringControlRoom, this.MonitoringControlRoom.CrSpeaker,
                this.MonitoringControlRoom.CrSpeaker.TalkBack == CrTalkBackMode.on ? on : false);

            SetMonitoringBus(this.MonitoringControlRoom, this.MonitoringControlRoom.CrHeadPhones,
                this.MonitoringControlRoom.CrHeadPhones.TalkBack == CrTalkBackMode.on ? on : false);
        }

        public void GetOnAirTimeSpan(StudioControlRoomValue st_crValue, out bool running, out TimeSpan retTs)
        {
            retTs = new TimeSpan();
            bool retbool = false;
            OnAirController controller = null;
            // Only st and cr select a timer. Any other value returns a zero duration and false.
            if (st_crValue == StudioControlRoomValue.cr)
                controller = this.onairControllerCr;
            else if (st_crValue == StudioControlRoomValue.st)
                controller = this.onairControllerSt;

            if (controller != null)
            {
                retTs = controller.OnAirDuration;
                retbool = controller.OnAirState;
            }

            running = retbool;
        }

        public void Dispose()
        {
            // Disposes five owned members: the N-1 controller, date/time settings, system state,
            // smart keys and the smart key controller.
            if (this.NMinusOneController != null)
                this.NMinusOneController.Dispose();

            if (this.DateTimeSettings != null)
                this.DateTimeSettings.Dispose();

            if (this.SystemState != null)
                this.SystemState.Dispose();

            if (this.SmartKeys != null)
                this.SmartKeys.Dispose();

            if (this.SmartKeyController != null)
                this.SmartKeyController.Dispose();
        }

        #endregion GETDATA - Public methods

        #region GETDATA - Private methods

        /// <summary>
        /// Metodo per abilitare un canale FADER
        /// </summary>
        /// <param name="ch">Canale Fader da abilitare</param>
        private void AddFaderChannel(FaderChannel fc)
        {
            // Registers a channel: announces it to the surfaces, hooks its events, gives it the
            // shared references, resets it, stores it, then raises MixerAddFaderChannel.
            // Dictionary.Add throws if the ID already exists.
            SurfaceManager.Instance.InvokeMethod("AddFaderChannel", fc);

            fc.EngineGainChange += this.Fc_GainChange;
            fc.FaderGainChanged += this.Fc_FaderGainChanged;
            fc.ActiveSourceRemoved += this.Fc_ActiveSourceRemoved;
            fc.SourceRefresh += this.Fc_SourceRefresh;
            fc.ButtonColorEdit += this.Fc_ButtonColorEdit;
            fc.FaderColorEdit += this.Fc_FaderColorEdit;
            fc.GetBusByIdRequest += this.Fc_GetBusByIdRequest;

            fc.NMinusOneController = this.NMinusOneController;

            fc.AudioSettings = this.AudioSettings;
            fc.SurfaceSettings = this.SurfaceSettings;
            fc.Sources = this.Sources;

            // The reset runs before the channel is stored, so it starts muted with the empty
            // source.
            this.ResetFaderChannel(fc);

            this.FaderChannels.Add(fc.ID, fc);

            if (this.MixerAddFaderChannel != null)
                this.MixerAddFaderChannel(fc.ID, fc);

            // VjPro channels get no snapshot slot.
            if (!fc.IsVjPro)
                this.Snapshots.AddFaderChannel(fc.ID);
        }

        /// <summary>
        /// Metodo per disabilidare un canale FADER
        /// </summary>
        /// <param name="ch">Canale Fader da disabilitare</param>
        private void RemoveFaderChannel(FaderChannel fc)
        {
            // The reset runs while the handlers are still attached, so the muting it causes is
            // still handled by the mixer before unhooking.
            this.ResetFaderChannel(fc);

            fc.EngineGainChange -= this.Fc_GainChange;
            fc.FaderGainChanged -= this.Fc_FaderGainChanged;
            fc.ActiveSourceRemoved -= this.Fc_ActiveSourceRemoved;
            fc.ButtonColorEdit -= this.Fc_ButtonColorEdit;
            fc.SourceRefresh -= this.Fc_SourceRefresh;
            fc.FaderColorEdit -= this.Fc_FaderColorEdit;
            fc.GetBusByIdRequest -= this.Fc_GetBusByIdRequest;

            // MixerRemoveFaderChannel fires only when the channel was actually removed. The
            // snapshot slot is removed in every case.
            if (this.FaderChannels.ContainsKey(fc.ID) &&
                this.FaderChannels.Remove(fc.ID))
            {
                if (this.MixerRemoveFaderChannel != null)
                    this.MixerRemoveFaderChannel(fc.ID, fc);
            }

            this.Snapshots.RemoveFaderChannel(fc.ID);
        }

        private void ResetFaderChannel(FaderChannel channel)
        {
            if (channel == null)
                return;

            // Mutes the channel and selects the mixer's empty source for both slots, or null when
            // the list has no empty source.
            channel.Gain = EngineHelper.MutedBLevel;

            SourceEmpty sourceEmpty = this.Sources.Where(s => s is SourceEmpty).FirstOrDefault() as SourceEmpty;

            channel.SelectedSourceA = sourceEmpty;
            channel.SelectedSourceB = sourceEmpty;
        }

        /// <summary>
        /// Procedure per la modifica del canale volume
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bus">Id del bus da impostare con un nuovo valore</param>
        /// <param name="source">Guid della sorgente sulla quale effettuare la modifica al bus</param>
        /// <param name="gain">Valore di cui variare il bus</param>
        private void Fc_GainChange(FaderChannel sender, Bus bus, Source source, double gain)
        {
            // Computes the combined level of one source on one bus across all channels. The sender
            // counts with its new gain; the others count only if they play the same source on that
            // bus and are active.
            if (bus == null) return;
            if (source == null) return;

            bool muted = gain == EngineHelper.MutedBLevel;
            double gainSum = EngineHelper.MutedBLevel;

            List<double> avs = new List<double>();
            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                if (fc == sender)
                    avs.Add(gain);
                else
                {
                    if (fc.ActiveSource != source)
                        continue;

                    if (!fc.IsBusEnable(bus))
                        continue;

                    if ((fc.State & FaderChannelState.active) == 0)
                        continue;

                    avs.Add(fc.Gain);
                }
            }

            //Gestisco la somma delle sorgenti sullo stesso bus
            double valAvSum = 0;
            // Two or more contributions are converted with GetAVValueFromdB, summed, and converted
            // back with GetdBValueFromAVValue. A single one is used as is, and none leaves the
            // muted level.
            if (avs.Count > 1)
            {
                foreach (var item in avs)
                    valAvSum += EngineHelper.GetAVValueFromdB(item);

                gainSum = (EngineHelper.GetdBValueFromAVValue(valAvSum));
            }
            else if (avs.Count > 0)
                gainSum = avs[0];

            //Onair
            this.CheckOnairLight();
            this.CheckOnairSource();
            if (!muted) this.CheckCutOff();   //Fisso il caso in cui il MUTED toglierebbe cutting mentre il canale fader rimane acceso

            // INVOCO IL MOTORE
            if (AbstractEngine.Instance != null)
            {
                // Imposto il bus pfl a 0; Fix per non far durare le cause in PFL
                double value = gainSum;
                // When PFL becomes muted, the PFL override on the monitors is re-evaluated before
                // the engine mutes the bus; in all other cases the engine is updated first.
                if (bus == AbstractEngine.Instance.BusPfl && gainSum == EngineHelper.MutedBLevel)
                {
                    this.CheckPfl(bus, gainSum);
                    AbstractEngine.Instance.SetBusSource(bus, source, value);
                }
                else
                {
                    AbstractEngine.Instance.SetBusSource(bus, source, value);
                    this.CheckPfl(bus, gainSum);
                }
            }
            // For a muting change, speaker cut is evaluated after the engine update.
            if (muted) this.CheckCutOff();
        }

        //Qui intercetto la modifica del valore del fader di gain del canale per modificare il valore di fader del canale mentre è in VjPro
        private void Fc_FaderGainChanged(FaderChannel sender, double faderGain, bool on)
        {
            // Forwards the change to the fader channel controller when present. It then keeps the
            // two VjPro channels following the channels that play the VjPro control source.
            if (sender == null)
                return;

            if (this.faderChannelController != null)
                this.faderChannelController.Fc_FaderGainChanged(sender, faderGain, on);

            if (sender.ActiveSource == null)
                return;

            if (this.AudioSettings.VjProMode == null)
                return;

            if (this.AudioSettings.VjProMode.CtrlSource == null || this.AudioSettings.VjProMode.CtrlSource is SourceEmpty)
                return;

            if (this.AudioSettings.VjProMode.BusSource == null)
                return;

            if (sender.ActiveSource != this.AudioSettings.VjProMode.CtrlSource)
                return;

            // Despite the variable name, the loop keeps the highest gain. For example, sender at
            // -20 and another started channel at -10 gives -10 with on set to true; if no other
            // channel is higher, the sender's gain and on flag are used.
            double minValue = faderGain;
            bool onValue = on;

            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                if (fc == sender)
                    continue;

                if (fc == this.AudioSettings.VjProMode.VjproChannel1 || fc == this.AudioSettings.VjProMode.VjproChannel2)
                    continue;

                if (fc.ActiveSource != this.AudioSettings.VjProMode.CtrlSource)
                    continue;

                if (!fc.Start)
                    continue;

                if (minValue >= fc.Gain)
                    continue;

                minValue = fc.Gain;
                onValue = true;
            }

            this.AudioSettings.VjProMode.VjproChannel1.Gain = minValue;
            this.AudioSettings.VjProMode.VjproChannel1.Start = onValue;
            this.AudioSettings.VjProMode.VjproChannel2.Gain = minValue;
            this.AudioSettings.VjProMode.VjproChannel2.Start = onValue;
        }

        private Bus Fc_GetBusByIdRequest(FaderChannel sender, string busId)
        {
            Bus b = null;
            // Returns null when no bus has this ID.
            this.Buses.TryGetValue(busId, out b);

            return b;
        }

        /// <summary>
        /// Metodo per il controllo della selezione di PFL in caso di Pfl Cancel
        /// </summary>
        /// <param name="bus"></param>
        /// <param name="gainValue"></param>
        private void CheckPfl(Bus bus, double gainValue)
        {
            // Decides whether the PFL bus stays as a monitor override. A gain of exactly 0 keeps
            // it; otherwise it is kept while any channel still has PFL enabled.
            if (AbstractEngine.Instance == null) return;
            if (bus == AbstractEngine.Instance.BusPfl)
            {
                bool keepPfl = false;

                if (gainValue == 0)
                {
                    keepPfl = true;
                }
                else
                {
                    foreach (FaderChannel fc in this.FaderChannels.Values)
                    {
                        if (fc.EnabledBuses.Contains(bus))
                        {
                            keepPfl = true;
                            break;
                        }
                    }
                }

                // Both monitoring controllers get the same override, or null.
                this.MonitoringControlRoom.SetOverridePFL(keepPfl ? bus : null);
                this.MonitoringStudio.SetOverridePFL(keepPfl ? bus : null);
            }
        }

        /// <summary>
        /// Cuts a speaker while any microphone channel in active, on-air or PFL state is routed to
        /// some bus other than PFL and has SpkCut set for that room. For example, st_cr cuts both
        /// the studio and the control-room speaker.
        /// </summary>
        private void CheckCutOff()
        {
            if (AbstractEngine.Instance == null) return;

            bool setValueCutOff_Speaker_St = false;
            bool setValueCutOff_Speaker_Cr = false;

            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                if (!(fc.ActiveSource is SourceMicMono)) continue;

                SourceMicMono sourceMic = fc.ActiveSource as SourceMicMono;
                bool isActive = (fc.State & (FaderChannelState.active | FaderChannelState.onAir | FaderChannelState.pfl)) > 0;

                if (isActive && (sourceMic.SpkCut == StudioControlRoomValue.st_cr || sourceMic.SpkCut == StudioControlRoomValue.st))
                {
                    foreach (Bus b in fc.EnabledBuses)
                    {
                        if (b == AbstractEngine.Instance.BusPfl) continue;

                        setValueCutOff_Speaker_St = true;
                        break;
                    }
                }

                if (isActive && (sourceMic.SpkCut == StudioControlRoomValue.st_cr || sourceMic.SpkCut == StudioControlRoomValue.cr))
                {
                    foreach (Bus b in fc.EnabledBuses)
                    {
                        if (b == AbstractEngine.Instance.BusPfl) continue;

                        setValueCutOff_Speaker_Cr = true;
                        break;
                    }
                }
            }

            // Both flags are written on every call, so a speaker is released as soon as no channel
            // requires the cut.
            if (this.MonitoringStudio.Speaker != null)
                this.MonitoringStudio.Speaker.Cut = setValueCutOff_Speaker_St;
            if (this.MonitoringControlRoom.Speaker != null)
                this.MonitoringControlRoom.Speaker.Cut = setValueCutOff_Speaker_Cr;
        }

        /// <summary>
        /// Procedura per il calcolo dell'ONAIR solo per sorgenti
        /// </summary>
        private void CheckOnairSource()
        {
            // A source is on air when at least one active channel with a destination bus plays it,
            // it is not the empty source, and it is online.
            List<Source> newOnAirSources = new List<Source>();

            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                if ((fc.State & FaderChannelState.active) == 0) continue;   //Canale non attivo

                if (fc.EnabledBuses.Count == 0) continue;   //Non ci sono destinazioni impostate

                if (fc.ActiveSource == null) continue;

                if (fc.ActiveSource is SourceEmpty) continue;

                if (fc.ActiveSource.ConnectionState != SourceConnectionState.online) continue;

                if (!newOnAirSources.Contains(fc.ActiveSource))
                    newOnAirSources.Add(fc.ActiveSource);
            }

            foreach (Source source in this.Sources)
                source.OnAir = newOnAirSources.Contains(source);

            TimeSpan tsStTotal;
            TimeSpan tsCrTotal;

            bool isStudioOnAir;
            bool isControlRoomOnAir;

            this.GetOnAirTimeSpan(StudioControlRoomValue.st, out isStudioOnAir, out tsStTotal);
            this.GetOnAirTimeSpan(StudioControlRoomValue.cr, out isControlRoomOnAir, out tsCrTotal);

            // SetCounterRunning is sent only when a room's on-air state differs from the previous
            // call's.
            if (isStudioOnAir != studioOnair)
                SurfaceManager.Instance.InvokeMethod("SetCounterRunning", StudioControlRoomValue.st, isStudioOnAir, tsStTotal);

            if (isControlRoomOnAir != controlRoomOnair)
                SurfaceManager.Instance.InvokeMethod("SetCounterRunning", StudioControlRoomValue.cr, isControlRoomOnAir, tsCrTotal);

            studioOnair = isStudioOnAir;
            controlRoomOnair = isControlRoomOnAir;
        }

        private void CheckOnairLight()
        {
            // Room lights follow active, on-air or PFL microphone channels with buses whose
            // OnairLight names the room.
            bool flagOnAirsSt = false;
            bool flagOnAirsCr = false;

            List<Source> sourceList = new List<Source>();
            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                bool isActive = (fc.State & (FaderChannelState.active | FaderChannelState.onAir | FaderChannelState.pfl)) > 0;

                if (fc.EnabledBuses.Count == 0) continue;

                SourceMicMono sourceMic = fc.ActiveSource as SourceMicMono;
                
                if (sourceMic != null)
                {
                    if (isActive && (sourceMic.OnairLight == StudioControlRoomValue.st_cr ||
                                        sourceMic.OnairLight == StudioControlRoomValue.st))
                        flagOnAirsSt = true;
                    
                    if (isActive && (sourceMic.OnairLight == StudioControlRoomValue.st_cr ||
                                        sourceMic.OnairLight == StudioControlRoomValue.cr))
                        flagOnAirsCr = true;
                }

                // The per-source list also includes non-microphone sources from any such active
                // channel.
                if (isActive && !sourceList.Contains(fc.ActiveSource))
                    sourceList.Add(fc.ActiveSource);
            }

            this.onairControllerCr.OnAirState = flagOnAirsCr;
            this.onairControllerSt.OnAirState = flagOnAirsSt;

            // SEND CR_ONAIR AND ST_ONAIR GPO
            if (this.GPIOController != null)
            {
                this.GPIOController.SendGPOCommand(GPOMode.cr_onair, flagOnAirsCr);
                this.GPIOController.SendGPOCommand(GPOMode.st_onair, flagOnAirsSt);

                foreach (Source source in this.Sources)
                {
                    if (sourceList.Contains(source))
                    {
                        this.GPIOController.SendOnairGPOCommand(source, true);

                        this.MrLightRgbController.SetOnairLight(source, true);
                    }
                    else
                    {
                        this.GPIOController.SendOnairGPOCommand(source, false);

                        this.MrLightRgbController.SetOnairLight(source, false);
                    }
                }
            }
        }

        private void SetMonitoringTbBus(MonitoringController controller, BusMonitoringStudio bus, StTalkBackMode activeMode)
        {
            if (bus == null) return;
            // The bus takes the override when its TalkBack mask shares a bit with the active mode.
            // For example, TalkBack 4 with mode 6 gives 4 & 6 = 4, so the override is on.
            bool over = ((int)bus.TalkBack & (int)activeMode) > 0;
            this.SetMonitoringBus(controller, bus, over);
        }

        private void SetMonitoringBus(MonitoringController controller, BusMonitoring bus, bool on)
        {
            if (bus == null) return;

            if (on)
            {
                // On sets the controller's talkback bus as the override source; off clears it.
                bus.OverrideSourceTB = controller.TalkBackBus;
            }
            else
                bus.OverrideSourceTB = null;
        }

        private void Fc_ActiveSourceRemoved(FaderChannel sender, Source source)
        {
            // Does nothing while another channel still uses the source. Otherwise it clears the
            // hook and on-air GPOs and re-evaluates N-1 asynchronously.
            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                if (fc == sender) continue;

                if (fc.ActiveSource == source)
                    return;
            }

            this.GPIOController.SendHookGPOCommand(source, false);
            this.GPIOController.SendOnairGPOCommand(source, false);
            this.NMinusOneController.EvaluateStateAsync();
        }

        private void ColorSettings_FullChannelsRefresh()
        {
            // Refreshes channels one by one with a scaled pause between them, and only on surfaces
            // that support custom colors.
            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                SystemHelper.Sleep((int)(100 * SystemHelper.LoadDelayMultiplier));

                foreach (ISurface surf in SurfaceManager.Instance.Surfaces)
                {
                    if (!(surf is ICustomColorSurface))
                        continue;

                    fc.Refresh(surf);
                }
            }
        }

        private void ColorSettings_ChannelsButtonColorEdit()
        {
            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                SystemHelper.Sleep((int)(100 * SystemHelper.LoadDelayMultiplier));
                this.Fc_ButtonColorEdit(fc);
            }
        }

        private void ColorSettings_FaderColorEdit()
        {
            foreach (FaderChannel fc in this.FaderChannels.Values)
            {
                SystemHelper.Sleep((int)(100 * SystemHelper.LoadDelayMultiplier));
                this.Fc_FaderColorEdit(fc);
            }
        }

        private void Fc_ButtonColorEdit(FaderChannel fc)
        {
            foreach (ISurface surf in SurfaceManager.Instance.Surfaces)
            {
                if (!(surf is ICustomColorSurface))
                    continue;

                fc.RefreshButtonColors(surf);
            }
        }

        private void Fc_SourceRefresh(FaderChannel fc)
        {
            foreach (ISurface surf in SurfaceManager.Instance.Surfaces)
                fc.Refresh(surf);
        }

        private void Fc_FaderColorEdit(FaderChannel fc)
        {
            foreach (ISurface surf in SurfaceManager.Instance.Surfaces)
            {
                if (!(surf is ICustomColorSurface))
                    continue;

                //canali virtuali non hanno metodo FaderGainRefresh
                if (surf is IPhysicalOxygenSurface)
                    fc.RefreshFaderColor(surf);
                else
                    fc.Refresh(surf);
            }
        }

        private void AudioSettings_InputModeChanged()
        {
            CheckEnabledSourcesChannelAssignment();
        }

        private void CheckEnabledSourcesChannelAssignment()
        {
            // Any disabled source is replaced by the empty source on both channel slots and on the
            // two external monitor buses.
            SourceEmpty sourceEmpty = this.Sources.Where(s => s is SourceEmpty).FirstOrDefault() as SourceEmpty;
            foreach (FaderChannel fc in FaderChannels.Values)
            {
                if (fc.SelectedSourceA != null && !fc.SelectedSourceA.Enabled) fc.SelectedSourceASet(sourceEmpty, true);
                if (fc.SelectedSourceB != null && !fc.SelectedSourceB.Enabled) fc.SelectedSourceBSet(sourceEmpty, true);
            }

            if (AudioSettings.MonitorSettings.BusExt != null)
            {
                var source = AudioSettings.MonitorSettings.BusExt.SelectedSource as Source;
                if (source != null && !source.Enabled) AudioSettings.MonitorSettings.BusExt.SelectedSource = sourceEmpty;
            }
            if (AudioSettings.MonitorSettings.BusExt2 != null)
            {
                var source = AudioSettings.MonitorSettings.BusExt2.SelectedSource as Source;
                if (source != null && !source.Enabled) AudioSettings.MonitorSettings.BusExt2.SelectedSource = sourceEmpty;
            }
        }

        //se abilitato il canale virtuale imposta l'hdmi in home page virtuale

        //se abilitato crea un canale virtuale se non ci sono canali virtuali

        //se disabilito il canale virtuale rimuove canali virtuali
        private void SurfaceSettings_VirtualChannelEnableChanged(bool enable)
        {
            // Nothing changes unless color settings, display settings and HDMI home pages all
            // exist; in that case no channels are added or removed either.
            if (this.ColorSettings == null)
                return;

            if (this.DisplaySettings == null)
                return;

            if (this.DisplaySettings.HdmiHomePages == null)
                return;

            AbstractChannelHdmiPage page = null;

            if (enable)
            {
                // Tries to add maxVirtualChannels channels. The cap in AddFaderChannel stops at
                // that total, so existing virtual channels reduce how many are added.
                for (int i = 0; i < this.maxVirtualChannels; i++)
                {
                    this.AddVirtualFaderChannel();
                }

                page = this.DisplaySettings.HdmiHomePages
                    .Where(p =>
                    {
                        AbstractChannelHdmiPage ch = p as AbstractChannelHdmiPage;
                        return ch != null && ch.VirtualChannels;
                    })
                    .Select(p => p as AbstractChannelHdmiPage).FirstOrDefault();
            }
            else
            {
                // Keys are collected first because the dictionary cannot be changed while it is
                // being enumerated.
                List<int> removeKeys = new List<int>();

                foreach (int item in this.FaderChannels.Keys)
                {
                    if (this.FaderChannels[item].IsVirtual)
                        removeKeys.Add(item);
                }

                foreach (int item in removeKeys)
                    this.RemoveFaderChannel(item);

                // On disable, the first channel page is chosen, whether it shows virtual channels
                // or not.
                page = this.DisplaySettings.HdmiHomePages
                    .Where(p =>
                    {
                        AbstractChannelHdmiPage ch = p as AbstractChannelHdmiPage;
                        return ch != null;
                    })
                    .Select(p => p as AbstractChannelHdmiPage).FirstOrDefault();
            }

            if (page == null)
                return;

            this.DisplaySettings.HDMIHomePageName = page.PageName;
        }

        private void AddVirtualFaderChannel()
        {
            //se il canale virtuale non è abilitato non aggiunge il canale virtuale
            if (!this.AudioSettings.VirtualChannelsEnabled)
                return;

            // New ID is one above the highest non-VjPro key. For example, keys 1 to 8 plus 100 and
            // 101 give ID 9. With no other channels, the start value of 1 gives ID 2.
            int i = 1;
            foreach (int item in this.FaderChannels.Keys)
            {
                if (this.FaderChannels[item].IsVjPro)
                    continue;
                if (item > i)
                    i = item;
            }

            i++;
            this.AddFaderChannel(i, true);
        }

        private void AudioSettings_BluetoothEnableChanged(bool enable)
        {
            // Enables or disables every Bluetooth source, then unassigns the disabled ones.
            foreach (Source source in this.Sources)
                if (source is SourceBluetooth)
                    source.Enabled = enable;

            CheckEnabledSourcesChannelAssignment();
        }

        private void Mixer_CutOffChanged()
        {
            this.CheckCutOff();
        }

        private void Speaker_InputChanged()
        {
            this.CheckCutOff();
        }

        private void GPIOSettings_GpoValueChanged(GPOMode oldValue, GPOMode newValue)
        {
            this.CheckOnairLight();
        }

        private void Mixer_OnairLightChanged()
        {
            this.CheckOnairLight();
        }

        private void S_TalkBackRequestReceived(Source sender, bool on)
        {
            this.SetMonitoringTB_TalkboxCommand(sender, on);
        }

        private void S_OnairStatusChange(Source sender)
        {
            // An on-air change of a source runs its trigger macro.
            if (this.SmartKeyController != null)
                this.SmartKeyController.ExecuteTriggerMacro(sender);
        }

        private List<SourceMicMono> GetSourcesMicrophone()
        {
            List<SourceMicMono> ret = new List<SourceMicMono>();

            if (this.Sources == null) return ret;

            foreach (Source source in this.Sources)
            {
                if (source == null) continue;
                if (source is SourceMicMono)
                    ret.Add(source as SourceMicMono);
            }

            return ret;
        }

        private List<string> GetSourcesDisabledGuids()
        {
            List<string> ret = new List<string>();

            if (this.Sources == null) return ret;

            foreach (Source source in this.Sources)
            {
                if (source == null) continue;
                if (source.Enabled) continue;
                ret.Add(source.Guid);
            }

            return ret;
        }

        private string ConcatSourcesDisabledGuids()
        {
            // Joins the GUIDs of disabled sources into one string with ReflectionHelper.
            return ReflectionHelper.Concat(this.GetSourcesDisabledGuids());
        }

        private string FiresGetAPICommands(string[] keys)
        {
            string retVal = string.Empty;

            // Empty when nobody listens. With several subscribers, the value returned by the last
            // one invoked is used.
            if (this.GetAPICommands != null)
                retVal = this.GetAPICommands(keys);

            return retVal;
        }

        private void GPIOController_SnapshotLoadRequested(int snapshotIndex)
        {
            this.LoadSnapshotFaderChannelAsync(snapshotIndex);
        }

        /// <summary>
        /// Loads the snapshot async.
        /// Multiple snapshot load requests shall not be processed.
        /// </summary>
        /// <param name="snapshotIndex">Index of the snapshot.</param>
        private void LoadSnapshotFaderChannelAsync(long snapshotIndex)
        {
            // Same guard as FaderChannelSnapshotSave: a call from a thread that already holds
            // snapshotLock waits two seconds and loads nothing. On the pool thread, TryEnter does
            // not wait, so a load that finds the lock taken is dropped.
            if (Monitor.IsEntered(snapshotLock))
            {
                //a load cycle is already running, sleep to be safe
                SystemHelper.Sleep(2000);
            }
            else
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    if (Monitor.TryEnter(snapshotLock))
                    {
                        try
                        {
                            // The long index is cast to int and loaded in the staged mode.
                            this.LoadSnapshotFaderChannels((int)snapshotIndex);
                        }
                        finally
                        {
                            Monitor.Exit(snapshotLock);
                        }
                    }
                });
            }
        }

        private string GetMixerStatusForWebSurface()
        {
            var surface = SurfaceManager.Instance.Surfaces.FirstOrDefault(x => x is OxygenWebSurface) as OxygenWebSurface;

            // Empty string when no web surface is registered; otherwise that surface's status as
            // JSON with type metadata.
            if (surface == null) return string.Empty;

            return JsonConvert.SerializeObject(surface.Status, Newtonsoft.Json.Formatting.None,
                                                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects });
        }

        void O3kStream_OutStreamingStatusChangeEvent(IStreamingStatus status)
        {
            this.StreamingOutStatus = status;
        }

        /// <summary>
        /// Groups channels in blocks of four. A block is created only when its first channel
        /// exists, and missing later members stay unset. For example, channels 1 to 6 give "1-4"
        /// complete and "5-8" with only 5 and 6.
        /// </summary>
        SortedDictionary<string, FaderChannelGroup> GetFaderChannelGroups()
        {
            if (this.FaderChannels == null)
                return new SortedDictionary<string, FaderChannelGroup>();

            // Keys are sorted as strings, so "13-16" comes before "5-8".
            SortedDictionary<string, FaderChannelGroup> retVal = new SortedDictionary<string, FaderChannelGroup>();

            FaderChannel fc;

            if (this.FaderChannels.TryGetValue(1, out fc))
            {
                FaderChannelGroup1 fcg = new FaderChannelGroup1();
                fcg.FaderChannel1 = fc;

                retVal.Add("1-4", fcg);

                if (this.FaderChannels.TryGetValue(2, out fc))
                    fcg.FaderChannel2 = fc;

                if (this.FaderChannels.TryGetValue(3, out fc))
                    fcg.FaderChannel3 = fc;

                if (this.FaderChannels.TryGetValue(4, out fc))
                    fcg.FaderChannel4 = fc;
            }

            if (this.FaderChannels.TryGetValue(5, out fc))
            {
                FaderChannelGroup2 fcg = new FaderChannelGroup2();
                fcg.FaderChannel5 = fc;

                retVal.Add("5-8", fcg);

                if (this.FaderChannels.TryGetValue(6, out fc))
                    fcg.FaderChannel6 = fc;

                if (this.FaderChannels.TryGetValue(7, out fc))
                    fcg.FaderChannel7 = fc;

                if (this.FaderChannels.TryGetValue(8, out fc))
                    fcg.FaderChannel8 = fc;
            }

            if (this.FaderChannels.TryGetValue(9, out fc))
            {
                FaderChannelGroup3 fcg = new FaderChannelGroup3();
                fcg.FaderChannel9 = fc;

                retVal.Add("9-12", fcg);

                if (this.FaderChannels.TryGetValue(10, out fc))
                    fcg.FaderChannel10 = fc;

                if (this.FaderChannels.TryGetValue(11, out fc))
                    fcg.FaderChannel11 = fc;

                if (this.FaderChannels.TryGetValue(12, out fc))
                    fcg.FaderChannel12 = fc;
            }

            if (this.FaderChannels.TryGetValue(13, out fc))
            {
                FaderChannelGroup4 fcg = new FaderChannelGroup4();
                fcg.FaderChannel13 = fc;

                retVal.Add("13-16", fcg);

                if (this.FaderChannels.TryGetValue(14, out fc))
                    fcg.FaderChannel14 = fc;

                if (this.FaderChannels.TryGetValue(15, out fc))
                    fcg.FaderChannel15 = fc;

                if (this.FaderChannels.TryGetValue(16, out fc))
                    fcg.FaderChannel16 = fc;
            }

            return retVal;
        }

        #endregion GETDATA - Private methods

        #region Delegates

        /// <summary>
        /// Receives the split APICommands keys and returns the text to store as the result.
        /// </summary>
        public delegate string MixerStringRequestDelegate(string[] keys);

        /// <summary>
        /// Gives the channel ID and instance for add and remove notifications.
        /// </summary>
        public delegate void MixerFaderChannelCallback(int id, FaderChannel ch);

        /// <summary>
        /// Gives the requesting surface, the channel ID and the target gain for snapshot fader
        /// moves.
        /// </summary>
        public delegate void MixerFaderChannelGainChangeDelegate(IGainChangerSurface sender, int id, double gain);

        #endregion Delegates
    }
}
