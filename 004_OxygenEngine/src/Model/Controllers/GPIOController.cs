/*
 * Keeps a mixer's general-purpose inputs and outputs in step with the engine's audio sources.
 * Sources are registered against input and output modes through AddSource and AddMicSource.
 * GPIStatusUpdate then turns raw input bits from the console into start/stop requests, talkback
 * flags and snapshot-load events. The Send*GPOCommand methods resolve a source or a mode to a
 * physical gate and drive it through SetEngineGpoValue, which filters repeats with a per-gate
 * cache and mirrors every accepted write into a numbered output table for control surfaces and
 * into a MixerGPIO object that SendProxyUpdate serializes to JSON on the settings. Most methods do
 * nothing until GPIOSettings is assigned, and the settings' events call back into the controller
 * when a slot's mode changes or when something asks which source owns a mode.
 */
using GalvoRo.Extensions;
using Newtonsoft.Json;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Logger;
using OxygenProxy.Models;
using OxygenUpdater;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace OxygenEngine.Model.Controllers
{
    public class GPIOController
    {
        #region -- Declarations --

        /// <summary>
        /// Settings whose slot properties hold the mode assigned to each physical input and output.
        /// Every update reads them, and the GPIOSettings property subscribes to their change and
        /// query events.
        /// </summary>
        private GPIOSettings gpioSetting;

        /// <summary>
        /// Last value written per output, keyed by gate number times ten plus sub-index. A write
        /// whose value matches the stored entry is dropped, so identical commands do not reach the
        /// engine again until ClearCache empties the map.
        /// </summary>
        private Dictionary<int, bool> dicGpioCache;

        /// <summary>
        /// Input states by position 1 to 20. GPIStatusUpdate uses them as the previous-state
        /// baseline for edge detection, and they are also the table pushed to surfaces and packed
        /// into GPIStatusAPI.
        /// </summary>
        private Dictionary<int, bool> dicGpiValues;
        /// <summary>
        /// Output states by position, filled only by SetEngineGpoValue and then pushed to surfaces
        /// and packed into GPOStatusAPI. Positions 1 to 16 hold the console gates, and mic gates
        /// are stored at their enum value plus eleven.
        /// </summary>
        private Dictionary<int, bool> dicGpoValues;

        /// <summary>
        /// Input-mode lookups filled by AddSource. Each mode maps to the first source registered
        /// for it. GetSourceFromGPIEnum checks them in the order toggle, talkback, on, off.
        /// </summary>
        private Dictionary<GPIMode, Source> gpiOnOffToggleSources;
        private Dictionary<GPIMode, Source> gpiOnSources;
        /// <summary>
        /// Unlike the other input maps, an off mode can belong to several sources, so one input can
        /// stop all of them at once.
        /// </summary>
        private Dictionary<GPIMode, List<Source>> gpiOffSources;
        private Dictionary<GPIMode, Source> gpiTbSources;

        /// <summary>
        /// Output-mode lookups that find the source behind a GPO slot: one map for on-air
        /// signalling and one for hook signalling. The first registration for a mode wins.
        /// </summary>
        private Dictionary<GPOMode, Source> gpoOnairSources;
        private Dictionary<GPOMode, Source> gpoHookSources;

        /// <summary>
        /// Microphone sources keyed by their mic gate. When a mic output is written, this map tells
        /// the engine and the surfaces which source the output belongs to.
        /// </summary>
        private Dictionary<GPOGate, SourceMicGPI> gpoMicSources;

        /// <summary>
        /// Structured per-entity GPI/GPO state that SendProxyUpdate serializes whole. Code reaches
        /// each entity through GetEntity, or through GetEntityGPIO using the entity's description
        /// text.
        /// </summary>
        private MixerGPIO mixerGpioValues = new MixerGPIO();

        #endregion -- Declarations --

        #region -- Event Handlers --

        /// <summary>
        /// Raised from GPIStatusUpdate with a 1-based snapshot number when an input that is
        /// assigned a snapshot mode turns on.
        /// </summary>
        public event SnapshotLoadRequestDelegate SnapshotLoadRequested;

        #endregion -- Event Handlers --

        #region -- Constructor --

        /// <summary>
        /// Creates empty source maps and fills the numbered input and output tables with false. The
        /// getters and GPIStatusUpdate read those tables with the indexer, which throws on a
        /// missing key, so every position has to exist before they run.
        /// </summary>
        public GPIOController()
        {
            gpiOnOffToggleSources = new Dictionary<GPIMode, Source>();
            gpiOnSources = new Dictionary<GPIMode, Source>();
            gpiOffSources = new Dictionary<GPIMode, List<Source>>();
            gpiTbSources = new Dictionary<GPIMode, Source>();
            gpoOnairSources = new Dictionary<GPOMode, Source>();
            gpoHookSources = new Dictionary<GPOMode, Source>();

            // The cache starts empty, so the first write to any gate is sent even when its value
            // is false.
            dicGpioCache = new Dictionary<int, bool>();
            dicGpoValues = new Dictionary<int, bool>();
            // Positions 1 to 24 start off. GetEngineGpoValue reads positions 1 to 8 directly, and
            // SetEngineGpoValue overwrites the positions it maps gates to.
            dicGpoValues.Add(1, false);
            dicGpoValues.Add(2, false);
            dicGpoValues.Add(3, false);
            dicGpoValues.Add(4, false);
            dicGpoValues.Add(5, false);
            dicGpoValues.Add(6, false);
            dicGpoValues.Add(7, false);
            dicGpoValues.Add(8, false);
            dicGpoValues.Add(9, false);
            dicGpoValues.Add(10, false);
            dicGpoValues.Add(11, false);
            dicGpoValues.Add(12, false);
            dicGpoValues.Add(13, false);
            dicGpoValues.Add(14, false);
            dicGpoValues.Add(15, false);
            dicGpoValues.Add(16, false);
            dicGpoValues.Add(17, false);
            dicGpoValues.Add(18, false);
            dicGpoValues.Add(19, false);
            dicGpoValues.Add(20, false);
            dicGpoValues.Add(21, false);
            dicGpoValues.Add(22, false);
            dicGpoValues.Add(23, false);
            dicGpoValues.Add(24, false);
            // Twenty input positions. GetEngineGpiValue reads all of them by indexer, and
            // GPIMicStatusUpdate writes only keys that already exist, so this range bounds both
            // methods.
            dicGpiValues = new Dictionary<int, bool>();
            dicGpiValues.Add(1, false);
            dicGpiValues.Add(2, false);
            dicGpiValues.Add(3, false);
            dicGpiValues.Add(4, false);
            dicGpiValues.Add(5, false);
            dicGpiValues.Add(6, false);
            dicGpiValues.Add(7, false);
            dicGpiValues.Add(8, false);
            dicGpiValues.Add(9, false);
            dicGpiValues.Add(10, false);
            dicGpiValues.Add(11, false);
            dicGpiValues.Add(12, false);
            dicGpiValues.Add(13, false);
            dicGpiValues.Add(14, false);
            dicGpiValues.Add(15, false);
            dicGpiValues.Add(16, false);
            dicGpiValues.Add(17, false);
            dicGpiValues.Add(18, false);
            dicGpiValues.Add(19, false);
            dicGpiValues.Add(20, false);

            gpoMicSources = new Dictionary<GPOGate, SourceMicGPI>();
        }

        #endregion -- Constructor --

        #region -- Setters & Getters --

        /// <summary>
        /// Assigning new settings moves the event subscriptions: handlers are detached from the
        /// previous instance before they are attached to the new one. Only the current settings can
        /// then trigger GPO resets or source queries here. Reassigning the same instance leaves
        /// exactly one subscription, and assigning null only detaches.
        /// </summary>
        public GPIOSettings GPIOSettings
        {
            get { return gpioSetting; }
            set
            {
                // Detaching first keeps a replaced settings object from still calling into this
                // controller, and keeps a reassigned instance from calling each handler twice.
                if (gpioSetting != null)
                {
                    gpioSetting.GpoValueChanging -= GpoSetting_GpoValueChanging;
                    gpioSetting.GpoValueChanged -= GpoSetting_GpoValueChanged;
                    gpioSetting.GpoSourceQueryRequest -= GpoSetting_GpoSourceQueryRequest;
                    gpioSetting.GpiSourceQueryRequest -= GpoSetting_GpiSourceQueryRequest;
                }
                gpioSetting = value;
                if (gpioSetting != null)
                {
                    gpioSetting.GpoValueChanging += GpoSetting_GpoValueChanging;
                    gpioSetting.GpoValueChanged += GpoSetting_GpoValueChanged;
                    gpioSetting.GpoSourceQueryRequest += GpoSetting_GpoSourceQueryRequest;
                    gpioSetting.GpiSourceQueryRequest += GpoSetting_GpiSourceQueryRequest;
                }
            }
        }

        /// <summary>
        /// Each convenience overload forwards to the next one, filling the roles it leaves out with
        /// GPOMode.none, GPIMode.none or null. Every registration therefore ends in the
        /// seven-argument version.
        /// </summary>
        public void AddSource(Source src, GPIMode gpiOnOffToggleMode, GPOMode gpoOnairMode)
        {
            AddSource(src, gpiOnOffToggleMode, gpoOnairMode, GPOMode.none);
        }

        public void AddSource(Source src, GPIMode gpiOnOffToggleMode, GPOMode gpoOnairMode, GPOMode gpoHookMode)
        {
            AddSource(src, gpiOnOffToggleMode, gpoOnairMode, gpoHookMode, GPIMode.none, null);
        }

        public void AddSource(Source src, GPIMode gpiOnOffToggleMode, GPOMode gpoOnairMode, GPOMode gpoHookMode, GPIMode gpiOnMode, List<GPIMode> gpiOffModes)
        {
            AddSource(src, gpiOnOffToggleMode, gpoOnairMode, gpoHookMode, gpiOnMode, gpiOffModes, GPIMode.none);
        }

        /// <summary>
        /// Registers one source under each role that has a mode. A role given none is skipped. In
        /// the single-source maps a mode that is already taken keeps its first source, and the
        /// later call is ignored without any error. Nothing in this controller removes entries, so
        /// a mode keeps that source for the controller's lifetime.
        /// </summary>
        public void AddSource(Source src, GPIMode gpiOnOffToggleMode, GPOMode gpoOnairMode, GPOMode gpoHookMode, GPIMode gpiOnMode, List<GPIMode> gpiOffModes, GPIMode gpiTbMode)
        {
            if (!gpiOnOffToggleSources.ContainsKey(gpiOnOffToggleMode) && gpiOnOffToggleMode != GPIMode.none)
                gpiOnOffToggleSources.Add(gpiOnOffToggleMode, src);

            if (!gpiOnSources.ContainsKey(gpiOnMode) && gpiOnMode != GPIMode.none)
                gpiOnSources.Add(gpiOnMode, src);

            // Off modes accumulate. A source listed under an off mode that already exists is
            // appended to it, so listing the same mode twice, or registering the same source
            // twice, adds that source twice.
            if (gpiOffModes != null)
            {
                foreach (var item in gpiOffModes)
                {
                    if (item == GPIMode.none) continue;

                    if (!gpiOffSources.ContainsKey(item))
                        gpiOffSources.Add(item, new List<Source> { src });
                    else
                        gpiOffSources[item].Add(src);
                }
            }

            if (!gpoOnairSources.ContainsKey(gpoOnairMode) && gpoOnairMode != GPOMode.none)
                gpoOnairSources.Add(gpoOnairMode, src);

            if (!gpoHookSources.ContainsKey(gpoHookMode) && gpoHookMode != GPOMode.none)
                gpoHookSources.Add(gpoHookMode, src);

            if (!gpiTbSources.ContainsKey(gpiTbMode) && gpiTbMode != GPIMode.none)
                gpiTbSources.Add(gpiTbMode, src);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the gate already has a source, so each mic
        /// gate can be registered only once.
        /// </summary>
        public void AddMicSource(SourceMicGPI source, GPOGate gate)
        {
            gpoMicSources.Add(gate, source);
        }

        /// <summary>
        /// Pushes both numbered tables to a single surface by method name. The update paths further
        /// down call InvokeMethod without a surface argument.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetCustomGPIStatus", dicGpiValues);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCustomGPOStatus", dicGpoValues);
        }

        #endregion -- Setters & Getters --

        #region -- Console Communication Handlers --

        /// <summary>
        /// Entry point for raw input bits from the console. It maps list positions to the six
        /// board-1 inputs and the six board-2 inputs, then resolves each input's mode to sources
        /// through SetGpiState. It applies the merged per-source states, and finally compares every
        /// input with dicGpiValues to record edges and choose a snapshot. If anything moved, it
        /// refreshes surfaces, the API fields and the proxy JSON. It returns at once when the
        /// settings or the list are null.
        /// </summary>
        internal void GPIStatusUpdate(List<bool> statusList)
        {
            if (GPIOSettings == null) return;

            if (statusList == null) return;

            //if is Mixer5000, change statusList bool positions
            if (SystemHelper.MixerVersion.IsProductCompatible(Product._5000))
            {
                // On a 5000-compatible mixer, a list longer than nine items is reordered into the
                // twelve-slot layout below, with zero-based slots 4 and 10 forced false. Example:
                // [a0..a9] becomes [a0,a3,a1,a2,false,a4,a5,a8,a6,a7,false,a9]. The board-2 count
                // test below then passes, and a9 lands on board-2 input 3b. Shorter lists are used
                // unchanged.
                if (statusList.Count > 9)
                {
                    statusList = new List<bool>
                {
                    statusList[0],
                    statusList[3],
                    statusList[1],
                    statusList[2],
                    false,
                    statusList[4],
                    statusList[5],
                    statusList[8],
                    statusList[6],
                    statusList[7],
                    false,
                    statusList[9]
                };
                }
            }

            // Gathers, for each source, one status per mode category from every input that maps to
            // it. A source driven by several inputs is then decided once, after all inputs have
            // been seen.
            Dictionary<Source, List<GPIOSourceStatus>> dicGpiState = new Dictionary<Source, List<GPIOSourceStatus>>();

            bool gpi1a = false;
            bool gpi1b = false;
            bool gpi2a = false;
            bool gpi2b = false;
            bool gpi3a = false;
            bool gpi3b = false;

            bool gpi1a_2 = false;
            bool gpi1b_2 = false;
            bool gpi2a_2 = false;
            bool gpi2b_2 = false;
            bool gpi3a_2 = false;
            bool gpi3b_2 = false;

            // Inputs missing from a short list stay false. Fewer than four items leaves every
            // input false, four or five items fill only 1a to 2b, and board 2 needs at least
            // twelve items. Example: a six-item list sets 1a through 3b and leaves every board-2
            // input false.
            if (statusList.Count > 3)
            {
                gpi1a = statusList[0];
                gpi1b = statusList[1];
                gpi2a = statusList[2];
                gpi2b = statusList[3];
            }

            if (statusList.Count > 5)
            {
                gpi3a = statusList[4];
                gpi3b = statusList[5];
            }

            if (statusList.Count > 11)
            {
                gpi1a_2 = statusList[6];
                gpi1b_2 = statusList[7];
                gpi2a_2 = statusList[8];
                gpi2b_2 = statusList[9];
                gpi3a_2 = statusList[10];
                gpi3b_2 = statusList[11];
            }

            // Board-1 inputs 1 and 2 exist in every settings type. Input 3 and the board-2 inputs
            // are read only when the settings object is the matching subtype, so otherwise their
            // bits do not reach any source.
            SetGpiState(dicGpiState, GPIOSettings.GPI1_a, gpi1a);
            SetGpiState(dicGpiState, GPIOSettings.GPI1_b, gpi1b);
            SetGpiState(dicGpiState, GPIOSettings.GPI2_a, gpi2a);
            SetGpiState(dicGpiState, GPIOSettings.GPI2_b, gpi2b);

            if (GPIOSettings is GPIOSettings1000 gpiOS1000)
            {
                SetGpiState(dicGpiState, gpiOS1000.GPI3_a, gpi3a);
                SetGpiState(dicGpiState, gpiOS1000.GPI3_b, gpi3b);
            }

            if (GPIOSettings is GPIOSettings3000plus gpiOS3000)
            {
                SetGpiState(dicGpiState, gpiOS3000.GPI1_a_board2, gpi1a_2);
                SetGpiState(dicGpiState, gpiOS3000.GPI1_b_board2, gpi1b_2);
                SetGpiState(dicGpiState, gpiOS3000.GPI2_a_board2, gpi2a_2);
                SetGpiState(dicGpiState, gpiOS3000.GPI2_b_board2, gpi2b_2);
                SetGpiState(dicGpiState, gpiOS3000.GPI3_a_board2, gpi3a_2);
                SetGpiState(dicGpiState, gpiOS3000.GPI3_b_board2, gpi3b_2);
            }

            // Applies each source's merged statuses. SetGpiState keeps at most one status per
            // category, so every flag below comes from a single merged entry.
            foreach (KeyValuePair<Source, List<GPIOSourceStatus>> keyStatus in dicGpiState)
            {
                bool tbEnable = false;
                bool onoffEnable = false;
                bool onEnable = false;
                bool offEnable = false;

                foreach (GPIOSourceStatus status in keyStatus.Value)
                {
                    // A status whose category matches none of these four, such as onair or hook,
                    // is ignored here.
                    if (status.Category == GPIOModeCategory.tb)
                        tbEnable = status.On;
                    else if (status.Category == GPIOModeCategory.on_off)
                        onoffEnable = status.On;
                    else if (status.Category == GPIOModeCategory.on)
                        onEnable = status.On;
                    else if (status.Category == GPIOModeCategory.off)
                        offEnable = status.On;
                }

                // Talkback-mode inputs affect only SourceMonoGPI sources, which carry them in
                // their second GPI flag. The tb state is dropped for every other source type.
                if (keyStatus.Key is SourceMonoGPI gpiMon)
                    gpiMon.GPI2 = tbEnable;

                // An on or off request replaces the toggle behaviour for this pass. Off wins when
                // both are set. A single start or stop request is fired, with true as its second
                // argument in both cases.
                if (onEnable || offEnable)
                {
                    if (offEnable)
                        keyStatus.Key.FireOnStartChangeRequest(false, true);
                    else
                        keyStatus.Key.FireOnStartChangeRequest(true, true);

                    // Clearing the toggle state means the flag written below is false, so the same
                    // source is not also switched on through its toggle path.
                    onoffEnable = false;
                }

                // The toggle state goes to GPI1 on SourceMonoGPI sources and to GPIInstantStatus
                // on all other sources.
                if (keyStatus.Key is SourceMonoGPI gpiMono)
                    gpiMono.GPI1 = onoffEnable;
                else
                    keyStatus.Key.GPIInstantStatus = onoffEnable;
            }

            // snapshotIndex stays 0 unless an input turns on while it holds a snapshot mode. When
            // several inputs do so in one pass, the last one checked wins: if 1a and 2b both rise,
            // 2b's snapshot is loaded.
            int snapshotIndex = 0;
            bool locationGpioChanged = false;

            #region -- Save Cache Values / Snapshot Load --

            // Each block below compares the new bit with the stored one, so only edges count. A
            // rising edge can choose a snapshot, and either edge updates the mixer entity and
            // marks a change. The stored value is overwritten afterwards whether or not it
            // changed.
            if (dicGpiValues[1] != gpi1a)
            {
                if (gpi1a)
                    snapshotIndex = GetSnapshotIndexFromGPIEnum(GPIOSettings.GPI1_a);

                // Board-1 bits land in different MixerGPIO slots depending on the model. On
                // 1000-compatible mixers, 1a, 1b, 2a and 2b go to External 1 slots 1 to 4. On
                // other mixers, 1a goes to Telco 1 slot 1, 2a and 2b go to External 1 slots 1 and
                // 2, 1b goes to slot 3, and 3b goes to slot 4.
                if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                    mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPI[1] = gpi1a;
                else
                    mixerGpioValues.GetEntity(mixerGpioValues.Telco, 1).GPI[1] = gpi1a;

                locationGpioChanged = true;
            }
            // Stored after the comparison so that the next status list is judged against this one.
            dicGpiValues[1] = gpi1a;

            if (dicGpiValues[2] != gpi1b)
            {
                if (gpi1b)
                    snapshotIndex = GetSnapshotIndexFromGPIEnum(GPIOSettings.GPI1_b);

                if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                    mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPI[2] = gpi1b;
                else
                    mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPI[3] = gpi1b;

                locationGpioChanged = true;
            }
            dicGpiValues[2] = gpi1b;

            if (dicGpiValues[3] != gpi2a)
            {
                if (gpi2a)
                    snapshotIndex = GetSnapshotIndexFromGPIEnum(GPIOSettings.GPI2_a);

                if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                    mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPI[3] = gpi2a;
                else
                    mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPI[1] = gpi2a;

                locationGpioChanged = true;
            }
            dicGpiValues[3] = gpi2a;

            if (dicGpiValues[4] != gpi2b)
            {
                if (gpi2b)
                    snapshotIndex = GetSnapshotIndexFromGPIEnum(GPIOSettings.GPI2_b);

                if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                    mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPI[4] = gpi2b;
                else
                    mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPI[2] = gpi2b;

                locationGpioChanged = true;
            }
            dicGpiValues[4] = gpi2b;

            // A change on input 3a updates the table and the change flag but no MixerGPIO slot.
            if (dicGpiValues[5] != gpi3a)
            {
                if (gpi3a && GPIOSettings is GPIOSettings1000 gpioSettings1000)
                    snapshotIndex = GetSnapshotIndexFromGPIEnum(gpioSettings1000.GPI3_a);

                locationGpioChanged = true;
            }
            dicGpiValues[5] = gpi3a;

            if (dicGpiValues[6] != gpi3b)
            {
                if (gpi3b && GPIOSettings is GPIOSettings1000 gpioSettings1000)
                    snapshotIndex = GetSnapshotIndexFromGPIEnum(gpioSettings1000.GPI3_b);

                if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                    mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPI[4] = gpi3b;

                locationGpioChanged = true;
            }
            dicGpiValues[6] = gpi3b;

            // Board-2 positions 7 to 12 are compared and stored only for 3000plus settings. On
            // other settings these keys keep whatever GPIMicStatusUpdate last wrote there.
            if (GPIOSettings is GPIOSettings3000plus gpioSettings3000)
            {
                if (dicGpiValues[7] != gpi1a_2)
                {
                    if (gpi1a_2)
                        snapshotIndex = GetSnapshotIndexFromGPIEnum(gpioSettings3000.GPI1_a_board2);

                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.Telco, 2).GPI[1] = gpi1a_2;

                    locationGpioChanged = true;
                }
                dicGpiValues[7] = gpi1a_2;

                if (dicGpiValues[8] != gpi1b_2)
                {
                    if (gpi1b_2)
                        snapshotIndex = GetSnapshotIndexFromGPIEnum(gpioSettings3000.GPI1_b_board2);

                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 2).GPI[3] = gpi1b_2;

                    locationGpioChanged = true;
                }
                dicGpiValues[8] = gpi1b_2;

                if (dicGpiValues[9] != gpi2a_2)
                {
                    if (gpi2a_2)
                        snapshotIndex = GetSnapshotIndexFromGPIEnum(gpioSettings3000.GPI2_a_board2);

                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 2).GPI[1] = gpi2a_2;

                    locationGpioChanged = true;
                }
                dicGpiValues[9] = gpi2a_2;

                if (dicGpiValues[10] != gpi2b_2)
                {
                    if (gpi2b_2)
                        snapshotIndex = GetSnapshotIndexFromGPIEnum(gpioSettings3000.GPI2_b_board2);

                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 2).GPI[2] = gpi2b_2;

                    locationGpioChanged = true;
                }
                dicGpiValues[10] = gpi2b_2;

                if (dicGpiValues[11] != gpi3a_2)
                {
                    if (gpi3a_2)
                        snapshotIndex = GetSnapshotIndexFromGPIEnum(gpioSettings3000.GPI3_a_board2);

                    locationGpioChanged = true;
                }
                dicGpiValues[11] = gpi3a_2;

                if (dicGpiValues[12] != gpi3b_2)
                {
                    if (gpi3b_2)
                        snapshotIndex = GetSnapshotIndexFromGPIEnum(gpioSettings3000.GPI3_b_board2);

                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 2).GPI[4] = gpi3b_2;

                    locationGpioChanged = true;
                }
                dicGpiValues[12] = gpi3b_2;
            }

            // Surfaces, the log, the API fields and the proxy JSON are refreshed only when at
            // least one stored input changed. A repeated identical status list therefore costs
            // only the source pass above.
            if (locationGpioChanged)
            {
                SurfaceManager.Instance.InvokeMethod("SetCustomGPIStatus", dicGpiValues);

                // The log line reports board-1 inputs only, even when the change was on board 2.
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.Info,
                    $"External GPI status change: 1a={gpi1a} 1b={gpi1b} 2a={gpi2a} 2b={gpi2b} 3a={gpi3a} 3b={gpi3b}");

                // GPIStatusAPI packs the whole input table into a bitmask, with bit n for position
                // n; see SerializeDictionaryToInteger.
                if (gpioSetting != null)
                    gpioSetting.GPIStatusAPI = SerializeDictionaryToInteger(dicGpiValues);

                // The snapshot event fires after the new input state has been stored and
                // published, and only in a pass where something changed.
                if (snapshotIndex > 0)
                    SnapshotLoadRequested?.Invoke(snapshotIndex);

                SendProxyUpdate();
            }

            #endregion -- Save Cache Values / Snapshot Load --
        }

        /// <summary>
        /// Records a microphone's GPI bit in the MixerGPIO mic entity and refreshes the proxy JSON.
        /// For mic gates 2, 3, 7 and 8 it also copies the bit into the numbered input table. Mics 4
        /// to 6 stop after the proxy update, and any other gate returns before anything is written.
        /// Surfaces are not refreshed here.
        /// </summary>
        internal void GPIMicStatusUpdate(SourceMicGPI sourceMicGPI, int index, bool value)
        {
            if (sourceMicGPI == null) return;

            // -1 marks a mic that has no numbered input position.
            int gpiIndex = -1;

            if (sourceMicGPI.GPOGate == GPOGate.mic2)
            {
                gpiIndex = 7;
                mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 2).GPI[index] = value;
            }
            else if (sourceMicGPI.GPOGate == GPOGate.mic3)
            {
                gpiIndex = 9;
                mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 3).GPI[index] = value;
            }
            else if (sourceMicGPI.GPOGate == GPOGate.mic4)
                mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 4).GPI[index] = value;
            else if (sourceMicGPI.GPOGate == GPOGate.mic5)
                mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 5).GPI[index] = value;
            else if (sourceMicGPI.GPOGate == GPOGate.mic6)
                mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 6).GPI[index] = value;
            else if (sourceMicGPI.GPOGate == GPOGate.mic7)
            {
                gpiIndex = 11;
                mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 7).GPI[index] = value;
            }
            else if (sourceMicGPI.GPOGate == GPOGate.mic8)
            {
                gpiIndex = 13;
                mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 8).GPI[index] = value;
            }
            else
                return;

            // The proxy JSON is refreshed for every recognised mic gate, before the numbered table
            // is touched.
            SendProxyUpdate();

            if (gpiIndex < 0) return;

            // Sub-index 2 takes the second position of the pair, and 3000plus settings shift the
            // pair past the six board-2 inputs. Example: mic3 with index 2 on 3000plus settings
            // gives 9 + 1 + 6 = 16. The highest result, 20 for mic8, is also the highest key in
            // the table.
            if (index == 2) gpiIndex++;

            if (GPIOSettings is GPIOSettings3000plus gpioSettings3000) gpiIndex += 6;

            // A position outside the pre-filled keys is dropped rather than added to the table.
            if (!dicGpiValues.ContainsKey(gpiIndex)) return;

            dicGpiValues[gpiIndex] = value;
        }

        /// <summary>
        /// Flips the active source's GPO flag and drives that source's hook output to the new
        /// value. Nothing happens until settings are assigned.
        /// </summary>
        internal void F1Press(Source activeSource)
        {
            if (GPIOSettings == null) return;

            activeSource.GPOStatus = !activeSource.GPOStatus;

            SendHookGPOCommand(activeSource, activeSource.GPOStatus);
        }

        #endregion -- Console Communication Handlers --

        #region -- Engine Communication Handlers --

        /// <summary>
        /// Finds the output slot whose on-air mode is registered to this source and drives it. The
        /// shared slots are tried first in the order shown, and the first match ends that chain.
        /// The model-specific slots are tried only when no shared slot matched. A source with no
        /// on-air mapping sends nothing.
        /// </summary>
        public void SendOnairGPOCommand(Source activeSource, bool value)
        {
            if (activeSource == null) return;

            if (GPIOSettings == null) return;

            if (activeSource == GetOnairSourceFromGPOEnum(GPIOSettings.GPO1_a))
                SendGPOCommand(GPIOSettings.GPO1_a, value);
            else if (activeSource == GetOnairSourceFromGPOEnum(GPIOSettings.GPO1_b))
                SendGPOCommand(GPIOSettings.GPO1_b, value);
            else if (activeSource == GetOnairSourceFromGPOEnum(GPIOSettings.GPO2_a))
                SendGPOCommand(GPIOSettings.GPO2_a, value);
            else if (activeSource == GetOnairSourceFromGPOEnum(GPIOSettings.GPO2_b))
                SendGPOCommand(GPIOSettings.GPO2_b, value);
            else if (activeSource == GetOnairSourceFromGPOEnum(GPIOSettings.GPOStudio))
                SendGPOCommand(GPIOSettings.GPOStudio, value);
            else if (activeSource == GetOnairSourceFromGPOEnum(GPIOSettings.GPOGuest))
                SendGPOCommand(GPIOSettings.GPOGuest, value);
            else
            {
                if (GPIOSettings is GPIOSettings1000 gpioSettings1000)
                {
                    if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings1000.GPO3_a))
                        SendGPOCommand(gpioSettings1000.GPO3_a, value);
                    else if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings1000.GPO3_b))
                        SendGPOCommand(gpioSettings1000.GPO3_b, value);
                }
                if (GPIOSettings is GPIOSettings3000plus gpioSettings3000)
                {
                    if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings3000.GPO1_a_board2))
                        SendGPOCommand(gpioSettings3000.GPO1_a_board2, value);
                    else if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings3000.GPO2_a_board2))
                        SendGPOCommand(gpioSettings3000.GPO2_a_board2, value);
                    else if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings3000.GPO2_b_board2))
                        SendGPOCommand(gpioSettings3000.GPO2_b_board2, value);
                    else if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings3000.GPOStudio_board2))
                        SendGPOCommand(gpioSettings3000.GPOStudio_board2, value);
                    else if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings3000.GPOGuest_board2))
                        SendGPOCommand(gpioSettings3000.GPOGuest_board2, value);
                    else if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings3000.GPO3_a_board2))
                        SendGPOCommand(gpioSettings3000.GPO3_a_board2, value);
                    else if (activeSource == GetOnairSourceFromGPOEnum(gpioSettings3000.GPO3_b_board2))
                        SendGPOCommand(gpioSettings3000.GPO3_b_board2, value);
                }
            }
        }

        /// <summary>
        /// Drives the output slot mapped to this source for hook signalling. Unlike the on-air
        /// version, the model-specific chains run even when a shared slot matched. A source
        /// registered under hook modes in both a shared slot and a model slot therefore drives
        /// both.
        /// </summary>
        public void SendHookGPOCommand(Source activeSource, bool value)
        {
            if (activeSource == null) return;

            if (GPIOSettings == null) return;

            if (activeSource == GetHookSourceFromGPOEnum(GPIOSettings.GPO1_a))
                SendGPOCommand(GPIOSettings.GPO1_a, value);
            else if (activeSource == GetHookSourceFromGPOEnum(GPIOSettings.GPO1_b))
                SendGPOCommand(GPIOSettings.GPO1_b, value);
            else if (activeSource == GetHookSourceFromGPOEnum(GPIOSettings.GPO2_a))
                SendGPOCommand(GPIOSettings.GPO2_a, value);
            else if (activeSource == GetHookSourceFromGPOEnum(GPIOSettings.GPO2_b))
                SendGPOCommand(GPIOSettings.GPO2_b, value);
            else if (activeSource == GetHookSourceFromGPOEnum(GPIOSettings.GPOStudio))
                SendGPOCommand(GPIOSettings.GPOStudio, value);
            else if (activeSource == GetHookSourceFromGPOEnum(GPIOSettings.GPOGuest))
                SendGPOCommand(GPIOSettings.GPOGuest, value);

            if (GPIOSettings is GPIOSettings1000 gpioSettings1000)
            {
                if (activeSource == GetHookSourceFromGPOEnum(gpioSettings1000.GPO3_a))
                    SendGPOCommand(gpioSettings1000.GPO3_a, value);
                else if (activeSource == GetHookSourceFromGPOEnum(gpioSettings1000.GPO3_b))
                    SendGPOCommand(gpioSettings1000.GPO3_b, value);
            }
            if (GPIOSettings is GPIOSettings3000plus gpioSettings3000)
            {
                if (activeSource == GetHookSourceFromGPOEnum(gpioSettings3000.GPO1_a_board2))
                    SendGPOCommand(gpioSettings3000.GPO1_a_board2, value);
                else if (activeSource == GetHookSourceFromGPOEnum(gpioSettings3000.GPO2_a_board2))
                    SendGPOCommand(gpioSettings3000.GPO2_a_board2, value);
                else if (activeSource == GetHookSourceFromGPOEnum(gpioSettings3000.GPO2_b_board2))
                    SendGPOCommand(gpioSettings3000.GPO2_b_board2, value);
                else if (activeSource == GetHookSourceFromGPOEnum(gpioSettings3000.GPOStudio_board2))
                    SendGPOCommand(gpioSettings3000.GPOStudio_board2, value);
                else if (activeSource == GetHookSourceFromGPOEnum(gpioSettings3000.GPOGuest_board2))
                    SendGPOCommand(gpioSettings3000.GPOGuest_board2, value);
                else if (activeSource == GetHookSourceFromGPOEnum(gpioSettings3000.GPO3_a_board2))
                    SendGPOCommand(gpioSettings3000.GPO3_a_board2, value);
                else if (activeSource == GetHookSourceFromGPOEnum(gpioSettings3000.GPO3_b_board2))
                    SendGPOCommand(gpioSettings3000.GPO3_b_board2, value);
            }
        }

        /// <summary>
        /// Drives every physical gate whose slot currently holds this mode. Each test is a separate
        /// if, so several slots that share a mode are all driven. Example: with GPO1_a and GPO2_a
        /// both set to cr_onair, gpo1 sub 1 and gpo2 sub 1 are both written. The method needs an
        /// engine instance and settings, and SetEngineGpoValue additionally needs the engine to
        /// implement IOxygenEngine.
        /// </summary>
        public void SendGPOCommand(GPOMode gpoMode, bool value)
        {
            if (AbstractEngine.Instance == null) return;

            if (GPIOSettings == null) return;

            if (gpoMode == GPIOSettings.GPO1_a)
                SetEngineGpoValue(GPOGate.gpo1, 1, value);
            if (gpoMode == GPIOSettings.GPO1_b)
                SetEngineGpoValue(GPOGate.gpo1, 2, value);
            if (gpoMode == GPIOSettings.GPO2_a)
                SetEngineGpoValue(GPOGate.gpo2, 1, value);
            if (gpoMode == GPIOSettings.GPO2_b)
                SetEngineGpoValue(GPOGate.gpo2, 2, value);
            if (gpoMode == GPIOSettings.GPOGuest)
                SetEngineGpoValue(GPOGate.guest, 1, value);
            if (gpoMode == GPIOSettings.GPOStudio)
                SetEngineGpoValue(GPOGate.studio, 1, value);

            if (GPIOSettings is GPIOSettings1000 gpioSettings1000)
            {
                if (gpoMode == gpioSettings1000.GPO3_a)
                    SetEngineGpoValue(GPOGate.gpo3, 1, value);
                if (gpoMode == gpioSettings1000.GPO3_b)
                    SetEngineGpoValue(GPOGate.gpo3, 2, value);
            }
            if (GPIOSettings is GPIOSettings3000plus gpioSettings3000)
            {
                if (gpoMode == gpioSettings3000.GPO1_a_board2)
                    SetEngineGpoValue(GPOGate.gpo1_2, 1, value);
                if (gpoMode == gpioSettings3000.GPO2_a_board2)
                    SetEngineGpoValue(GPOGate.gpo2_2, 1, value);
                if (gpoMode == gpioSettings3000.GPO2_b_board2)
                    SetEngineGpoValue(GPOGate.gpo2_2, 2, value);
                if (gpoMode == gpioSettings3000.GPOGuest_board2)
                    SetEngineGpoValue(GPOGate.guest_2, 1, value);
                if (gpoMode == gpioSettings3000.GPOStudio_board2)
                    SetEngineGpoValue(GPOGate.studio_2, 1, value);
                if (gpoMode == gpioSettings3000.GPO3_a_board2)
                    SetEngineGpoValue(GPOGate.gpo3_2, 1, value);
                if (gpoMode == gpioSettings3000.GPO3_b_board2)
                    SetEngineGpoValue(GPOGate.gpo3_2, 2, value);
            }
        }

        #endregion -- Engine Communication Handlers --

        #region -- Proxy --

        /// <summary>
        /// Empties the output cache, so the next write to each gate is sent to the engine even if
        /// it matches the last value sent.
        /// </summary>
        public void ClearCache()
        {
            dicGpioCache.Clear();
        }

        #endregion -- Proxy --

        #region -- Private Events Handlers --

        /// <summary>
        /// Handler for the settings' GpoValueChanging event, which turns off whatever the old mode
        /// drove. For the two on-air modes it goes through SendGPOCommand, which matches slots by
        /// the mode they hold when the event is raised. Any other old mode is resolved to its hook
        /// source, and that source's hook outputs are switched off. An old mode with no hook source
        /// resolves to null, and SendHookGPOCommand ignores it.
        /// </summary>
        private void GpoSetting_GpoValueChanging(GPOMode oldValue, GPOMode newValue)
        {
            //Reset gpo modes source
            if (oldValue == GPOMode.cr_onair || oldValue == GPOMode.st_onair)
            {
                SendGPOCommand(oldValue, false);
            }
            else
            {
                Source source = GetHookSourceFromGPOEnum(oldValue);
                SendHookGPOCommand(source, false);
            }
        }

        #endregion -- Private Events Handlers --

        #region -- Private Methods --

        /// <summary>
        /// Resolves an input mode to sources and reports which role matched, checking toggle,
        /// talkback, on and then off. A mode present in several maps takes the first match. It
        /// returns null when no map has the mode, leaving the category at on_off. For off modes it
        /// returns the stored list itself, not a copy.
        /// </summary>
        private List<Source> GetSourceFromGPIEnum(GPIMode gpi, out GPIOModeCategory category)
        {
            category = GPIOModeCategory.on_off;

            List<Source> sources;

            if (gpiOnOffToggleSources.TryGetValue(gpi, out Source src))
                sources = new List<Source> { src };
            else if (gpiTbSources.TryGetValue(gpi, out src))
            {
                sources = new List<Source> { src };
                category = GPIOModeCategory.tb;
            }
            else if (gpiOnSources.TryGetValue(gpi, out src))
            {
                sources = new List<Source> { src };
                category = GPIOModeCategory.on;
            }
            else if (gpiOffSources.TryGetValue(gpi, out sources))
                category = GPIOModeCategory.off;

            return sources;
        }

        /// <summary>
        /// Converts a snapshot mode to a 1-based number by its offset from snpst1. Example: a mode
        /// three steps above snpst1 gives 4. Any mode outside snpst1..snpst10 gives 0, which
        /// callers treat as no snapshot.
        /// </summary>
        private int GetSnapshotIndexFromGPIEnum(GPIMode gpi)
        {
            if (gpi >= GPIMode.snpst1 && gpi <= GPIMode.snpst10)
                return (int)(gpi - GPIMode.snpst1 + 1);
            else
                return 0;
        }

        /// <summary>
        /// Returns the source registered for this hook mode, or null. The Send methods compare this
        /// result with a source they have already checked is not null, so an unmapped slot never
        /// matches.
        /// </summary>
        private Source GetHookSourceFromGPOEnum(GPOMode gpo)
        {
            if (!gpoHookSources.TryGetValue(gpo, out Source source))
                return null;

            return source;
        }

        /// <summary>
        /// On-air counterpart of the lookup above, with the same null result for an unmapped mode.
        /// </summary>
        private Source GetOnairSourceFromGPOEnum(GPOMode gpo)
        {
            if (!gpoOnairSources.TryGetValue(gpo, out Source source))
                return null;

            return source;
        }

        /// <summary>
        /// Adds one input's state to every source its mode resolves to, merging per category with
        /// OR. Once any input of a category is on for a source, later inputs of that category
        /// cannot clear it. Example: for a source toggled by both 1a and 2a, with 1a on and 2a off,
        /// on_off ends true whatever the call order.
        /// </summary>
        private void SetGpiState(Dictionary<Source, List<GPIOSourceStatus>> dicGpiState, GPIMode srcMode, bool on)
        {
            GPIOModeCategory category = GPIOModeCategory.on_off;
            List<Source> srcs = GetSourceFromGPIEnum(srcMode, out category);

            if (srcs == null) return;

            foreach (var src in srcs)
            {
                if (!dicGpiState.ContainsKey(src))
                    dicGpiState[src] = new List<GPIOSourceStatus> { };

                //aux GPIpos states to avoid wrong [off > on > off] status on on_off mode
                var color = dicGpiState[src].FirstOrDefault(x => x.Category == category);
                if (color != null)
                {
                    // An existing true status is kept; a false one takes the new value.
                    if (color.On) continue;
                    color.On = on;
                }
                else
                    dicGpiState[src].Add(new GPIOSourceStatus { Category = category, On = on });
            }
        }

        /// <summary>
        /// Handler for the settings' GpoValueChanged event. It acts only when the new mode is
        /// always_on or always_off, and then it re-applies every static slot, not only the one that
        /// changed. All always_off slots are driven false first, then all always_on slots true. The
        /// cache skips gates that already hold the value.
        /// </summary>
        private void GpoSetting_GpoValueChanged(GPOMode oldValue, GPOMode newValue)
        {
            //If gpo always on/off mode changes from a gpo to a static gpo mode (always on/off)
            //then need to clear old gpo value if new value is always on/off
            if (newValue != GPOMode.always_on && newValue != GPOMode.always_off)
                return;

            if (GPIOSettings.GPO1_a == GPOMode.always_off)
                SetEngineGpoValue(GPOGate.gpo1, 1, false);
            if (GPIOSettings.GPO1_b == GPOMode.always_off)
                SetEngineGpoValue(GPOGate.gpo1, 2, false);
            if (GPIOSettings.GPO2_a == GPOMode.always_off)
                SetEngineGpoValue(GPOGate.gpo2, 1, false);
            if (GPIOSettings.GPO2_b == GPOMode.always_off)
                SetEngineGpoValue(GPOGate.gpo2, 2, false);
            GPIOSettings1000 gpioSettings1000 = GPIOSettings as GPIOSettings1000;
            if (gpioSettings1000 != null)
            {
                if (gpioSettings1000.GPO3_a == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.gpo3, 1, false);
                if (gpioSettings1000.GPO3_b == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.gpo3, 2, false);
            }
            if (GPIOSettings.GPOGuest == GPOMode.always_off)
                SetEngineGpoValue(GPOGate.guest, 1, false);
            if (GPIOSettings.GPOStudio == GPOMode.always_off)
                SetEngineGpoValue(GPOGate.studio, 1, false);
            GPIOSettings3000plus gpioSettings3000 = GPIOSettings as GPIOSettings3000plus;
            if (gpioSettings3000 != null)
            {
                if (gpioSettings3000.GPO1_a_board2 == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.gpo1_2, 1, false);
                if (gpioSettings3000.GPO2_a_board2 == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.gpo2_2, 1, false);
                if (gpioSettings3000.GPO2_b_board2 == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.gpo2_2, 2, false);
                if (gpioSettings3000.GPO3_a_board2 == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.gpo3_2, 1, false);
                if (gpioSettings3000.GPO3_b_board2 == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.gpo3_2, 2, false);
                if (gpioSettings3000.GPOGuest_board2 == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.guest_2, 1, false);
                if (gpioSettings3000.GPOStudio_board2 == GPOMode.always_off)
                    SetEngineGpoValue(GPOGate.studio_2, 1, false);
            }

            if (GPIOSettings.GPO1_a == GPOMode.always_on)
                SetEngineGpoValue(GPOGate.gpo1, 1, true);
            if (GPIOSettings.GPO1_b == GPOMode.always_on)
                SetEngineGpoValue(GPOGate.gpo1, 2, true);
            if (GPIOSettings.GPO2_a == GPOMode.always_on)
                SetEngineGpoValue(GPOGate.gpo2, 1, true);
            if (GPIOSettings.GPO2_b == GPOMode.always_on)
                SetEngineGpoValue(GPOGate.gpo2, 2, true);
            if (gpioSettings1000 != null)
            {
                if (gpioSettings1000.GPO3_a == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.gpo3, 1, true);
                if (gpioSettings1000.GPO3_b == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.gpo3, 2, true);
            }
            if (GPIOSettings.GPOGuest == GPOMode.always_on)
                SetEngineGpoValue(GPOGate.guest, 1, true);
            if (GPIOSettings.GPOStudio == GPOMode.always_on)
                SetEngineGpoValue(GPOGate.studio, 1, true);
            if (gpioSettings3000 != null)
            {
                if (gpioSettings3000.GPO1_a_board2 == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.gpo1_2, 1, true);
                if (gpioSettings3000.GPO2_a_board2 == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.gpo2_2, 1, true);
                if (gpioSettings3000.GPO2_b_board2 == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.gpo2_2, 2, true);
                if (gpioSettings3000.GPO3_a_board2 == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.gpo3_2, 1, true);
                if (gpioSettings3000.GPO3_b_board2 == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.gpo3_2, 2, true);
                if (gpioSettings3000.GPOGuest_board2 == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.guest_2, 1, true);
                if (gpioSettings3000.GPOStudio_board2 == GPOMode.always_on)
                    SetEngineGpoValue(GPOGate.studio_2, 1, true);
            }
        }

        /// <summary>
        /// Translates a textual entity address into a gate and sub-index and writes it. EXT
        /// addresses depend on the model. On 1000-compatible mixers, EXT 1 subs 1 to 4 map to
        /// gpo1/1, gpo1/2, gpo2/1 and gpo2/2. On other mixers they map to gpo2/1, gpo2/2, gpo3/1
        /// and gpo3/2, and EXT 2 maps to the board-2 gates. It returns false for an unknown entity
        /// or index, and true once a gate is chosen, even if the write is then skipped.
        /// </summary>
        internal bool SetEngineGpoValue(string entity, int index, int subIndex, bool value)
        {
            GPOGate gate = default(GPOGate);
            int subIndexGate = 1;

            // MIC, OUT, TELCO, STUDIO and GUEST addresses ignore subIndex and always write
            // sub-index 1.
            if (entity == "MIC")
            {
                if (index == 2)
                    gate = GPOGate.mic2;
                else if (index == 3)
                    gate = GPOGate.mic3;
                else if (index == 4)
                    gate = GPOGate.mic4;
                else if (index == 5)
                    gate = GPOGate.mic5;
                else if (index == 6)
                    gate = GPOGate.mic6;
                else if (index == 7)
                    gate = GPOGate.mic7;
                else if (index == 8)
                    gate = GPOGate.mic8;
                else
                    return false;
            }
            else if (entity == "EXT")
            {
                // Only EXT uses subIndex, and only values 1 to 4; any other value returns false
                // without writing.
                if (index == 1)
                {
                    if (subIndex == 1)
                    {
                        if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        {
                            gate = GPOGate.gpo1;
                            subIndexGate = 1;
                        }
                        else
                        {
                            gate = GPOGate.gpo2;
                            subIndexGate = 1;
                        }
                    }
                    else if (subIndex == 2)
                    {
                        if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        {
                            gate = GPOGate.gpo1;
                            subIndexGate = 2;
                        }
                        else
                        {
                            gate = GPOGate.gpo2;
                            subIndexGate = 2;
                        }
                    }
                    else if (subIndex == 3)
                    {
                        if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        {
                            gate = GPOGate.gpo2;
                            subIndexGate = 1;
                        }
                        else
                        {
                            gate = GPOGate.gpo3;
                            subIndexGate = 1;
                        }
                    }
                    else if (subIndex == 4)
                    {
                        if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        {
                            gate = GPOGate.gpo2;
                            subIndexGate = 2;
                        }
                        else
                        {
                            gate = GPOGate.gpo3;
                            subIndexGate = 2;
                        }
                    }
                    else
                        return false;
                }
                else if (index == 2 && !SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                {
                    // The board-2 EXT entity is accepted only on mixers that are not
                    // 1000-compatible; on 1000-compatible mixers EXT 2 falls through to false.
                    if (subIndex == 1)
                    {
                        gate = GPOGate.gpo2_2;
                        subIndexGate = 1;
                    }
                    else if (subIndex == 2)
                    {
                        gate = GPOGate.gpo2_2;
                        subIndexGate = 2;
                    }
                    else if (subIndex == 3)
                    {
                        gate = GPOGate.gpo3_2;
                        subIndexGate = 1;
                    }
                    else if (subIndex == 4)
                    {
                        gate = GPOGate.gpo3_2;
                        subIndexGate = 2;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else if (entity == "OUT")
            {
                // OUT indices 3 and 4 are the board-1 guest and studio gates, and 7 and 8 are
                // their board-2 counterparts. These match the Output entity numbers that
                // SetEngineGpoValue writes for those gates.
                if (index == 3)
                    gate = GPOGate.guest;
                else if (index == 4)
                    gate = GPOGate.studio;
                else if (index == 7)
                    gate = GPOGate.guest_2;
                else if (index == 8)
                    gate = GPOGate.studio_2;
                else
                    return false;
            }
            else if (entity == "TELCO")
            {
                // TELCO 1 and 2 select the first GPO gate of board 1 and of board 2.
                if (index == 1)
                    gate = GPOGate.gpo1;
                else if (index == 2)
                    gate = GPOGate.gpo1_2;
                else
                    return false;
            }
            else if (entity == "STUDIO")
            {
                // STUDIO and GUEST accept any index.
                gate = GPOGate.studio;
            }
            else if (entity == "GUEST")
            {
                gate = GPOGate.guest;
            }
            else
                return false;

            SetEngineGpoValue(gate, subIndexGate, value);

            return true;
        }

        /// <summary>
        /// Single writer for output gates. It needs an IOxygenEngine and skips values equal to the
        /// cached one. It sends console gates to the engine, records the value in the numbered
        /// output table and in the model-specific MixerGPIO slot, publishes to surfaces and the
        /// API, and finally refreshes the proxy JSON.
        /// </summary>
        internal void SetEngineGpoValue(GPOGate gate, int subIndex, bool value)
        {
            // Without the engine interface nothing is cached or recorded, so a later call with the
            // same value is not treated as a repeat.
            if (!(AbstractEngine.Instance is IOxygenEngine customEngineController)) return;

            // Cache key combining gate and sub-index. Example: a gate whose enum value is 3 with
            // sub-index 2 gives 32. Sub-indices 1 and 2 keep the keys for one gate distinct.
            int gateValue = (int)gate * 10 + subIndex;

            //prevents the same command from being called multiple times to the mixer
            if (dicGpioCache.TryGetValue(gateValue, out bool cacheValue) && cacheValue == value)
            { return; }

            dicGpioCache[gateValue] = value;

            //trigger engine for GPO gates
            if (gate == GPOGate.gpo1 || gate == GPOGate.gpo2 || gate == GPOGate.gpo3 || gate == GPOGate.studio || gate == GPOGate.guest || gate == GPOGate.gpo1_2 || gate == GPOGate.gpo2_2 || gate == GPOGate.gpo3_2 || gate == GPOGate.studio_2 || gate == GPOGate.guest_2)
            {
                // Only the ten console gates reach SetGPO. Mic gates go to the engine through
                // SetMicrophoneGPO further down.
                customEngineController.SetGPO(gate, subIndex, value);
            }

            //fills GPO Surface GUI
            //and sends info to proxy
            if (gate == GPOGate.gpo1)
            {
                // Numbered positions follow gate order: gpo1 takes 1 and 2, gpo2 3 and 4, gpo3 5
                // and 6, studio 7, guest 8, and the board-2 gates take 9 to 16 in the same
                // pattern. MixerGPIO slots differ per model and mirror the input mapping in
                // GPIStatusUpdate.
                if (subIndex == 1)
                {
                    dicGpoValues[1] = value;
                    if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPO[1] = value;
                    else
                        mixerGpioValues.GetEntity(mixerGpioValues.Telco, 1).GPO[1] = value;
                }
                else if (subIndex == 2)
                {
                    dicGpoValues[2] = value;
                    if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPO[2] = value;
                }
            }
            else if (gate == GPOGate.gpo2)
            {
                if (subIndex == 1)
                {
                    dicGpoValues[3] = value;
                    if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPO[3] = value;
                    else
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPO[1] = value;
                }
                else if (subIndex == 2)
                {
                    dicGpoValues[4] = value;
                    if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPO[4] = value;
                    else
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPO[2] = value;
                }
            }
            else if (gate == GPOGate.gpo3)
            {
                if (subIndex == 1)
                {
                    dicGpoValues[5] = value;
                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPO[3] = value;
                }
                else if (subIndex == 2)
                {
                    dicGpoValues[6] = value;
                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 1).GPO[4] = value;
                }
            }
            else if (gate == GPOGate.studio)
            {
                dicGpoValues[7] = value;
                if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                {
                    // On 1000-compatible mixers studio and guest are single entities rather than
                    // numbered Output entries, and each is created the first time it is written.
                    if (mixerGpioValues.Studio == null) mixerGpioValues.Studio = new EntityGPIO();
                    mixerGpioValues.Studio.GPO[1] = value;
                }
                else
                    mixerGpioValues.GetEntity(mixerGpioValues.Output, 4).GPO[1] = value;
            }
            else if (gate == GPOGate.guest)
            {
                dicGpoValues[8] = value;
                if (SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                {
                    if (mixerGpioValues.Guest == null) mixerGpioValues.Guest = new EntityGPIO();
                    mixerGpioValues.Guest.GPO[1] = value;
                }
                else
                    mixerGpioValues.GetEntity(mixerGpioValues.Output, 3).GPO[1] = value;
            }

            else if (gate == GPOGate.gpo1_2)
            {
                if (subIndex == 1)
                {
                    dicGpoValues[9] = value;
                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.Telco, 2).GPO[1] = value;
                }
                else if (subIndex == 2)
                {
                    dicGpoValues[10] = value;
                }
            }
            else if (gate == GPOGate.gpo2_2)
            {
                if (subIndex == 1)
                {
                    dicGpoValues[11] = value;
                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 2).GPO[1] = value;
                }
                else if (subIndex == 2)
                {
                    dicGpoValues[12] = value;
                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 2).GPO[2] = value;
                }
            }
            else if (gate == GPOGate.gpo3_2)
            {
                if (subIndex == 1)
                {
                    dicGpoValues[13] = value;
                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 2).GPO[3] = value;
                }
                else if (subIndex == 2)
                {
                    dicGpoValues[14] = value;
                    if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                        mixerGpioValues.GetEntity(mixerGpioValues.External, 2).GPO[4] = value;
                }
            }
            else if (gate == GPOGate.studio_2)
            {
                dicGpoValues[15] = value;
                if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                    mixerGpioValues.GetEntity(mixerGpioValues.Output, 8).GPO[1] = value;
            }
            else if (gate == GPOGate.guest_2)
            {
                dicGpoValues[16] = value;
                if (!SystemHelper.MixerVersion.IsProductCompatible(Product._1000))
                    mixerGpioValues.GetEntity(mixerGpioValues.Output, 7).GPO[1] = value;
            }

            // Console gates republish the whole output table and its bitmask. Mic gates instead
            // notify the mic's own source through the path below.
            if (gate == GPOGate.gpo1 || gate == GPOGate.gpo2 || gate == GPOGate.gpo3 || gate == GPOGate.studio || gate == GPOGate.guest || gate == GPOGate.gpo1_2 || gate == GPOGate.gpo2_2 || gate == GPOGate.gpo3_2 || gate == GPOGate.studio_2 || gate == GPOGate.guest_2)
            {
                SurfaceManager.Instance.InvokeMethod("SetCustomGPOStatus", dicGpoValues);
                if (gpioSetting != null)
                    gpioSetting.GPOStatusAPI = SerializeDictionaryToInteger(dicGpoValues);
            }
            else if (gate == GPOGate.mic2 || gate == GPOGate.mic3 || gate == GPOGate.mic4 || gate == GPOGate.mic5 || gate == GPOGate.mic6 || gate == GPOGate.mic7 || gate == GPOGate.mic8)
            {
                // Mic gates share the numbered output table at their enum value plus eleven. The
                // entry is written before the source lookup, so it is kept even for a mic that was
                // never registered.
                int indexno = (int)gate + 11;
                dicGpoValues[indexno] = value;

                // Without a registered source the method returns here, skipping the engine,
                // surface and proxy updates for this mic.
                if (!gpoMicSources.TryGetValue(gate, out SourceMicGPI source)) return;

                // The engine is checked again here because this branch calls the mic-specific
                // method.
                if (AbstractEngine.Instance != null && AbstractEngine.Instance is IOxygenEngine customEngine)
                    customEngine.SetMicrophoneGPO(source, value);

                SurfaceManager.Instance.InvokeMethod("SetMicGPOStatus", source, value);

                if (gate == GPOGate.mic2)
                    mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 2).GPO[1] = value;
                else if (gate == GPOGate.mic3)
                    mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 3).GPO[1] = value;
                else if (gate == GPOGate.mic4)
                    mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 4).GPO[1] = value;
                else if (gate == GPOGate.mic5)
                    mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 5).GPO[1] = value;
                else if (gate == GPOGate.mic6)
                    mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 6).GPO[1] = value;
                else if (gate == GPOGate.mic7)
                    mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 7).GPO[1] = value;
                else if (gate == GPOGate.mic8)
                    mixerGpioValues.GetEntity(mixerGpioValues.SourcesMics, 8).GPO[1] = value;
            }

            // Reached by console gates and by registered mics.
            SendProxyUpdate();
        }

        /// <summary>
        /// Copies both bitmasks into MixerGPIO so that the JSON carries them alongside the
        /// per-entity slots. It reads gpioSetting directly, so it expects GPIOSettings to be
        /// assigned.
        /// </summary>
        private void SendProxyUpdate()
        {
            //sends info to proxy
            mixerGpioValues.GPIStatus = gpioSetting.GPIStatusAPI;
            mixerGpioValues.GPOStatus = gpioSetting.GPOStatusAPI;
            // Serializes the whole MixerGPIO object with Json.NET on every call, replacing the
            // previous JSON string.
            gpioSetting.GPIOStatusAPI = JsonConvert.SerializeObject(mixerGpioValues);
        }

        /// <summary>
        /// Reads an output's last recorded value from the numbered table, for board-1 gates and for
        /// mics 2 to 5. For gpo1 to gpo3, a sub-index other than 1 or 2 still returns true, with
        /// value false. Board-2 gates and the other mics return false.
        /// </summary>
        internal bool GetEngineGpoValue(GPOGate gate, int subIndex, out bool value)
        {
            value = false;

            if (dicGpoValues == null) return false;

            if (gate == GPOGate.gpo1)
            {
                if (subIndex == 1)
                    value = dicGpoValues[1];
                else if (subIndex == 2)
                    value = dicGpoValues[2];

                return true;
            }
            else if (gate == GPOGate.gpo2)
            {
                if (subIndex == 1)
                    value = dicGpoValues[3];
                else if (subIndex == 2)
                    value = dicGpoValues[4];

                return true;
            }
            else if (gate == GPOGate.gpo3)
            {
                if (subIndex == 1)
                    value = dicGpoValues[5];
                else if (subIndex == 2)
                    value = dicGpoValues[6];

                return true;
            }
            else if (gate == GPOGate.studio)
            {
                value = dicGpoValues[7];
                return true;
            }
            else if (gate == GPOGate.guest)
            {
                value = dicGpoValues[8];
                return true;
            }

            else if (gate == GPOGate.mic2 || gate == GPOGate.mic3 || gate == GPOGate.mic4 || gate == GPOGate.mic5)
            {
                // TryGetValue keeps a mic position that is missing from the table from throwing;
                // the method then falls through to false.
                int indexno = (int)gate + 11;
                if (dicGpoValues.TryGetValue(indexno, out value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the numbered input table by pair: source n with sub-index 1 or 2 maps to position
        /// 2n-1 or 2n. Example: source 4 with sub-index 2 reads position 8. Sources outside 1 to 10
        /// return false. A known source with any other sub-index returns true with value false.
        /// </summary>
        internal bool GetEngineGpiValue(int source, int subIndex, out bool value)
        {
            value = false;

            if (dicGpiValues == null) return false;

            if (source == 1)
            {
                if (subIndex == 1)
                    value = dicGpiValues[1];
                else if (subIndex == 2)
                    value = dicGpiValues[2];

                return true;
            }
            else if (source == 2)
            {
                if (subIndex == 1)
                    value = dicGpiValues[3];
                else if (subIndex == 2)
                    value = dicGpiValues[4];

                return true;
            }
            else if (source == 3)
            {
                if (subIndex == 1)
                    value = dicGpiValues[5];
                else if (subIndex == 2)
                    value = dicGpiValues[6];

                return true;
            }
            else if (source == 4)
            {
                if (subIndex == 1)
                    value = dicGpiValues[7];
                else if (subIndex == 2)
                    value = dicGpiValues[8];

                return true;
            }
            else if (source == 5)
            {
                if (subIndex == 1)
                    value = dicGpiValues[9];
                else if (subIndex == 2)
                    value = dicGpiValues[10];

                return true;
            }
            else if (source == 6)
            {
                if (subIndex == 1)
                    value = dicGpiValues[11];
                else if (subIndex == 2)
                    value = dicGpiValues[12];

                return true;
            }
            else if (source == 7)
            {
                if (subIndex == 1)
                    value = dicGpiValues[13];
                else if (subIndex == 2)
                    value = dicGpiValues[14];

                return true;
            }
            else if (source == 8)
            {
                if (subIndex == 1)
                    value = dicGpiValues[15];
                else if (subIndex == 2)
                    value = dicGpiValues[16];

                return true;
            }
            else if (source == 9)
            {
                if (subIndex == 1)
                    value = dicGpiValues[17];
                else if (subIndex == 2)
                    value = dicGpiValues[18];

                return true;
            }
            else if (source == 10)
            {
                if (subIndex == 1)
                    value = dicGpiValues[19];
                else if (subIndex == 2)
                    value = dicGpiValues[20];

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads a GPO bit from the structured MixerGPIO state by entity description, entity index
        /// and slot. It returns false when the entity or the slot does not exist.
        /// </summary>
        internal bool GetEngineGpoValue(string entity, int index, int subIndex, out bool value)
        {
            value = false;

            EntityGPIO entityGPIO = GetEntityGPIO(entity, index);
            if (entityGPIO == null) return false;
            if (!entityGPIO.GPO.TryGetValue(subIndex, out value))
                return false;

            return true;
        }

        /// <summary>
        /// Input counterpart of the method above; it reads GPI slots instead.
        /// </summary>
        internal bool GetEngineGpiValue(string entity, int index, int subIndex, out bool value)
        {
            value = false;

            EntityGPIO entityGPIO = GetEntityGPIO(entity, index);
            if (entityGPIO == null) return false;
            if (!entityGPIO.GPI.TryGetValue(subIndex, out value))
                return false;

            return true;
        }

        /// <summary>
        /// Finds the MixerGPIO property whose Description attribute equals the entity text. If that
        /// property is a Dictionary&lt;int, EntityGPIO&gt;, it returns the entry for index;
        /// otherwise it returns the single EntityGPIO the property holds and ignores index. The
        /// property scan runs on every call.
        /// </summary>
        private EntityGPIO GetEntityGPIO(string entity, int index)
        {
            if (mixerGpioValues == null) return null;

            // Properties without a Description attribute yield null and never match, and an entity
            // text that matches nothing returns null.
            PropertyInfo property = mixerGpioValues.GetType().GetProperties().Where(x => x.GetCustomAttribute<DescriptionAttribute>()?.Description == entity).FirstOrDefault();
            if (property == null) return null;

            object gpioEntity = property.GetValue(mixerGpioValues);
            if (gpioEntity.IsDictionary())
            {
                var gpiDictionary = gpioEntity as Dictionary<int, EntityGPIO>;
                if (!gpiDictionary.TryGetValue(index, out EntityGPIO entityGPIO))
                    return null;
                else
                    return entityGPIO;
            }
            else
            {
                return gpioEntity as EntityGPIO;
            }
        }

        /// <summary>
        /// Packs a table into a bitmask by adding 2^key for each true entry. Example: positions 1
        /// and 3 on gives 2 + 8 = 10. Bit 0 is never set, and the 24 pre-filled output positions
        /// fit in an int.
        /// </summary>
        private int SerializeDictionaryToInteger(Dictionary<int, bool> gpioValues)
        {
            int result = 0;
            if (gpioValues == null) return result;

            foreach (var item in gpioValues)
                if (item.Value) result += (int)Math.Pow(2, item.Key);

            return result;
        }

        #endregion -- Private Methods --

        #region -- Delegates --

        /// <summary>
        /// Signature of SnapshotLoadRequested; its argument is the 1-based snapshot number.
        /// </summary>
        public delegate void SnapshotLoadRequestDelegate(int snapshotIndex);

        #endregion -- Delegates --

        #region -- Plugins Implementations --

        /// <summary>
        /// Answers the settings' query for the source behind an output mode. A hook registration
        /// wins over an on-air one for the same mode. The category starts as onair and stays onair
        /// when nothing matches and null is returned.
        /// </summary>
        private Source GpoSetting_GpoSourceQueryRequest(GPOMode gpo, out GPIOModeCategory category)
        {
            category = GPIOModeCategory.onair;

            if (gpoHookSources != null
                && gpoHookSources.TryGetValue(gpo, out Source source))
            {
                category = GPIOModeCategory.hook;
                return source;
            }
            else if (gpoOnairSources != null
                && gpoOnairSources.TryGetValue(gpo, out source))
                return source;

            return null;
        }

        /// <summary>
        /// Answers the settings' query for the source behind an input mode, with the same
        /// precedence as GetSourceFromGPIEnum: toggle, talkback, on, off. A mode found in no map
        /// returns null with category on_off.
        /// </summary>
        private Source GpoSetting_GpiSourceQueryRequest(GPIMode gpi, out GPIOModeCategory category)
        {
            category = GPIOModeCategory.on_off;

            if (gpiOnOffToggleSources == null)
                return null;

            if (gpiOnOffToggleSources.TryGetValue(gpi, out Source src))
                return src;
            else if (gpiTbSources.TryGetValue(gpi, out src))
            {
                category = GPIOModeCategory.tb;
                return src;
            }
            else if (gpiOnSources.TryGetValue(gpi, out src))
            {
                category = GPIOModeCategory.on;
                return src;
            }
            else if (gpiOffSources.TryGetValue(gpi, out List<Source> srcs))
            {
                // An off mode yields a source only when exactly one source is registered for it.
                // With several sources, src is still null from the failed lookups, so null is
                // returned with category off.
                if (srcs != null && srcs.Count == 1) src = srcs[0];
                category = GPIOModeCategory.off;
                return src;
            }

            return null;
        }

        #endregion -- Plugins Implementations --
    }
}
