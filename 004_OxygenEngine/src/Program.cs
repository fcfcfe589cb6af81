/*
 * The engine program. It reads its settings (engine.conf beside the program, then key=value arguments),
 * picks the DSP engine and the physical surface of the product family, and wires the engine's objects in
 * the order their dependencies ask for: the bridge socket, the engine, the Mixer with the engine's buses,
 * the fader channels, the surfaces (physical, remote over WebSocket and TCP, web), the displays, the
 * snapshots and saved settings, the web API bridge (MixerPropertyInstance + OxygenProxy), the Easy server
 * and the controllers. It runs until it is stopped (Ctrl+C or end of its standard input).
 */
using GalvoRo;
using GalvoRo.Logger;
using GalvoRo.Logger.implementations.FileLoggers;
using GalvoRo.Updater;
using MidiDevices.InterfaceWrapper;
using Newtonsoft.Json;
using OxygenEngine.Model;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Midi;
using OxygenProxy.Common;
using OxygenProxy.Logger;
using OxygenUpdater;
using QuaraTo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace OxygenEngine
{
    public class Program : IDisposable
    {
        #region members

        /// <summary>
        /// Passed to the engine's Initialize together with the channel count, the observer and the
        /// engine settings.
        /// </summary>
        private const int Frequency = 48000;
        private const string SettingsFileName = "mixer.json";
        private const string EngineSettingsFileName = "engine_settings.json";
        /// <summary>
        /// The longest wait, in milliseconds, for the bridge's first version reply before the
        /// surfaces are built; startup goes on after it either way.
        /// </summary>
        private const int VersionWaitMs = 3000;

        /// <summary>
        /// Load and save both use these settings, so they must stay matched. TypeNameHandling.Auto
        /// writes a $type entry wherever a runtime type differs from the declared one, so
        /// polymorphic members of the Mixer come back as the same classes.
        /// ReferenceLoopHandling.Ignore skips members that point back into an object already being
        /// written.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        private readonly ProgramSettings settings;
        /// <summary>
        /// Serializes every write of a settings file: the regular save, the copy to the media
        /// folder and the factory restore. Two writes at once would otherwise race on the same .tmp
        /// file.
        /// </summary>
        private readonly object saveLock = new object();
        /// <summary>
        /// The JSON of the Mixer taken after initialization but before the saved settings are
        /// applied. Factory restore writes it back as the settings file.
        /// </summary>
        private string factorySettings;

        #endregion

        #region constructors

        private Program(ProgramSettings settings)
        {
            this.settings = settings;
        }

        #endregion

        #region properties

        public OxygenUpdCommunication Udp { get; private set; }

        public AbstractTaltavioDSPEngine Engine { get; private set; }

        public Mixer Mixer { get; private set; }

        public SurfaceObserver Observer { get; private set; }

        /// <summary>
        /// Consulted by LoadSettings for the full refresh and by Dispose, which removes and
        /// disposes each entry.
        /// </summary>
        public List<AbstractOxygenSurface> Surfaces { get; private set; } = new List<AbstractOxygenSurface>();

        public List<IMidiSurface> MidiSurfaces { get; private set; } = new List<IMidiSurface>();

        public DisplayManager DisplayManager { get; private set; }

        public MixerPropertyInstance PropertyInstance { get; private set; }

        public global::OxygenProxy.OxygenProxy Proxy { get; private set; }

        public OxygenEasyServerCommunication Easy { get; private set; }

        public OxygenEngineUpdater Updater { get; private set; }

        #endregion

        #region main

        /// <summary>
        /// Stop is disposed after the program because the using blocks nest. Disposing the program
        /// saves the settings, so a stop by Ctrl+C or by the end of input persists the current
        /// state.
        /// </summary>
        public static void Main(string[] args)
        {
            ProgramSettings settings = ProgramSettings.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "engine.conf"), args);

            using (ManualResetEvent stop = new ManualResetEvent(false))
            using (Program program = Start(settings))
            {
                Console.CancelKeyPress += (s, e) =>
                {
                    // Cancelling the default Ctrl+C action keeps the process alive, so Main
                    // returns through the using blocks and Dispose runs.
                    e.Cancel = true;
                    stop.Set();
                };
                new Thread(() =>
                {
                    // ReadLine returns null only at the end of the input stream, for example a
                    // closed pipe. Lines typed before that are read and ignored.
                    while (Console.In.ReadLine() != null) { }
                    // The thread is a background thread, so it cannot keep the process alive once
                    // Main returns.
                    stop.Set();
                }) { IsBackground = true }.Start();

                Console.WriteLine("Engine {0} started, bridge {1}; Ctrl+C stops it", settings.Family, settings.Bridge);
                stop.WaitOne();
            }
        }

        /// <summary>
        /// Build and start the engine of the configured product
        /// </summary>
        public static Program Start(ProgramSettings settings)
        {
            Program p = new Program(settings);
            p.Run();
            return p;
        }

        /// <summary>
        /// Each numbered step depends on objects made by the steps before it. Moving a step earlier
        /// can reach a null property or an object that is not yet initialized.
        /// </summary>
        private void Run()
        {
            ProgramSettings s = this.settings;
            // CreateDirectory does nothing for a folder that already exists. The logger, the
            // snapshots, the saved settings and the engine settings file all need these folders.
            foreach (string folder in new[] { s.SettingsFolder, s.SnapshotsFolder, s.TemplatesFolder, s.LogsFolder })
                Directory.CreateDirectory(folder);
            // Log files from this point on go to the logs folder, which is also the folder that
            // the logs save copies to the USB folder.
            LoggerEngine.Instance.AddAppender(new YearMonthDayLoggerLE() { RootFolder = s.LogsFolder, Application = "OxygenEngine" });

            // 1. the product, until the bridge's version reply names it
            SystemHelper.MixerVersion.Product = s.Product;
            // The configured channel count stands until SetMixerConfig or later code changes it.
            SystemHelper.MixerVersion.ChannelCount = s.Channels;
            SystemHelper.QmlGUI = s.QmlGui;
            // Additional product data is looked up under the settings folder, not the program
            // folder.
            SystemHelper.AdditionalFoldersRootPath = s.SettingsFolder;

            // 2. the bridge socket
            this.Udp = new OxygenUpdCommunication(s.Bridge, s.Local);
            // The socket is started before the engine and surface are created with it, because
            // both send and receive through it.
            this.Udp.Start();

            // 3. engine, model and controller
            this.Engine = CreateEngine(s.Family, this.Udp);
            this.Mixer = new Mixer();
            this.Observer = new SurfaceObserver(this.Mixer);
            // the mixer's own version, read before the surfaces, displays and discovery show it
            this.Updater = new OxygenEngineUpdater(s.UpdateAddress);
            // ReadVersion needs both the Mixer and the Updater. Its result is read later by the
            // discovery announcement and by the update pages.
            this.ReadVersion();

            // 4. engine entities, handed to the mixer
            this.Engine.Initialize(Frequency, s.Channels, this.Observer, new EngineSettings(Path.Combine(s.SettingsFolder, EngineSettingsFileName)));
            // The buses exist only after the engine's Initialize, so this copy must come after
            // that call and before the fader channels are added.
            this.CopyBuses();

            // 5. fader channels and the model's initializers
            for (int i = 1; i <= s.Channels; i++)
                this.Mixer.AddFaderChannel(i, false);
            // These initializers run after the fader channels are added. The engine's three Init
            // calls follow them and work on the model built here.
            this.Mixer.InitMonitoring();
            this.Mixer.InitNMinusOne();
            this.Mixer.InitGPIO();
            this.Mixer.InitTelBt();
            this.Engine.InitMixerEntities();
            this.Engine.InitDefaults();
            this.Engine.InitLevels();

            // the bridge's version reply names the product variant that the surfaces, menus and settings are built for
            this.Engine.UpdateDSPVersion();
            // The wait ends when the first version reply arrives or after 3000 ms, whichever comes
            // first. The result is not checked, so without a reply the surface gets the DSP
            // version as it stands.
            SpinWait.SpinUntil(() => this.Engine.DSPVersion.DSPVersionFirstRead, VersionWaitMs);

            // 6. surfaces
            // the hardware surface takes its channel boards from the version reply
            AbstractOxygenSurface surface = CreateSurface(s.Family, this.Udp);
            // The hardware surface receives the version before AddSurface initializes it, so its
            // channel boards are known at initialization.
            surface.DSPVersionUpdate(this.Engine.DSPVersion);
            this.AddSurface(surface);
            // StartServer hands back the same server it started, so each remote surface wraps a
            // server that is already listening. One server uses WebSocket and the other plain TCP,
            // on the same address.
            this.AddSurface(new OxygenRemoteSurfaceServer(this.StartServer(new OxygenWSServerCommunication(s.RemoteAddress, s.RemoteWsPort))));
            this.AddSurface(new OxygenRemoteSurfaceServer(this.StartServer(new OxygenTcpServerCommunication(s.RemoteAddress, s.RemoteTcpPort))));
            this.AddSurface(new OxygenWebSurface());
            foreach (MidiDeviceData device in s.MidiDevices)
                this.AddMidiSurface(device);

            // 7. displays
            this.DisplayManager = new DisplayManager(this.CreateDisplays());
            // The observer must reach the display manager before Initialize and before any event
            // that redraws the displays.
            this.Observer.DisplayManager = this.DisplayManager;
            this.DisplayManager.Initialize(this.Mixer, this.Udp);
            EnginePopup.ShowPopupWidgetRequest += this.EnginePopup_ShowPopupWidgetRequest;
            EngineLogger.ShowMessageRequest += this.EngineLogger_ShowMessageRequest;
            // A change of the refresh setting goes straight to SetRefreshInterval on the display
            // manager.
            this.Mixer.PerformanceSettings.PerformanceSettingsRefreshChanged += this.DisplayManager.SetRefreshInterval;

            // 8. snapshots and saved settings
            this.Mixer.Snapshots.SnapshotRootPath = s.SnapshotsFolder;
            // The root path is set first, because the three loads read from it.
            this.Mixer.Snapshots.LoadFaderChannelSnapshots();
            this.Mixer.Snapshots.LoadEqSnapshots();
            this.Mixer.Snapshots.LoadCompressorSnapshots();
            // the console's own smart keys K1-K8; the saved settings are copied onto the keys that exist
            for (int i = 1; i <= 8; i++)
                if (!this.Mixer.SmartKeys.KeySettings.ContainsKey(i.ToString()))
                    this.Mixer.SmartKeyController.AddSmartKey(false);
            // This is taken after the eight smart keys are added and before LoadSettings, so a
            // factory restore keeps these keys and the engine defaults.
            this.factorySettings = this.SettingsJson();
            // Loading the saved settings also triggers a full refresh of every surface.
            this.LoadSettings(this.SettingsFile);
            // Saving is wired after loading, so applying the saved file cannot start a save of its
            // own.
            this.Mixer.SystemState.StateSaveRequest += this.SaveSettings;
            this.JoinServiceRequests();
            this.Engine.EngineReinitRequest += this.Engine_EngineReinitRequest;

            // network discovery: the announcement carries the product and the mixer's name and description
            PulsarSender.Instance.OutputPulsar.Category = s.Category;
            // The name and description are read after the saved settings are applied, so the
            // announcement carries the stored values.
            PulsarSender.Instance.OutputPulsar.ProductName = this.Mixer.SystemState.CurrentMixerVersion.name;
            PulsarSender.Instance.OutputPulsar.ProductDescription = this.Mixer.SystemState.MixerInfo.Description;
            // Discovery starts only when the saved performance settings enable it. Dispose stops
            // it either way.
            if (this.Mixer.PerformanceSettings.PulsarEnabled)
                PulsarSender.Instance.StartSend();

            // 9. web API bridge and Easy server
            this.PropertyInstance = new MixerPropertyInstance(this.Mixer);
            // The API is built for the product of SystemHelper.MixerVersion, which was set from
            // the configured family in step 1.
            this.PropertyInstance.Initialize(SystemHelper.MixerVersion.Product);
            this.PropertyInstance.InitializeAPI();
            this.Mixer.SystemState.FireFileSaveRequest("dump_api.json");
            this.Proxy = new global::OxygenProxy.OxygenProxy(this.Mixer);
            // A menu update from the web rebuilds only the part of the API it names. A reinit
            // rebuilds the whole API.
            this.Proxy.WebMenuUpdateRequest += m => this.PropertyInstance.InitializeApiUpdate(m);
            this.Proxy.WebMenuReinitRequest += m => this.PropertyInstance.InitializeAPI();
            this.Proxy.Initialize(s.ProxyAddress, this.PropertyInstance);
            this.Proxy.Start(null);

            // Easy stays null when it is disabled, and Dispose checks for that.
            if (s.Easy)
            {
                this.Easy = new OxygenEasyServerCommunication(this.Observer, this.PropertyInstance);
                this.Easy.Start(null);
            }

            // 10. controllers
            new DuckingController(this.Mixer.DuckingSettings).Initialize(this.Mixer);
            this.Mixer.SystemState.DiagnosticsController.Initialize();
            new CPULoadController(this.Mixer.SystemState.MixerInfo);
            // Only with timesync set is the clock synchronized. Each time it is set, the new time
            // is passed to the engine.
            if (s.TimeSync)
            {
                this.Mixer.DateTimeSettings.Synchronizer.SystemTimeSet += this.Synchronizer_SystemTimeSet;
                this.Mixer.DateTimeSettings.Synchronizer.StartSync();
            }
        }

        #endregion

        #region wiring

        /// <summary>
        /// Any family other than 3000D and 3000+ gets the 1000D engine, so 2000D and unknown
        /// families get it as well. The 3000+ family uses the 3500D engine class.
        /// </summary>
        private static AbstractTaltavioDSPEngine CreateEngine(string family, OxygenUpdCommunication udp)
        {
            switch (family)
            {
                case ProgramSettings.Family3000D:
                    return new TaltavioDSPEngine3000D(udp);
                case ProgramSettings.Family3000plus:
                    return new TaltavioDSPEngine3500D(udp);
                default:
                    return new TaltavioDSPEngine1000D(udp);
            }
        }

        /// <summary>
        /// The same choice as CreateEngine: 3000D and 3000+ get their own surface, and every other
        /// family gets the 1000D surface.
        /// </summary>
        private static AbstractOxygenSurface CreateSurface(string family, OxygenUpdCommunication udp)
        {
            switch (family)
            {
                case ProgramSettings.Family3000D:
                    return new Oxygen3000DSurface(udp);
                case ProgramSettings.Family3000plus:
                    return new Oxygen3000plusSurface(udp);
                default:
                    return new Oxygen1000DSurface(udp);
            }
        }

        /// <summary>
        /// 1000D/2000D show the menu on the HDMI output (swapped with the home screen); the others have
        /// the menu on the surface LCD and the home screen on HDMI
        /// </summary>
        private List<IDisplay> CreateDisplays()
        {
            // The LCD endpoint is used only by the second layout. For 1000D and 2000D both
            // displays share the HDMI endpoint.
            ProgramSettings s = this.settings;
            string lcdIp = s.LcdRenderer.Address.ToString(), hdmiIp = s.HdmiRenderer.Address.ToString();

            if (s.Family == ProgramSettings.Family1000D || s.Family == ProgramSettings.Family2000D)
            {
                return new List<IDisplay>()
                {
                    new Display(hdmiIp, s.HdmiRenderer.Port, s.TemplatesFolder, DisplayOutput.hdmi_out, true),
                    new MenuDisplayHDMI(hdmiIp, s.HdmiRenderer.Port, s.TemplatesFolder, DisplayOutput.hdmi_out, false)
                };
            }

            return new List<IDisplay>()
            {
                new MenuDisplay(lcdIp, s.LcdRenderer.Port, s.TemplatesFolder, DisplayOutput.surface_lcd, true),
                new Display(hdmiIp, s.HdmiRenderer.Port, s.TemplatesFolder, DisplayOutput.hdmi_out, true)
            };
        }

        /// <summary>
        /// The mixer reads the engine's buses by guid (PGM, PFL...), N-1 buses by name
        /// </summary>
        private void CopyBuses()
        {
            // The indexer overwrites, so when two engine buses share a guid the later one is kept.
            // N-1 buses with the same name behave the same way.
            foreach (Bus bus in this.Engine.AvailableBuses)
                this.Mixer.Buses[bus.Guid] = bus;
            foreach (BusNMinusOne bus in this.Engine.AvailableBusesNMinusOne)
                this.Mixer.BusesNMinusOne[bus.Name] = bus;
            // AddRange appends, so the list must be empty before this call for each bus to appear
            // only once.
            this.Mixer.AvailableBusesSingleSelection.AddRange(this.Engine.AvailableBusesSingleSelection);
            this.Mixer.Rec1 = this.Engine.BusRec1;
            this.Mixer.Rec2 = this.Engine.BusRec2;
        }

        /// <summary>
        /// The generic return keeps the concrete server type, so the start can be written inline as
        /// a constructor argument.
        /// </summary>
        private T StartServer<T>(T server) where T : AbstractOxygenCommunication
        {
            server.Start();
            return server;
        }

        /// <summary>
        /// The color settings are set before Initialize, so the surface's first drawing already
        /// uses them. Registration with SurfaceManager lets broadcasts such as SetUpdateState reach
        /// the surface.
        /// </summary>
        private void AddSurface(AbstractOxygenSurface surface)
        {
            this.Surfaces.Add(surface);
            SurfaceManager.Instance.Add(surface);
            surface.SetColorSettings(this.Mixer.ColorSettings);
            surface.Initialize(this.Observer);
        }

        /// <summary>
        /// The MIDI surface of a device of the settings, picked by the device's name, joins as the physical
        /// surface does; a device that is not present is logged and left out
        /// </summary>
        private void AddMidiSurface(MidiDeviceData device)
        {
            IMidiSurface surface;
            try
            {
                // An exception from the factory and a null result are both logged, and the device
                // is skipped. The other devices and startup go on.
                surface = MidiSurfaceFactory.CreateMidiSurface(device);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, "MIDI surface " + device.Name + ": " + ex.Message);
                return;
            }
            if (surface == null)
            {
                EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, "No MIDI surface for the device " + device.Name);
                return;
            }

            this.MidiSurfaces.Add(surface);
            SurfaceManager.Instance.Add(surface);
            // every MIDI surface has Initialize(ISurfaceObserver), not all through an interface
            SurfaceManager.Instance.InvokeMethod(surface, "SetColorSettings", this.Mixer.ColorSettings);
            SurfaceManager.Instance.InvokeMethod(surface, "Initialize", this.Observer);
        }

        #endregion

        #region settings

        private string SettingsFile
        {
            get { return Path.Combine(this.settings.SettingsFolder, SettingsFileName); }
        }

        /// <summary>
        /// Apply mixer settings saved in a file; without the file the engine's defaults stay
        /// </summary>
        private void LoadSettings(string file)
        {
            // Without the file no settings are applied, but the full surface refresh below still
            // runs.
            if (File.Exists(file))
            {
                Mixer saved = null;
                // Both flags are raised only while the JSON is being turned into objects. The
                // finally block lowers them even when reading fails.
                AbstractEngine.Deserializing = true;
                SurfaceManager.Instance.Deserializing = true;
                try
                {
                    // When reading or parsing fails, the error is logged and saved stays null.
                    // That null is still passed to Mixer.LoadSettings.
                    saved = JsonConvert.DeserializeObject<Mixer>(File.ReadAllText(file), JsonSettings);
                }
                catch (Exception ex)
                {
                    EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, "Cannot read the settings " + file + ": " + ex.Message);
                }
                finally
                {
                    AbstractEngine.Deserializing = false;
                    SurfaceManager.Instance.Deserializing = false;
                }

                // The Mixer takes over the values from the deserialized copy. The copy is then
                // disposed, because it was built only to carry those values.
                this.Mixer.LoadSettings(saved);
                if (saved != null)
                    saved.Dispose();
            }

            // Every hardware, remote, web and MIDI surface is redrawn from the model after a load.
            foreach (ISurface surface in this.Surfaces.Concat<ISurface>(this.MidiSurfaces))
                this.Observer.FullSurfaceRefresh(surface);
        }

        public void SaveSettings()
        {
            this.SaveSettings(this.SettingsFile);
        }

        /// <summary>
        /// The settings are written to file.tmp first, which then replaces the target. An exception
        /// while serializing or writing leaves the previous file as it was.
        /// </summary>
        private void SaveSettings(string file)
        {
            lock (this.saveLock)
            {
                File.WriteAllText(file + ".tmp", this.SettingsJson());
                if (File.Exists(file))
                    File.Delete(file);
                File.Move(file + ".tmp", file);
            }
        }

        private string SettingsJson()
        {
            // PrepareForSerialize runs on each save and on the factory snapshot, before the object
            // is written.
            this.Mixer.PrepareForSerialize();
            return JsonConvert.SerializeObject(this.Mixer, Formatting.Indented, JsonSettings);
        }

        #endregion

        #region service menu

        /// <summary>
        /// The SERVICE menu's requests: configuration save, restore and factory reset, logs to the USB
        /// stick, software upgrade
        /// </summary>
        private void JoinServiceRequests()
        {
            SystemState state = this.Mixer.SystemState;
            state.ConfigSave += this.SystemState_ConfigSave;
            state.ConfigSavedFilesRequest += this.SystemState_ConfigSavedFilesRequest;
            state.ConfigRestoreRequest += this.SystemState_ConfigRestoreRequest;
            state.FactoryRestoreRequest += this.SystemState_FactoryRestoreRequest;
            state.LogsSaveRequest += this.SystemState_LogsSaveRequest;

            this.Updater.UpdatePhaseProgressChange += this.Updater_UpdatePhaseProgressChange;
            state.UpdateCheckRequest += this.SystemState_UpdateCheckRequest;
            // The local check and the USB copy use the USB folder. InstallUpdate takes no
            // arguments, so the menu's from-USB value is not passed on.
            state.LocalUpdateCheckRequest += () => this.Updater.LocalUpdateFileCheck(this.settings.UsbFolder);
            // The menu's remote release type is cast to the updater's release type by numeric
            // value. The update check casts it to DeviceReleaseType instead.
            state.DownloadRequest += () => this.Updater.StartDownloadAndUnzipAsync((UpdateReleaseType)state.RemoteReleaseType);
            state.DownloadCancel += this.Updater.Cancel;
            state.CopyFromUSBRequest += () => this.Updater.StartCopyAndUnzipAsync(this.settings.UsbFolder);
            state.InstallUpdateRequest += fromUsb => this.Updater.InstallUpdate();
        }

        /// <summary>
        /// The folder of the USB stick or of the micro-SD card (the menu names it sd or usd)
        /// </summary>
        private string MediaFolder(ConfigSaveLocation location)
        {
            // Any location other than usb, the micro-SD choice included, maps to the SD folder.
            return location == ConfigSaveLocation.usb ? this.settings.UsbFolder : this.settings.SdFolder;
        }

        /// <summary>
        /// A missing media folder refuses the action with the engine's message
        /// </summary>
        private static bool MediaPresent(string folder, string action)
        {
            // Only the folder's existence is checked. Whether it is writable shows up as an
            // exception from the action itself.
            if (Directory.Exists(folder))
                return true;

            EngineLogger.ShowMessageAndAddLog(MessageBoxType.danger, action + ": " + folder + " not found");
            return false;
        }

        private void SystemState_ConfigSave(ConfigSaveLocation location, string name)
        {
            string folder = this.MediaFolder(location);
            if (!MediaPresent(folder, "Configuration save"))
                return;

            // For example, the name "studio" with location usb writes studio.json into the USB
            // folder. The copy goes through the same temp-file step and lock as the regular save.
            this.SaveSettings(Path.Combine(folder, name + ".json"));
            EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Configuration " + name + " saved");
        }

        private List<string> SystemState_ConfigSavedFilesRequest(ConfigSaveLocation location)
        {
            string folder = this.MediaFolder(location);
            // OrderBy with the default string comparer sorts the full paths. A missing folder
            // returns an empty list without a message.
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json").OrderBy(f => f).ToList() : new List<string>();
        }

        private void SystemState_ConfigRestoreRequest(string file)
        {
            // The restored values are then saved to the main settings file, so they survive the
            // next start.
            this.LoadSettings(file);
            this.SaveSettings();
        }

        /// <summary>
        /// The settings of a first start (taken before the saved ones were applied) become the current ones
        /// </summary>
        private void SystemState_FactoryRestoreRequest()
        {
            // The write takes the lock, but the reload after it does not. The reload reads back
            // the file just written.
            lock (this.saveLock)
                File.WriteAllText(this.SettingsFile, this.factorySettings);
            this.LoadSettings(this.SettingsFile);
        }

        private void SystemState_LogsSaveRequest()
        {
            if (!MediaPresent(this.settings.UsbFolder, "Logs save"))
                return;

            // The copy overwrites files of the same name already on the USB folder, and it covers
            // only the top level of the logs folder.
            foreach (string file in Directory.GetFiles(this.settings.LogsFolder))
                File.Copy(file, Path.Combine(this.settings.UsbFolder, Path.GetFileName(file)), true);
            EngineLogger.ShowMessageAndAddLog(MessageBoxType.info, "Logs saved");
        }

        /// <summary>
        /// The mixer's own software version, from the version file beside the program; without the file the
        /// defaults stay
        /// </summary>
        private void ReadVersion()
        {
            if (!File.Exists(this.Updater.VersionFileName))
                return;
            MixerVersion version = this.Mixer.SystemState.CurrentMixerVersion;
            // PopulateObject writes only the members present in the JSON onto the existing version
            // object. Members absent from the file keep their values.
            JsonConvert.PopulateObject(File.ReadAllText(this.Updater.VersionFileName), version);
            version.version_type_enum = this.Updater.ParseReleaseVersionFile().ReleaseType;
        }

        private void SystemState_UpdateCheckRequest()
        {
            SystemState state = this.Mixer.SystemState;
            // Checking is broadcast before the call, because CheckUpdate runs on this thread and
            // blocks until it returns.
            state.RemoteMixerVersion.Checking = true;
            SurfaceManager.Instance.InvokeMethod("SetRemoteVersion", state.RemoteMixerVersion);

            UpdateVersionInfo info = this.Updater.CheckUpdate((DeviceReleaseType)state.RemoteReleaseType);
            // A null result sets Error and leaves the previous version number in place.
            if (info != null)
                state.RemoteMixerVersion.version_number = info.BuildType;
            state.RemoteMixerVersion.Error = info == null;
            state.RemoteMixerVersion.Checking = false;
            SurfaceManager.Instance.InvokeMethod("SetRemoteVersion", state.RemoteMixerVersion);
        }

        /// <summary>
        /// The updater's progress is the update state that the pages show; a download reports each block, the
        /// pages only each new percentage
        /// </summary>
        private void Updater_UpdatePhaseProgressChange(UpdateStatus status)
        {
            UpdateState state = this.Mixer.SystemState.UpdateState;
            // Repeats are dropped only while downloading. For example, a second report of
            // downloading at 42% is skipped, while 43% or any other phase is passed on.
            if (state.Phase == status.Phase && state.Percentage == status.Percentage && status.Phase == UpdatePhase.downloading)
                return;

            state.Phase = status.Phase;
            state.Percentage = status.Percentage;
            // The message text wins over the progress text when it has content.
            state.Message = string.IsNullOrEmpty(status.Message) ? status.ProgressMessage : status.Message;
            if (status.Phase == UpdatePhase.error)
                EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, "Software upgrade: " + state.Message);
            SurfaceManager.Instance.InvokeMethod("SetUpdateState", state);
        }

        #endregion

        #region event handlers

        private void EnginePopup_ShowPopupWidgetRequest(string label, RangeValue gain, RangeValue preamp, int timeoutMsec)
        {
            // Without a popup display the request is dropped and nothing is shown.
            IDisplay display = this.DisplayManager.GetPopupDisplay();
            if (display != null)
                display.ShowKnob(label, gain, preamp, timeoutMsec);
        }

        private void EngineLogger_ShowMessageRequest(MessageBoxType messageType, string message, int timeoutMsec)
        {
            IDisplay display = this.DisplayManager.GetPopupDisplay();
            if (display != null)
                display.ShowMessage(messageType, message, timeoutMsec);
        }

        /// <summary>
        /// The bridge restarted: send it the whole mixer state again
        /// </summary>
        private void Engine_EngineReinitRequest(object sender, EventArgs e)
        {
            // The save comes first, so the reload reads the current state. The reload then applies
            // it to the engine and refreshes every surface.
            this.SaveSettings();
            this.LoadSettings(this.SettingsFile);
        }

        private void Synchronizer_SystemTimeSet()
        {
            // Only engines that implement IOxygenEngine receive the new time; for any other engine
            // the event does nothing.
            IOxygenEngine engine = this.Engine as IOxygenEngine;
            if (engine != null)
                engine.SetDateTimeValue(DateTime.Now);
        }

        #endregion

        /// <summary>
        /// Static events are detached first, so a late popup or message cannot reach a display
        /// being disposed. Settings are saved while the Mixer is still whole. The objects that talk
        /// through the socket are disposed before the Mixer and the socket, and the socket goes
        /// last.
        /// </summary>
        public void Dispose()
        {
            EnginePopup.ShowPopupWidgetRequest -= this.EnginePopup_ShowPopupWidgetRequest;
            EngineLogger.ShowMessageRequest -= this.EngineLogger_ShowMessageRequest;
            PulsarSender.Instance.StopSend();

            this.SaveSettings();

            // Easy is null when the easy setting was false.
            if (this.Easy != null)
                this.Easy.Dispose();
            this.Proxy.Dispose();
            this.PropertyInstance.Dispose();
            this.DisplayManager.Dispose();
            foreach (AbstractOxygenSurface surface in this.Surfaces)
            {
                SurfaceManager.Instance.Remove(surface);
                surface.Dispose();
            }
            foreach (IMidiSurface surface in this.MidiSurfaces)
            {
                SurfaceManager.Instance.Remove(surface);
                surface.Dispose();
            }
            this.Engine.Dispose();
            this.Observer.Dispose();
            this.Mixer.Dispose();
            this.Udp.Dispose();
        }
    }

    /// <summary>
    /// Settings of the start: lines "key = value" in a plain file, then "key=value" arguments
    /// </summary>
    public class ProgramSettings
    {
        /// <summary>
        /// Each family value is compared as written after the product key is upper-cased, so
        /// "1000d" matches Family1000D.
        /// </summary>
        public const string Family1000D = "1000D";
        public const string Family2000D = "2000D";
        public const string Family3000D = "3000D";
        public const string Family3000plus = "3000+";

        /// <summary>
        /// These defaults hold for every key that neither the file nor the arguments set.
        /// </summary>
        public ProgramSettings()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            this.Family = Family1000D;
            this.Bridge = new IPEndPoint(IPAddress.Loopback, 30000);
            this.Local = new IPEndPoint(IPAddress.Loopback, 30001);
            this.LcdRenderer = new IPEndPoint(IPAddress.Loopback, 30002);
            this.HdmiRenderer = new IPEndPoint(IPAddress.Loopback, 30003);
            this.ProxyAddress = IPAddress.Loopback.ToString();
            this.RemoteAddress = IPAddress.Loopback;
            this.RemoteWsPort = 26000;
            this.RemoteTcpPort = 26001;
            this.Easy = true;
            this.QmlGui = true;
            this.SettingsFolder = Path.Combine(root, "settings");
            this.SnapshotsFolder = Path.Combine(root, "snapshots");
            this.TemplatesFolder = Path.Combine(root, "templates");
            this.LogsFolder = Path.Combine(root, "logs");
            this.UsbFolder = Path.Combine(root, "usb");
            this.SdFolder = Path.Combine(root, "sd");
            this.UpdateAddress = "ftp://127.0.0.1:2121/";
            this.MidiDevices = new List<MidiDeviceData>();
        }

        public string Family { get; set; }

        /// <summary>
        /// Fader channels; 0 takes the family's count
        /// </summary>
        public int ChannelCount { get; set; }

        public IPEndPoint Bridge { get; set; }

        public IPEndPoint Local { get; set; }

        public IPEndPoint LcdRenderer { get; set; }

        public IPEndPoint HdmiRenderer { get; set; }

        public string ProxyAddress { get; set; }

        public IPAddress RemoteAddress { get; set; }

        public int RemoteWsPort { get; set; }

        public int RemoteTcpPort { get; set; }

        public bool Easy { get; set; }

        public bool TimeSync { get; set; }

        public bool QmlGui { get; set; }

        public string SettingsFolder { get; set; }

        public string SnapshotsFolder { get; set; }

        public string TemplatesFolder { get; set; }

        public string LogsFolder { get; set; }

        /// <summary>
        /// Folders that stand for the USB stick and the micro-SD card of the SERVICE menu
        /// </summary>
        public string UsbFolder { get; set; }

        public string SdFolder { get; set; }

        /// <summary>
        /// The software update server (folder URL, ends with /)
        /// </summary>
        public string UpdateAddress { get; set; }

        /// <summary>
        /// MIDI devices used as surfaces: "name[:starting channel];..."
        /// </summary>
        public List<MidiDeviceData> MidiDevices { get; set; }

        /// <summary>
        /// Only the family decides the product. The channel count has no effect on it.
        /// </summary>
        public Product Product
        {
            get
            {
                switch (this.Family)
                {
                    case Family2000D: return Product.Dante_Model;
                    case Family3000D: return Product.Bridge_DigitalAES;
                    case Family3000plus: return Product.o3kplusXLR;
                    default: return Product.Bridge_AES3_Dante8x8;
                }
            }
        }

        public ProductCategory Category
        {
            get
            {
                switch (this.Family)
                {
                    case Family2000D: return ProductCategory.oxygen2000;
                    case Family3000D: return ProductCategory.oxygen3000;
                    case Family3000plus: return ProductCategory.oxygen3000plus;
                    default: return ProductCategory.oxygen1000;
                }
            }
        }

        /// <summary>
        /// For example, product 3000+ without a channels key gives 16, while channels=8 gives 8 for
        /// any family. A negative value also falls back to the family's count.
        /// </summary>
        public int Channels
        {
            get
            {
                if (this.ChannelCount > 0)
                    return this.ChannelCount;

                switch (this.Family)
                {
                    case Family2000D: return 12;
                    case Family3000D: return 10;
                    case Family3000plus: return 16;
                    default: return 6;
                }
            }
        }

        public static ProgramSettings Read(string file, string[] args)
        {
            // The arguments are appended after the file lines. Each line sets its key in turn, so
            // an argument overrides the same key from the file.
            List<string> lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
            lines.AddRange(args ?? new string[0]);

            ProgramSettings s = new ProgramSettings();
            foreach (string line in lines)
            {
                string text = line.Trim();
                int eq = text.IndexOf('=');
                // Comment lines and lines without a key before the '=' are skipped, because eq is
                // below 1 for these. Only the first '=' splits, so a value may itself contain '='.
                if (text.StartsWith("#") || eq <= 0)
                    continue;

                // For example, "  Channels = 8 " gives the key "channels" and the value "8". Keys
                // ignore case, but values keep theirs.
                s.Set(text.Substring(0, eq).Trim().ToLowerInvariant(), text.Substring(eq + 1).Trim());
            }
            return s;
        }

        /// <summary>
        /// An unknown key or a value that cannot be parsed throws, and the exception leaves Read
        /// and Main, so the engine does not start.
        /// </summary>
        private void Set(string key, string value)
        {
            switch (key)
            {
                case "product": this.Family = value.ToUpperInvariant(); break;
                case "channels": this.ChannelCount = int.Parse(value); break;
                case "bridge": this.Bridge = ParseEndPoint(value); break;
                case "local": this.Local = ParseEndPoint(value); break;
                case "lcd": this.LcdRenderer = ParseEndPoint(value); break;
                case "hdmi": this.HdmiRenderer = ParseEndPoint(value); break;
                case "proxy": this.ProxyAddress = IPAddress.Parse(value).ToString(); break;
                case "remote": this.RemoteAddress = IPAddress.Parse(value); break;
                case "ws_port": this.RemoteWsPort = int.Parse(value); break;
                case "tcp_port": this.RemoteTcpPort = int.Parse(value); break;
                case "easy": this.Easy = bool.Parse(value); break;
                case "timesync": this.TimeSync = bool.Parse(value); break;
                case "qml": this.QmlGui = bool.Parse(value); break;
                // Relative folder paths are resolved against the current working directory, not
                // the program folder used by the defaults.
                case "settings": this.SettingsFolder = Path.GetFullPath(value); break;
                case "snapshots": this.SnapshotsFolder = Path.GetFullPath(value); break;
                case "templates": this.TemplatesFolder = Path.GetFullPath(value); break;
                case "logs": this.LogsFolder = Path.GetFullPath(value); break;
                case "usb": this.UsbFolder = Path.GetFullPath(value); break;
                case "sd": this.SdFolder = Path.GetFullPath(value); break;
                // The update address is kept as written, without checks.
                case "update": this.UpdateAddress = value; break;
                // A later midi key replaces the whole list instead of adding to it.
                case "midi": this.MidiDevices = ParseMidiDevices(value); break;
                default: throw new ArgumentException("Unknown setting " + key);
            }
        }

        private static List<MidiDeviceData> ParseMidiDevices(string value)
        {
            List<MidiDeviceData> devices = new List<MidiDeviceData>();
            // Empty entries, for example from a trailing ';', are dropped before parsing.
            foreach (string entry in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                MidiDeviceData device = new MidiDeviceData() { Name = entry.Trim() };
                int colon = device.Name.LastIndexOf(':');
                int channel;
                // Only a numeric suffix after the last colon with text before it is read. "Desk
                // A:9" gives the name "Desk A" and channel 9. "Port:A" stays a whole name, and the
                // starting channel keeps its default.
                if (colon > 0 && int.TryParse(device.Name.Substring(colon + 1), out channel))
                {
                    device.Name = device.Name.Substring(0, colon).Trim();
                    device.StartingChannelID = channel;
                }
                devices.Add(device);
            }
            return devices;
        }

        private static IPEndPoint ParseEndPoint(string value)
        {
            // The last colon separates the port, so colons inside an IPv6 address stay in the host
            // part. The host must be an IP literal, and a value without a colon makes Substring
            // throw.
            int colon = value.LastIndexOf(':');
            return new IPEndPoint(IPAddress.Parse(value.Substring(0, colon)), int.Parse(value.Substring(colon + 1)));
        }
    }
}
