/*
 * Translates mixer model changes (bus and source gains, EQ, compressor, phase, phantom power,
 * GPOs, telephone and Bluetooth controls, clock and non-volatile memory) into OxygenPackets, and
 * sends them to a DSP over a UDP transport. Dictionaries map each model entity to the DSP function
 * indexes that control it. Every setter looks up its entity and sends nothing when no entry
 * exists, and every send goes through SendPacket, where outputEnabled can drop it. ExecuteDoWork
 * runs periodically: it dequeues at most one received packet per tick, routes it through
 * CommandReceived, and schedules vumeter, GPI/telephone/Bluetooth and general status polling on
 * separate intervals. Status replies refresh a last-ok timestamp, and long silence first
 * reinitializes the socket, then restarts the interface process.
 */
using OxygenUpdater;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Sources;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using OxygenProxy.Logger;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using GalvoRo;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    /// <summary>
    /// Abstract engine base: derived classes supply GPIO, telephone/Bluetooth and bridge-version
    /// handling, and fill the index tables and bus fields that the methods here read.
    /// </summary>
    public abstract class AbstractTaltavioDSPEngine : AbstractEngine, IOxygenEngine
    {
        #region members

        /// <summary>
        /// Cache for the text read back from non-volatile memory slots. CommandReceived writes it
        /// when a reply arrives, and GetNonVolatileMemory polls it by reference, then strips the
        /// prefix.
        /// </summary>
        protected string engineSerialNumber = string.Empty;
        protected string engineMacAddress = string.Empty;

        /// <summary>
        /// Entity-to-command lookup tables. This class only reads them, so an entity without an
        /// entry makes the matching setter return without sending. SetBusSource tries
        /// mainMatrixIndexes first (source-to-bus crosspoints, with balance applied), then
        /// nMinus1MatrixIndexes for N-1 buses.
        /// </summary>
        protected Dictionary<Bus, Dictionary<Source, MixerCommand>> mainMatrixIndexes = new Dictionary<Bus, Dictionary<Source, MixerCommand>>();
        protected Dictionary<BusNMinusOne, Dictionary<Source, MixerCommand>> nMinus1MatrixIndexes = new Dictionary<BusNMinusOne, Dictionary<Source, MixerCommand>>();
        /// <summary>
        /// Monitoring crosspoints. Each command needs at least two functions (the left/right gain
        /// pair). When it has more than three, functions 2 and 3 form an alternate pair, used when
        /// the input is BusExt and BusExt currently selects a mic or digital source.
        /// </summary>
        protected Dictionary<BusMonitoring, Dictionary<IBusInputEntity, MixerCommand>> monitoringMatrixIndexes = new Dictionary<BusMonitoring, Dictionary<IBusInputEntity, MixerCommand>>();
        /// <summary>
        /// Single-selection crosspoints written in the audio_other category. Only the first two
        /// functions carry the gain. GainZeroFunctions, when present, are written at 0 dB whenever
        /// the requested gain is above the muted level.
        /// </summary>
        protected Dictionary<IBus, Dictionary<IBusInputEntity, MixerCommand>> singleSelectionMatrixIndexes = new Dictionary<IBus, Dictionary<IBusInputEntity, MixerCommand>>();
        /// <summary>
        /// Output-side single-selection crosspoints. Every function of the command is written,
        /// using the audio_output category unless the command overrides it.
        /// </summary>
        protected Dictionary<IBus, Dictionary<IBusInputEntity, MixerCommand>> singleSelectionOutputMatrixIndexes = new Dictionary<IBus, Dictionary<IBusInputEntity, MixerCommand>>();
        protected Dictionary<Source, MixerCommand> sourceGainIndexes = new Dictionary<Source, MixerCommand>();
        /// <summary>
        /// Stereo gain evaluators. They are consulted only when sourceGainIndexes has no entry for
        /// the source, and they turn a gain plus a stereo mode into a list of packets.
        /// </summary>
        protected Dictionary<Source, GainMatrixEvaluator> sourceStereoGainIndexes = new Dictionary<Source, GainMatrixEvaluator>();
        protected Dictionary<Source, MixerCommand> sourceEqIndexes = new Dictionary<Source, MixerCommand>();
        /// <summary>
        /// For each source, every function of its command receives a full compressor packet set. A
        /// positive OverrideCategory replaces audio_input.
        /// </summary>
        protected Dictionary<Source, MixerCommand> sourceCompressorIndexes = new Dictionary<Source, MixerCommand>();
        protected Dictionary<Source, MixerCommand> sourceExpanderIndexes = new Dictionary<Source, MixerCommand>();
        protected Dictionary<Output, GainMatrixEvaluator> outMatrixGainIndexes = new Dictionary<Output, GainMatrixEvaluator>();
        /// <summary>
        /// Category and Index addressing for mic channels. Function 1 on that address carries
        /// pre-gain (subfunction 1), phantom power (subfunction 2) and mic GPO (subfunction 5).
        /// </summary>
        protected Dictionary<SourceMicMono, SourceMicData> sourceMicIndexes = new Dictionary<SourceMicMono, SourceMicData>();
        /// <summary>
        /// Phase commands: Functions[0] is used for a plain phase change. A stereo-mode change also
        /// writes Functions[1], so stereo entries need two functions.
        /// </summary>
        protected Dictionary<Source, MixerCommand> sourcePhaseIndexes = new Dictionary<Source, MixerCommand>();
        /// <summary>
        /// Category for telephone and Bluetooth control packets, keyed by the sending source.
        /// Senders without an entry fall back to the hardware category.
        /// </summary>
        protected Dictionary<Source, OxygenProtocolCategory> internalDeviceCategory = new Dictionary<Source, OxygenProtocolCategory>();
        private Dictionary<int, List<IVuMeteredMixerEntity>> vumeterEntitiesLeft = new Dictionary<int, List<IVuMeteredMixerEntity>>();
        private Dictionary<int, List<IVuMeteredMixerEntity>> vumeterEntitiesRight = new Dictionary<int, List<IVuMeteredMixerEntity>>();
        private List<MixerCommand> InitCommands = new List<MixerCommand>();

        protected IEngineObserver observer;
        /// <summary>
        /// Every outgoing packet goes through udp.Send inside SendPacket. ExecuteDoWork reads
        /// replies from its AudioInputQueue, and Dispose releases it.
        /// </summary>
        private OxygenUpdCommunication udp;

        /// <summary>
        /// Bus fields read by InitMixerEntities as the default selections for monitors and outputs.
        /// pgm is the default monitor source; sub, aux1 and aux2 feed the second USB monitor and
        /// the aux outputs.
        /// </summary>
        protected BusSimple pgm;
        protected BusSimple sub;
        protected BusSimple aux1;
        protected BusSimple aux2;
        protected BusSimple pfl;

        /// <summary>
        /// Optional output selector buses: InitMixerEntities checks each one for null before
        /// assigning its default source.
        /// </summary>
        protected BusSingleSelection monitorUsb1;
        protected BusSingleSelection monitorUsb2;
        protected BusSingleSelection monitorDigital;
        protected BusSingleSelection aux1OutputBus;
        protected BusSingleSelection aux2OutputBus;

        /// <summary>
        /// outDigital is optional. outUsb1 and outUsb2 are dereferenced without a check in
        /// InitMixerEntities, so they must be set before it runs.
        /// </summary>
        protected OutputDigitalStereo outDigital;
        protected Output outUsb1;
        protected Output outUsb2;


        #region static elements

        /// <summary>
        /// Placeholder entries that Initialize adds first to the available source and output lists.
        /// The output placeholder carries ID -1.
        /// </summary>
        protected SourceEmpty emptySource = new SourceEmpty("EMPTY");
        protected Output emptyOutput = new OutputEmpty("EMPTY") { ID = -1 };

        /// <summary>
        /// Vumeter polling period, 80 ms by default. Initialize lowers it to 70 ms for the QML GUI
        /// or for products matching its bit mask.
        /// </summary>
        private DateTime vumeterLastUpdate = DateTime.MinValue;
        private TimeSpan vumeterUpdateInterval = new TimeSpan(0, 0, 0, 0, 80);

        /// <summary>
        /// GPI/telephone/Bluetooth status and external GPI reads are polled together every 100 ms.
        /// </summary>
        private DateTime gpiTelBtLastUpdate = DateTime.MinValue;
        private TimeSpan gpiTelBtUpdateInterval = new TimeSpan(0, 0, 0, 0, 100);

        /// <summary>
        /// Timestamps for the last general-status request sent, the last once-per-second inactivity
        /// check, and the last proof of life. Proof of life is a ready status reply, or output
        /// being re-enabled.
        /// </summary>
        private DateTime generalStatusLastUpdateRequest = DateTime.MinValue;
        private DateTime generalStatusLastUpdateCheck = DateTime.MinValue;
        private DateTime generalStatusLastUpdateOk = DateTime.MinValue;

        /// <summary>
        /// General status is requested every second until the engine reports loaded with automatic
        /// requests on, then every seven seconds.
        /// </summary>
        private TimeSpan generalStatusUpdateIntervalFast = new TimeSpan(0, 0, 0, 1, 0);
        private TimeSpan generalStatusUpdateIntervalSlow = new TimeSpan(0, 0, 0, 7, 0);

        /// <summary>
        /// Inactivity limit in seconds. The counter records how many multiples of it have already
        /// been acted on, so each escalation step fires once.
        /// </summary>
        private const int MaxCheckInactivityS = 15;
        private int generalStatusUpdateErrorCounter = 0;

        /// <summary>
        /// When false, SendPacket drops every packet and SetGPO stops recording sent values.
        /// ManageHardwareStatus toggles it around board failures.
        /// </summary>
        private bool outputEnabled = true;
        /// <summary>
        /// Length of the per-signal sampling-mode and linear-mode arrays sent by
        /// UpdateVuMeterSignalsSamplingAndMode. Vumeter engine ids at or above it are skipped.
        /// </summary>
        protected int vuMeterSignalsSamplingAndModeCount = 85;

        #endregion

        /// <summary>
        /// Last GPO value written for each gate and sub-index, used so SetGPO does not resend an
        /// unchanged value.
        /// </summary>
        private Dictionary<Tuple<GPOGate, int>, bool> gpoValueCache = new Dictionary<Tuple<GPOGate, int>, bool>();

        private string audioLevels = string.Empty;

        #endregion

        #region constructors

        /// <summary>
        /// Stores the transport and sets the base-class worker Interval and thread name. Creates
        /// fresh bridge-state, version and gain-offset objects, and enables automatic polling so
        /// ExecuteDoWork starts requesting data once state is loaded.
        /// </summary>
        public AbstractTaltavioDSPEngine(OxygenUpdCommunication udp)
        {
            this.udp = udp;
            Interval = 17;
            ThreadName = "AxelDSPEngine";

            BridgeState = new BridgeState();
            DSPVersion = new TaltavioDSPVersion();
            AutomaticRequestEnabled = true;

            OffsetManager = new GainOffsetManager();
        }

        #endregion

        #region intializers

        /// <summary>
        /// Discards previous entity lists and creates empty ones, keeping the observer that
        /// receives vumeter levels. The empty source and output placeholders are always the first
        /// entries.
        /// </summary>
        public override void Initialize(int frequency, int channels, IEngineObserver observer, EngineSettings settings)
        {
            EngineLogger.AddLog(ENUM_LogType.LOG_INFO, "Initializing AxelDSP");

            AvailableOutputs = new List<Output>();
            AvailableSources = new List<Source>();
            AvailableOutputSourceEntities = new Dictionary<Output, List<IBusInputEntity>>();
            AvailableBuses = new List<Bus>();
            AvailableBusesNMinusOne = new List<BusNMinusOne>();
            AvailableBusesSingleSelection = new List<BusSingleSelection>();

            this.observer = observer;

            AvailableSources.Add(emptySource);
            AvailableOutputs.Add(emptyOutput);

            // The product field is tested against a bit mask; any matching bit, or the QML GUI,
            // shortens vumeter polling to 70 ms.
            if (SystemHelper.QmlGUI || (((int)SystemHelper.MixerVersion.Product & 1984) > 0))
                vumeterUpdateInterval = new TimeSpan(0, 0, 0, 0, 70);
        }

        /// <summary>
        /// Puts the mixer into a default routing. Recorders take the sub bus, and monitors are
        /// muted before program is selected on them. The USB and digital monitors get program or
        /// sub, the aux outputs follow aux1/aux2, and output gains are centred. The studio and
        /// control-room monitor buses must be set beforehand; only the guest headphone bus may be
        /// null.
        /// </summary>
        public override void InitMixerEntities()
        {
            if (BusRec1 != null)
                BusRec1.RecInputMode = BusRecInputMode.sub;

            if (BusRec2 != null)
                BusRec2.RecInputMode = BusRecInputMode.sub;

            // mute all main monitor gains before selecting a source
            BusStudioSpk.GainValue = EngineHelper.MutedBLevel;
            BusStudioHdp.GainValue = EngineHelper.MutedBLevel;
            if (BusStudioHdpGuest != null)
                BusStudioHdpGuest.GainValue = EngineHelper.MutedBLevel;
            BusControlRoomSpk.GainValue = EngineHelper.MutedBLevel;
            BusControlRoomHdp.GainValue = EngineHelper.MutedBLevel;

            // select default program source
            BusStudioSpk.SelectedSource = pgm;
            BusStudioHdp.SelectedSource = pgm;
            BusControlRoomSpk.SelectedSource = pgm;
            BusControlRoomHdp.SelectedSource = pgm;

            // init outputs
            if (monitorUsb1 != null)
                monitorUsb1.SelectedSource = pgm;

            if (monitorUsb2 != null)
                monitorUsb2.SelectedSource = sub;

            if (monitorDigital != null)
                monitorDigital.SelectedSource = pgm;

            if (aux1OutputBus != null)
                aux1OutputBus.SelectedSource = aux1;

            if (aux2OutputBus != null)
                aux2OutputBus.SelectedSource = aux2;

            // Output gain starts at the midpoint of its range: for a range of -20 to +10 the code
            // sets (10 + -20) / 2 = -5.
            if (outDigital != null)
                outDigital.GainValue = (outDigital.Gain.MaxValue + outDigital.Gain.MinValue) / 2;

            outUsb1.GainValue = (outUsb1.Gain.MaxValue + outUsb1.Gain.MinValue) / 2;
            outUsb2.GainValue = (outUsb2.Gain.MaxValue + outUsb2.Gain.MinValue) / 2;
        }

        /// <summary>
        /// Send a packet request to DSP for startup calibration SSDUT procedure (assume frequency data)
        /// </summary>
        /// <param name="category">DSP area of interest</param>
        /// <param name="function">for crosspoints it's destination source</param>
        /// <param name="subfunction">for crosspoints it's the source</param>
        public void SendVuMeterInitCommand(OxygenProtocolCategory category, short function, short subfunction)
        {
            // Builds a single linear-data write at index 0 carrying a fixed data word, for the
            // given category and crosspoint function/subfunction, and sends it with logging.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Index = 0,
                Function = function,
                Subfunction = subfunction,
                PacketType = OxygenProtocolType.dsp_linear_data,
                Data = new List<int>() { 16646144 }
            };

            SendPacket(packet);
        }

        #region Mixer settings interface

        /// <summary>
        /// Apply dynamic compressor on specified source
        /// </summary>
        /// <param name="s">Source to process</param>
        public override void ApplyCompressor(Source s)
        {
            // Sources without a compressor index are ignored. A source with no compressor settings
            // still gets a full write, built from default factory settings.
            if (!sourceCompressorIndexes.ContainsKey(s))
                return;

            ICompressorSettings comp = s.Compressor;
            if (comp == null)
                comp = CompressorFactory.CreateCompressorSettings((ICompressibleMixerEntity)null);
            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Apply compressor on source " + s.Name + " " + comp.ToString());

            OxygenProtocolCategory category = OxygenProtocolCategory.audio_input;
            // A command may redirect its packets to another category; zero keeps audio_input.
            if (sourceCompressorIndexes[s].OverrideCategory > 0)
                category = sourceCompressorIndexes[s].OverrideCategory;

            foreach(var f in sourceCompressorIndexes[s].Functions)
                SendCompressorPacket((short)f.FunctionIndex, s, comp, category);
        }

        /// <summary>
        /// Apply parametric equalizer on specified source
        /// </summary>
        /// <param name="s">Source to process</param>
        public override void ApplyEq(Source s)
        {
            // Only sources with an EQ index are processed. SendEqCommand builds the coefficients
            // and sends them to every function of the command.
            if (!sourceEqIndexes.ContainsKey(s))
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Apply EQ on source " + s.Name);
            SendEqCommand(sourceEqIndexes[s], s);
        }

        #endregion

        public override void Dispose()
        {
            // Stops the engine, then releases the UDP transport. A null transport is tolerated.
            Stop();

            if (udp != null)
                udp.Dispose();
        }

        #endregion

        #region engine interface

        public abstract void InitGPIOController(GPIOController GPIOController);

        public abstract void InitTelBtSources(Mixer mixer);

        protected abstract void SetGpioTelBtDataPackage(List<int> data);

        /// <summary>
        /// Telephone (words 18-22) and bluetooth (words 24-27) status of a one-board GPIO-TEL-BT data package
        /// </summary>
        protected static void SetTelBtStatus(SourceTelephone telephone, SourceBluetooth bluetooth, List<int> data)
        {
            // data.Count > 22 guarantees words 18-22 exist, so a short package updates only the
            // telephone. Bluetooth fields need more than 29 words, though only words 24-27 are
            // read.
            if (data.Count > 22)
            {
                telephone.Hook = data[18] > 0;
                telephone.Ring = data[19] > 0;
                telephone.Line_presence = data[20] > 0;
                telephone.Telset = data[21] > 0;
                telephone.ForceLinePresence = data[22] > 0;
            }
            if (data.Count > 29)
            {
                // A Bluetooth section marks the device connectable. Bit 0x10 of the link word
                // means connected. Status 0x09 with playing 0x01 means A2DP streaming, status 0x0b
                // with call status 0x02 means an incoming call, and call status 3 or 4 means a
                // call in progress.
                bluetooth.Connectable = true;
                int statusLink = data[24];
                int status = data[25];
                int callStatus = data[26];
                int playingStatus = data[27];
                bluetooth.SetConnectedFromMixer((statusLink & 0x10) > 0);
                bluetooth.StreamingA2dp = (status == 0x09 && playingStatus == 0x01);
                bluetooth.IncomingCall = (status == 0x0b && callStatus == 0x02);
                bluetooth.OngoingCall = callStatus == 0x03 || callStatus == 0x04;
            }
        }

        public override void SetBusOutput(IBusInputEntity bus, Output output)
        {
        }

        /// <summary>
        /// Applies the bus output offset, then looks up the crosspoint for this bus and source.
        /// Main-matrix crosspoints send a balance-adjusted gain. N-1 crosspoints with more than one
        /// function are lowered by 6 dB. If neither table has an entry, nothing is sent.
        /// </summary>
        public override void SetBusSource(Bus bus, Source source, double gainValue)
        {
            if(udp == null)
                return;

            double pointOffset;
            double gain_value = gainValue;
            if (OffsetManager != null && OffsetManager.OutGainOffsets.TryGetValue(bus, out pointOffset))
                gain_value += pointOffset;

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set source " + source.Name + " on BUS " + bus.Name + " with gain " + gain_value);

            MixerCommand command = null;
            RangeValue balance = null;
            bool amplifyWithBalance = true;
            Dictionary<Source, MixerCommand> sindex;
            // Main-matrix entries pass the source balance to SendGainCommand. A tone generator
            // keeps its gain on both sides instead of being shifted by the balance.
            if (mainMatrixIndexes.TryGetValue(bus, out sindex) && sindex.TryGetValue(source, out command))
            {
                balance = source.BalPan;
                if (source is SourceToneGenerator)
                    amplifyWithBalance = false;
            }
            else if (bus is BusNMinusOne &&
                nMinus1MatrixIndexes.TryGetValue(bus as BusNMinusOne, out sindex) &&
                sindex.TryGetValue(source, out command))
            {
                // Example: a requested 0 dB with a +2 dB bus offset becomes 2 dB, then -4 dB on a
                // multi-function N-1 crosspoint.
                if (command != null && command.Functions != null && command.Functions.Length > 1)
                    gain_value -= 6;
            }

            if (command != null)
                SendGainCommand(OxygenProtocolCategory.audio_other, command, gain_value, balance, amplifyWithBalance);
        }

        /// <summary>
        /// Adds the source gain offset, then sends either a single mono gain command or the stereo
        /// evaluator's packets. The mono table wins when both have an entry. A tone generator's
        /// gain goes to audio_other rather than audio_input.
        /// </summary>
        public override void SetSourceGain(Source source, double value, bool stereoModeChange)
        {
            // compute gain offset setting
            double gain_value = value;
            double pointOffset;
            if (OffsetManager != null && OffsetManager.SourceGainOffsets.TryGetValue(source, out pointOffset))
                gain_value = value + pointOffset;

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set source " + source.Name + " gain = " + gain_value);

            MixerCommand command;
            GainMatrixEvaluator gme;
            if (sourceGainIndexes.TryGetValue(source, out command))
            {
                OxygenProtocolCategory category = OxygenProtocolCategory.audio_input;
                if (source is SourceToneGenerator)
                    category = OxygenProtocolCategory.audio_other;
                SendGainCommand(category, command, gain_value);
            }
            else if (source is ISourceStereo &&
                sourceStereoGainIndexes.TryGetValue(source, out gme))
            {
                ISourceStereo iss = source as ISourceStereo;
                
                if (udp == null)
                    return;

                List<OxygenPacket> packets = gme.GetGainPackets(gain_value, iss.StereoMode, stereoModeChange);
                foreach (OxygenPacket packet in packets)
                    SendPacket(packet);

                // A stereo-mode change also rewrites per-channel phase. inv_lr inverts both sides,
                // inv_l only left and inv_r only right, and any other mode clears both. Sources
                // without a two-function phase entry keep their phase.
                if (stereoModeChange)
                {
                    MixerCommand command_phase;
                    if (!sourcePhaseIndexes.TryGetValue(source, out command_phase))
                        return;

                    if (command_phase.Functions.Length < 2)
                        return;

                    bool phaseInvLeft = false;
                    bool phaseInvRight = false;

                    if (iss.StereoMode == SourceStereoModeValue.inv_lr || iss.StereoMode == SourceStereoModeValue.inv_l)
                        phaseInvLeft = true;

                    if (iss.StereoMode == SourceStereoModeValue.inv_lr || iss.StereoMode == SourceStereoModeValue.inv_r)
                        phaseInvRight = true;

                    // Phase is passed as 180 or 0; SendSourcePhasePacket turns any non-zero phase
                    // into data word 1.
                    SendSourcePhasePacket((PhaseValue)(phaseInvLeft ? 180 : 0), sourcePhaseIndexes[source].OverrideCategory, command_phase.Functions[0]);
                    SendSourcePhasePacket((PhaseValue)(phaseInvRight ? 180 : 0), sourcePhaseIndexes[source].OverrideCategory, command_phase.Functions[1]);
                }
            }
        }

        public override void SetSourceBalPan(Source source, double value, bool max)
        {
            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set source " + source.Name + " Bal/Pan = " + value);
        }

        /// <summary>
        /// Writes the mic preamp gain plus any preamp offset to function 1, subfunction 1 at the
        /// mic's category and index. Mics without an index, or no transport, produce nothing.
        /// </summary>
        public override void SetSourcePreGain(SourceMicMono sourceMicMono, double value)
        {
            if (udp == null)
                return;

            if (!sourceMicIndexes.ContainsKey(sourceMicMono))
                return;

            // compute gain offset setting
            double gain_value = value;
            double pointOffset;
            if (OffsetManager != null && OffsetManager.SourcePreAmpOffsets.TryGetValue(sourceMicMono, out pointOffset))
                gain_value = value + pointOffset;

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set source " + sourceMicMono.Name + " pre-gain = " + gain_value);

            // The DSP takes thousandths of a dB as an int, and the cast truncates toward zero:
            // 34.5678 dB becomes 34567.
            int gainValue = (int)(gain_value * 1000); // DSP expects value * 1000 as int

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = sourceMicIndexes[sourceMicMono].Category,
                Index = sourceMicIndexes[sourceMicMono].Index,
                Function = 1,
                Subfunction = 1,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new List<int>() { gainValue }
            };

            SendPacket(packet);
        }

        /// <summary>
        /// Drives a general-purpose output. An unchanged cached value is skipped. The cache is
        /// updated only while output is enabled, so a value dropped during an outage is not treated
        /// as already sent and is sent again later.
        /// </summary>
        public void SetGPO(GPOGate index, int subIndex, bool value)
        {
            if (udp == null)
                return;

            bool cacheValue;
            var cacheKey = new Tuple<GPOGate, int>(index, subIndex);
            if (gpoValueCache.TryGetValue(cacheKey, out cacheValue))
            {
                if (cacheValue == value)
                    return;
            }
            if (outputEnabled)
                gpoValueCache[cacheKey] = value;

            OxygenProtocolHardwareFunction function = 0;
            // Gates map to hardware functions: gpo1 to telco, gpo2 and gpo3 to external, studio
            // and guest to their own functions. Any other gate is ignored.
            if (index == GPOGate.gpo1 || index == GPOGate.gpo1_2)
                function = OxygenProtocolHardwareFunction.telco;
            else if (index == GPOGate.gpo2 || index == GPOGate.gpo3 || index == GPOGate.gpo2_2 || index == GPOGate.gpo3_2)
                function = OxygenProtocolHardwareFunction.external;
            else if (index == GPOGate.studio || index == GPOGate.studio_2)
                function = OxygenProtocolHardwareFunction.studio;
            else if (index == GPOGate.guest || index == GPOGate.guest_2)
                function = OxygenProtocolHardwareFunction.guest;
            else
                return;

            OxygenProtocolHardwareSubFunction subfunction = 0;
            // Sub-index 1 or 2 selects gpo1/gpo2 for most gates. For gpo3 they select gpo3/gpo4,
            // so gpo2 and gpo3 together reach four lines of the external function. Other
            // sub-indexes send nothing.
            if (index == GPOGate.gpo3 || index == GPOGate.gpo3_2)
            {
                if (subIndex == 1)
                    subfunction = OxygenProtocolHardwareSubFunction.gpo3;
                else if (subIndex == 2)
                    subfunction = OxygenProtocolHardwareSubFunction.gpo4;
                else
                    return;
            }
            else
            {
                if (subIndex == 1)
                    subfunction = OxygenProtocolHardwareSubFunction.gpo1;
                else if (subIndex == 2)
                    subfunction = OxygenProtocolHardwareSubFunction.gpo2;
                else
                    return;
            }

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set external GPO " + index.ToString() + " - " + subIndex.ToString() + (value ? " on" : " off"));

            OxygenProtocolCategory category = OxygenProtocolCategory.hardware;
            // The _2 gate variants use the same function and subfunction mapping, but on the
            // hardware2 category.
            if (index == GPOGate.gpo1_2 ||
                index == GPOGate.gpo2_2 ||
                index == GPOGate.gpo3_2 ||
                index == GPOGate.studio_2 ||
                index == GPOGate.guest_2)
                category = OxygenProtocolCategory.hardware2;

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Function = (short)function,
                Subfunction = (short)subfunction,
                Index = 1,
                PacketType = OxygenProtocolType.dsp_linear_data,

                Data = new List<int>() { value ? 1 : 0 }
            };

            SendPacket(packet, true);
        }

        /// <summary>
        /// Sends Bluetooth controls on function 7 at index 1. Discoverable writes the requested
        /// value. Accepting a call writes accept_call 1, while declining writes onhook with 1.
        /// Force-disconnect always writes action 0, and other commands are ignored.
        /// </summary>
        public override void SetBluetooth(BluetoothCommand cmd, Source sender, bool value)
        {
            if (udp == null)
                return;

            int intValue = value ? 1 : 0;
            OxygenProtocolHardwareSubFunction subfunction = 0;
            if (cmd == BluetoothCommand.discoverable)
                subfunction = OxygenProtocolHardwareSubFunction.discoverable;
            else if (cmd == BluetoothCommand.accept_call)
            {
                if (value)
                    subfunction = OxygenProtocolHardwareSubFunction.accept_call;
                else
                {
                    subfunction = OxygenProtocolHardwareSubFunction.onhook;
                    intValue = 1;
                }
            }
            else if (cmd == BluetoothCommand.force_disconnect)
            {
                subfunction = OxygenProtocolHardwareSubFunction.action;
                intValue = 0;
            }
            else
                return;

            OxygenProtocolCategory category;
            // The category comes from the sending source's entry, or hardware when it has none.
            if (!internalDeviceCategory.TryGetValue(sender, out category))
                category = OxygenProtocolCategory.hardware;

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set bt " + cmd.ToString() + " " + value.ToString());

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Function = 7,
                Subfunction = (short)subfunction,
                Index = 1,
                PacketType = OxygenProtocolType.dsp_linear_data,

                Data = new List<int>() { intValue }
            };

            SendPacket(packet, true);
        }

        /// <summary>
        /// Switches the mic's GPO line through function 1, subfunction 5 at the mic's category and
        /// index. Mics without an index entry are ignored.
        /// </summary>
        public void SetMicrophoneGPO(SourceMicGPI mic, bool value)
        {
            if (udp == null)
                return;

            SourceMicData smd;
            if (!sourceMicIndexes.TryGetValue(mic, out smd))
                return;

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = smd.Category,
                Function = 1,
                Subfunction = 5,
                Index = smd.Index,
                PacketType = OxygenProtocolType.dsp_linear_data,

                Data = new List<int>() { value ? 1 : 0 }
            };

            SendPacket(packet, true);
        }

        /// <summary>
        /// Sends telephone hook or telset state on function 6 at index 1, with data 1 or 0. Other
        /// commands are ignored.
        /// </summary>
        public override void SetTelephone(TelephoneCommand cmd, Source sender, bool value)
        {
            if (udp == null)
                return;

            OxygenProtocolHardwareSubFunction subfunction = 0;
            if (cmd == TelephoneCommand.hook)
                subfunction = OxygenProtocolHardwareSubFunction.hook;
            else if (cmd == TelephoneCommand.telset)
                subfunction = OxygenProtocolHardwareSubFunction.telset;
            else
                return;

            OxygenProtocolCategory category;
            if (!internalDeviceCategory.TryGetValue(sender, out category))
                category = OxygenProtocolCategory.hardware;

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set telephone " + cmd.ToString() + " " + value.ToString());

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Function = 6,
                Subfunction = (short)subfunction,
                Index = 1,
                PacketType = OxygenProtocolType.dsp_linear_data,

                Data = new List<int>() { value ? 1 : 0 }
            };

            SendPacket(packet, true);
        }

        /// <summary>
        /// Sets the gain of one input on a selection bus after adding the bus output offset.
        /// Monitoring buses use a two-function gain pair from their table. Other buses use the
        /// single-selection table, then the output table. A bus or input found in neither table, or
        /// a null input, sends nothing.
        /// </summary>
        public override void SetBusGainSingleSel(IBus bus, IBusInputEntity input, double gain)
        {
            if (input == null)
                return;

            // compute gain offset setting
            double gain_value = gain;
            double pointOffset;
            if (OffsetManager != null && OffsetManager.OutGainOffsets.TryGetValue(bus, out pointOffset))
                gain_value += pointOffset;

            // assume monitoring type
            if (bus is BusMonitoring)
            {
                BusMonitoring bm = bus as BusMonitoring;

                if (!monitoringMatrixIndexes.ContainsKey(bm))
                    return;

                if (!monitoringMatrixIndexes[bm].ContainsKey(input))
                    return;

                MixerCommand command = monitoringMatrixIndexes[bm][input];
                // Functions 0 and 1 are the normal pair. When BusExt carries a mic or digital
                // source and the entry has at least four functions, functions 2 and 3 are written
                // instead.
                if (input == BusExt && 
                    (BusExt.SelectedSource is SourceMicMono || BusExt.SelectedSource is SourceDigital) && 
                    monitoringMatrixIndexes[bm][input].Functions.Length > 3)
                    command = new MixerCommand(new [] {monitoringMatrixIndexes[bm][input].Functions[2], monitoringMatrixIndexes[bm][input].Functions[3]});
                else
                    command = new MixerCommand(new [] {monitoringMatrixIndexes[bm][input].Functions[0], monitoringMatrixIndexes[bm][input].Functions[1]});

                EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set input " + input.Name + " on BUS " + bm.Name + " with gain " + gain_value);

                SendGainCommand(OxygenProtocolCategory.audio_other, command, gain_value);
            }
            // standard bus
            else
            {
                MixerCommand command = null;
                MixerCommand command_zero_gain = null;
                OxygenProtocolCategory cat = OxygenProtocolCategory.audio_other;
                if (singleSelectionMatrixIndexes.ContainsKey(bus))
                {
                    if (!singleSelectionMatrixIndexes[bus].ContainsKey(input))
                        return;

                    command_zero_gain = singleSelectionMatrixIndexes[bus][input];
                    command = command_zero_gain;

                    // Commands longer than two functions carry extra entries, so only the first
                    // pair carries the gain.
                    if (command.Functions.Length > 2)
                        command = new MixerCommand(new[] { command.Functions[0], command.Functions[1] });

                    // The same alternate-pair rule as monitoring applies when this selection bus
                    // currently selects a monitoring bus.
                    if (bus as BusSingleSelection != null && (bus as BusSingleSelection).SelectedSource is BusMonitoring)
                    {
                        if (input == BusExt && 
                            (BusExt.SelectedSource is SourceMicMono || BusExt.SelectedSource is SourceDigital) && 
                             command_zero_gain.Functions.Length > 3)
                            command = new MixerCommand(new [] {command_zero_gain.Functions[2], command_zero_gain.Functions[3]});
                    }

                    cat = OxygenProtocolCategory.audio_other;
                }
                else if (singleSelectionOutputMatrixIndexes.ContainsKey(bus))
                {
                    if (!singleSelectionOutputMatrixIndexes[bus].ContainsKey(input))
                        return;

                    command = singleSelectionOutputMatrixIndexes[bus][input];
                    cat = OxygenProtocolCategory.audio_output;
                }

                if (command == null)
                    return;

                EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set input " + input.Name + " on BUS " + bus.Name + " with gain " + gain_value);
                SendGainCommand(cat, command, gain_value);
                // The zero-gain check uses the requested gain before the offset. A muted request
                // therefore never writes GainZeroFunctions, which keeps ResetMatrix from opening
                // them.
                if (command_zero_gain != null && command_zero_gain.GainZeroFunctions != null && gain > EngineHelper.MutedBLevel)
                {
                    MixerCommand zg_command = new MixerCommand(command_zero_gain.GainZeroFunctions);
                    SendGainCommand(cat, zg_command, 0);
                }
            }
        }

        /// <summary>
        /// Only OutputStereoMode outputs have gain evaluators here. Their Mode is cast to the
        /// source stereo-mode type and the evaluator's packets are sent. Any other output type, or
        /// one without an evaluator, sends nothing.
        /// </summary>
        public override void SetOutputGain(Output output, double gain, bool stereoModeChange)
        {
            if (output == null)
                return;

            List<OxygenPacket> packets = null;

            // compute gain offset setting
            double gain_value = gain;
            double pointOffset;
            if (OffsetManager != null && OffsetManager.OutGainOffsets.TryGetValue(output, out pointOffset))
                gain_value += pointOffset;

            if (output is OutputStereoMode)
            {
                OutputStereoMode ism = output as OutputStereoMode;

                if (!outMatrixGainIndexes.ContainsKey(ism))
                    return;

                packets = outMatrixGainIndexes[output].GetGainPackets(gain_value, (SourceStereoModeValue)ism.Mode, stereoModeChange);
            }

            if(packets != null)
            {
                EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set output " + output.Name + " gain to " + gain_value);
                foreach (OxygenPacket p in packets)
                    SendPacket(p);
            }
        }

        /// <summary>
        /// Writes the phase of a mono source through the first function of its phase entry. A zero
        /// OverrideCategory falls back to audio_input in SendSourcePhasePacket.
        /// </summary>
        public override void SetSourcePhase(Source source, PhaseValue value)
        {
            if (udp == null)
                return;

            if (!sourcePhaseIndexes.ContainsKey(source))
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set source " + source.Name + " Phase = " + value);

            SendSourcePhasePacket(value, sourcePhaseIndexes[source].OverrideCategory, sourcePhaseIndexes[source].Functions[0]);
        }

        public override void SetSourceMicTbMode(SourceMicMono sourceMicMono, MicTBModeValue micTbMode)
        {
        }

        /// <summary>
        /// Writes phantom power (1 or 0) to function 1, subfunction 2 at the mic's address. Unlike
        /// most writes it is sent without transport logging.
        /// </summary>
        public override void SetSourcePlus48Enable(SourceMicMono sourceMicMono, bool plus48enable)
        {
            if (udp == null)
                return;

            if (!sourceMicIndexes.ContainsKey(sourceMicMono))
                return;

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = sourceMicIndexes[sourceMicMono].Category,
                Index = sourceMicIndexes[sourceMicMono].Index,
                Function = 1,
                Subfunction = 2,
                PacketType = OxygenProtocolType.dsp_linear_data,
                Data = new List<int>() { (plus48enable ? 1 : 0) }
            };

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Set Phantom of " + sourceMicMono.Name + " : " + (plus48enable ? "on" : "off"));
            SendPacket(packet, false);
        }

        /// <summary>
        /// Merges the vumeters visible on all vumeter surfaces into two arrays indexed by DSP
        /// signal id. Sampling mode takes the highest mode any surface requests for that signal.
        /// Linear mode is flagged at the lower id of a stereo pair whose source signal is attached.
        /// Both arrays go out even when no surface shows a meter, leaving every entry zero.
        /// </summary>
        public void UpdateVuMeterSignalsSamplingAndMode()
        {
            List<int> samplingMode = new List<int>(new int[vuMeterSignalsSamplingAndModeCount]);
            List<int> linearMode = new List<int>(new int[vuMeterSignalsSamplingAndModeCount]);

            foreach (ISurface s in SurfaceManager.Instance.Surfaces)
            {
                if (!(s is IVuMeterSurface))
                    continue;

                var visibleVuMeters = (s as IVuMeterSurface).GetVisibleVuMetersAndSamplingMode();
                if (visibleVuMeters == null)
                    continue;

                foreach (var item in visibleVuMeters)
                {
                    VuMeter vm = item.Item1;
                    OxygenProtocolMultiFunctionSignalsSampleMode sampleMode = item.Item2;

                    if (!vm.Enable)
                        continue;

                    if (vm.EngineIdL >= samplingMode.Count)
                        continue;

                    if (vm.EngineIdL < 0)
                        continue;

                    // Example: two surfaces show a meter with ids L=4, R=5, at modes 1 and 2. Both
                    // samplingMode[4] and [5] become 2, and linearMode[4] becomes 1 if a source
                    // signal is attached. A meter with L equal to R never sets linear mode.
                    samplingMode[vm.EngineIdL] = Math.Max(samplingMode[vm.EngineIdL], (int)sampleMode);
                    if (vm.EngineIdL != vm.EngineIdR)
                    {
                        samplingMode[vm.EngineIdR] = Math.Max(samplingMode[vm.EngineIdR], (int)sampleMode);
                        if (vm.SourceSignalAttached)
                            linearMode[Math.Min(vm.EngineIdL, vm.EngineIdR)] = 1;
                    }
                }
            }

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = 7,
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,
                Data = samplingMode
            };

            // Sampling modes go to multi_data function 7 and linear flags to function 10, both as
            // special values.
            SendPacket(packet);

            packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = 10,
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,
                Data = linearMode
            };

            SendPacket(packet);
        }

        /// <summary>
        /// Writes the frequency enum value to subfunction 3 of audio_other functions 4 and 5,
        /// reusing one packet object for both sends.
        /// </summary>
        public virtual void SetToneGeneratorFrequency(ToneGeneratorFrequency frequency)
        {
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.audio_other,
                Index = 0,
                Function = 4,
                Subfunction = 3,
                PacketType = OxygenProtocolType.dsp_linear_data,
                Data = new List<int>() { (int)frequency }
            };
            SendPacket(packet);

            packet.Function = 5;
            packet.Subfunction = 3;
            SendPacket(packet);
        }

        /// <summary>
        /// Sends seven words on multi_data function 16: a mode word of 0 (manual), then year,
        /// month, day, hour, minute and second of the time as given. Milliseconds are dropped and
        /// no time-zone conversion is done.
        /// </summary>
        public virtual void SetDateTimeValue(DateTime time)
        {
            var packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = 16,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int>()
            };

            packet.Data.Add(0); //0-Manual, 1-NTP

            // Datetime
            packet.Data.Add(time.Year);
            packet.Data.Add(time.Month);
            packet.Data.Add(time.Day);
            packet.Data.Add(time.Hour);
            packet.Data.Add(time.Minute);
            packet.Data.Add(time.Second);

            EngineLogger.AddLog(ENUM_LogType.LOG_INFO, $"Send date/time packet {packet}");
            SendPacket(packet);
        }

        /// <summary>
        /// Uses the same seven-word layout as SetDateTimeValue, with the mode word set to 1 for NTP
        /// or 0, followed by six zeros in place of the date fields.
        /// </summary>
        public virtual void SetDateTimeNTP(bool ntpOn)
        {
            var packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = 16,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int> { ntpOn ? 1 : 0, 0, 0, 0, 0, 0, 0}
            };

            SendPacket(packet);
        }

        public void UpdateDSPVersion()
        {
            SendVersionInfoPacket();
        }

        /// <summary>
        /// Sets the transport's stress-test flag when the sum of the three mode values is non-zero.
        /// Then sends reset plus the three modes as four words on multi_data function 17.
        /// </summary>
        public void SetDiagnosticTest(bool reset, SystemStressMode stressMode, StressMode internalMicro, BusinessStressMode externalBusinessLogic)
        {
            if ((int)stressMode + (int)internalMicro + (int)externalBusinessLogic == 0)
                udp.StressTestRunning = false;
            else
                udp.StressTestRunning = true;

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Send Diagnostic test packet: reset=" + reset + " - " + EnumHelper.GetDescription(stressMode) + " - " + EnumHelper.GetDescription(internalMicro) + " - " + EnumHelper.GetDescription(externalBusinessLogic));

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = 17,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int>()
                {
                    reset ? 1 : 0,
                    (int)stressMode,
                    (int)internalMicro,
                    (int)externalBusinessLogic
                }
            };

            SendPacket(packet);
        }

        /// <summary>
        /// Mutes every crosspoint in the monitoring, single-selection and output-selection tables
        /// through SetBusGainSingleSel, so offsets and alternate-pair rules still apply. Main and
        /// N-1 matrix crosspoints are not touched.
        /// </summary>
        public override void ResetMatrix()
        {
            foreach (BusMonitoring bm in monitoringMatrixIndexes.Keys)
            {
                foreach (IBusInputEntity ien in monitoringMatrixIndexes[bm].Keys)
                    SetBusGainSingleSel(bm, ien, EngineHelper.MutedBLevel);
            }

            foreach (IBus ib in singleSelectionMatrixIndexes.Keys)
            {
                foreach (IBusInputEntity ien in singleSelectionMatrixIndexes[ib].Keys)
                    SetBusGainSingleSel(ib, ien, EngineHelper.MutedBLevel);
            }

            foreach (IBus ib in singleSelectionOutputMatrixIndexes.Keys)
            {
                foreach (IBusInputEntity ien in singleSelectionOutputMatrixIndexes[ib].Keys)
                    SetBusGainSingleSel(ib, ien, EngineHelper.MutedBLevel);
            }
        }

        /// <summary>
        /// Status 0 (problem detected) and 2 (recovery failed) block all outgoing traffic. Status 1
        /// marks the engine not loaded, re-enables output and fires a reinit request so state is
        /// resent. Any other status is ignored.
        /// </summary>
        public void ManageHardwareStatus(int status, string boardName)
        {
            if (status == 0 || status == 2)
            {
                if(status == 0)
                    EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, this.GetType().Name + " Detected problem on " + boardName + ": block output traffic towards it and wait for recovery");
                else
                    EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, this.GetType().Name + " Detected problem on " + boardName + ": recovery failed");

                SetOutputEnabled(false);
            }
            else if(status == 1)
            {
                EngineLogger.AddLog(ENUM_LogType.LOG_ERROR, this.GetType().Name + " Recovered problem on " + boardName + ": refreshing status");
                EngineLoaded = false;
                SetOutputEnabled(true);
                FireEngineReinitRequest();
            }
        }

        /// <summary>
        /// Enabling output restarts the inactivity timer from now, so the outage is not counted as
        /// silence and the watchdog does not fire at once.
        /// </summary>
        public void SetOutputEnabled(bool enabled)
        {
            if(enabled)
                generalStatusLastUpdateOk = MonotonicClock.UtcNow;

            outputEnabled = enabled;
        }

        #endregion

        #region properties

        /// <summary>
        /// Monitoring buses assigned by derived classes. InitMixerEntities uses all of them except
        /// the guest headphone bus without null checks.
        /// </summary>
        public BusMonitoringStudio BusStudioHdp { get; protected set; }
        public BusMonitoringGuest BusStudioHdpGuest { get; protected set; }
        public BusMonitoringStudio BusStudioSpk { get; protected set; }
        
        public BusMonitoringControlRoom BusControlRoomHdp { get; protected set; }
        public BusMonitoringControlRoom BusControlRoomSpk { get; protected set; }
        
        public BusSingleSelection BusTbControlRoom { get; protected set; }
        public BusSingleSelection BusTbStudio { get; protected set; }

        public BusRec BusRec1 { get; protected set; }
        public BusRec BusRec2 { get; protected set; }

        /// <summary>
        /// BusExt is checked by identity in SetBusGainSingleSel: its selected source decides which
        /// function pair of a crosspoint carries the gain.
        /// </summary>
        public BusSingleSelection BusExt { get; protected set; }
        public BusSingleSelection BusExt2 { get; protected set; }

        public SourceToneGenerator ToneGenerator { get; protected set; }

        public Dictionary<SourceMicMono, SourceMicData> SourceMicIndexes { get { return sourceMicIndexes; } }

        /// <summary>
        /// Filled by general status replies. Its WorkStatus decides EngineLoaded and is copied into
        /// the bridge version on each version reply.
        /// </summary>
        public BridgeState BridgeState { get; set; }
        /// <summary>
        /// Filled by version replies. A Master version of -1.0 is treated as not yet read, and
        /// ExecuteDoWork keeps requesting it.
        /// </summary>
        public TaltavioDSPVersion DSPVersion { get; set; }

        /// <summary>
        /// The getter blocks for up to about two seconds waiting for the DSP reply. The setter
        /// writes non-volatile memory, then pauses 200 ms.
        /// </summary>
        public string SerialNumber
        {
            get { return GetSerialNumber(); }
            set { SetSerialNumber(value); }
        }
        public string MacAddress
        {
            get { return GetMacAddress(); }
            set { SetMacAddress(value); }
        }
        /// <summary>
        /// When false, ExecuteDoWork stops all periodic requests and the inactivity watchdog, but
        /// it still dequeues and routes received packets.
        /// </summary>
        public bool AutomaticRequestEnabled { get; set; }

        #endregion

        #region DO_WORK METHOD

        /// <summary>
        /// This method is called by thread pool every INTERVAL, executes engine module operations
        /// </summary>
        /// <param name="o">null, not used</param>
        protected override void ExecuteDoWork(object o)
        {
            if (udp == null)
                return;

            // Only one received packet is handled per tick. A failed dequeue ends the tick early,
            // so polling waits for the next tick.
            if (udp.AudioInputQueue.Count != 0)
            {
                OxygenPacket result;
                if (!udp.AudioInputQueue.TryDequeue(out result))
                    return;

                if (result != null)
                    CommandReceived(result);
            }

            var now = MonotonicClock.UtcNow;
            // Vumeter and GPI/telephone/Bluetooth polling start only once instance state is
            // loaded. Each timestamp advances only when its request is sent.
            if (InstanceStateLoaded && AutomaticRequestEnabled)
            {
                // manage vumeter request
                if (now - vumeterLastUpdate > vumeterUpdateInterval)
                {
                    SendVumeterRequest();
                    vumeterLastUpdate = now;
                }

                // manage gpi/telbt request
                if (now - gpiTelBtLastUpdate > gpiTelBtUpdateInterval)
                {
                    SendGpiTelBtStatusRequest();
                    SendExternalGpiRequest();
                    gpiTelBtLastUpdate = now;
                }
            }

            TimeSpan generalStatusUpdateInterval;
            if (EngineLoaded && AutomaticRequestEnabled)
                generalStatusUpdateInterval = generalStatusUpdateIntervalSlow;
            else
                generalStatusUpdateInterval = generalStatusUpdateIntervalFast;
            
            const int maxCheckInactivityS = MaxCheckInactivityS;

            // The watchdog runs at most once per second and only while the engine is loaded. It is
            // suspended while output is disabled, automatic requests are off or a debugger is
            // attached.
            if (now - generalStatusLastUpdateCheck >= TimeSpan.FromSeconds(1))
            {
                if (EngineLoaded)
                {
                    if (outputEnabled && !Debugger.IsAttached && AutomaticRequestEnabled)
                    {
                        long timeElapsedS = (long)(MonotonicClock.UtcNow - generalStatusLastUpdateOk).TotalSeconds;
                        // Any proof of life within the limit clears the escalation counter.
                        if (timeElapsedS < maxCheckInactivityS)
                            generalStatusUpdateErrorCounter = 0;

                        // Example with the 15 s limit: at 15 s of silence the counter goes from 0
                        // to 1 and the socket is reinitialized. Between 16 and 29 s, 15*2 is not
                        // reached, so nothing happens. At 30 s the counter goes to 2, the engine
                        // is marked not loaded, the interface process is restarted and a reinit is
                        // requested.
                        if (timeElapsedS >= maxCheckInactivityS * (generalStatusUpdateErrorCounter + 1))
                        {
                            generalStatusUpdateErrorCounter++;
                            if (timeElapsedS >= maxCheckInactivityS * 2)
                            {
                                EngineLoaded = false;
                                EngineLogger.ShowMessageAndAddLog(MessageBoxType.Error, $"Mixer interface communication problem: {timeElapsedS} seconds of inactivity, restarting process", 60000);
                                SystemHelper.RestartMixerInterfaceProcess();
                                FireEngineReinitRequest();
                            }
                            else if (timeElapsedS >= maxCheckInactivityS)
                            {
                                EngineLogger.ShowMessageAndAddLog(MessageBoxType.Error, $"Mixer interface communication problem: {timeElapsedS} seconds of inactivity, reinitialize socket", 5000);
                                SystemHelper.RestartMixerInterfaceSocket();
                            }
                        }
                    }
                    generalStatusLastUpdateCheck = now;
                }

            }

            // General status is requested on the fast or slow interval. While loaded with the
            // Master version still at -1.0, the version request is repeated too; under a debugger
            // the major number is forced to 1 to stop the repeats.
            if (now - generalStatusLastUpdateRequest > generalStatusUpdateInterval)
            {
                if (AutomaticRequestEnabled)
                {
                    SendGeneralStatusRequest();

                    if (EngineLoaded && DSPVersion.Master.Major == -1 && DSPVersion.Master.Minor == 0)
                    {
                        if (Debugger.IsAttached)
                        {
                            DSPVersion.Master.Major = 1;
                        }
                        else
                        {
                            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Master board version not yet available, send request again");
                            SendVersionInfoPacket();
                        }
                    }
                }

                generalStatusLastUpdateRequest = now;
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Send a compressor setting to DSP
        /// </summary>
        /// <param name="functionIndex">function index based on source name</param>
        /// <param name="source">compressor mixer control settings</param>
        protected virtual void SendCompressorPacket(short functionIndex, Source source, ICompressorSettings compressor, OxygenProtocolCategory category)
        {
            // Only CompressorSettings instances are sent; null or other implementations are
            // ignored. Range settings are turned into step indexes, and the controller fills 54
            // coefficient words plus detector type, detector filter and output gain. These are
            // sent as subfunctions 1-4 of one function.
            if (source == null)
                return;

            if (compressor == null)
                return;
            if (!(compressor is CompressorSettings))
                return;

            int[] coeffs = new int[54];
            int bypassMode = 0;
            int detectorType = 0;
            int detectorFilter = 0;
            int outputGain = 0;

            CompressorSettings cs = compressor as CompressorSettings;

            // Example: a threshold of -20 with minimum -40 and step 0.5 becomes index 40.
            int ratio = GetIntValueFromRangeValue(cs.CompressionRatio);
            int threshold = GetIntValueFromRangeValue(cs.CompressionThreshold);
            int limiter = GetIntValueFromRangeValue(cs.LimitingThreshold);
            int expansionRatio = GetIntValueFromRangeValue(cs.ExpansionRatio);
            int expansionThreshold = GetIntValueFromRangeValue(cs.ExpansionThreshold);

            CompressorController.ElabCompressorCoeff(cs.Enable,
                                                      ratio,
                                                      threshold,
                                                      limiter,
                                                      expansionRatio,
                                                      expansionThreshold,
                                                      (int)cs.AttackSpeed.ApplyedValue,
                                                      (int)cs.ReleaseSpeed.ApplyedValue,
                                                      (int)cs.HoldTime.ApplyedValue,
                                                      coeffs, ref bypassMode, ref detectorType, ref detectorFilter, ref outputGain);

            // build DSP packet
            List<int> data = new List<int>(coeffs);

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Index = 0,
                Function = functionIndex,
                Subfunction = 1,
                PacketType = OxygenProtocolType.dsp_comp_block_data,
                Data = new List<int>() { 0 },
            };

            // The source's engine gain is muted and, if on air, the source is taken off air while
            // the coefficients change. Both are restored after all four packets, so the update is
            // applied while the source is silent.
            double previousGain = source.GainValue;
            source.SetEngineGain(EngineHelper.MutedBLevel);
            bool onStart = source.OnAir;
            if (onStart)
                source.FireOnStartChangeRequest(false, false);

            // Subfunction 1 carries the coefficient block as block data. Subfunctions 2-4 are
            // single linear-data words, so the packet type switches after the first send.
            packet.Subfunction = 1;
            packet.Data = data;

            SendPacket(packet);

            packet.Subfunction = 2;
            packet.Data = new List<int>() { detectorType };
            packet.PacketType = OxygenProtocolType.dsp_linear_data;
            SendPacket(packet);

            packet.Subfunction = 3;
            packet.Data = new List<int>() { outputGain };
            SendPacket(packet);

            packet.Subfunction = 4;
            packet.Data = new List<int>() { detectorFilter };
            SendPacket(packet);

            source.SetEngineGain(previousGain);
            if (onStart)
                source.FireOnStartChangeRequest(true, false);
        }

        /// <summary>
        /// Manage packets received from DSP updating memory values on engine matrix
        /// </summary>
        /// <param name="packet"></param>
        protected virtual void CommandReceived(OxygenPacket packet)
        {
            // if is a response to a command
            if (packet.Command == OxygenProtocolCommand.response)
            {
                // if it's about vumeter levels data package
                if (packet.Category == OxygenProtocolCategory.multi_data && packet.Function == 2 && packet.PacketType == OxygenProtocolType.signals)
                {
                    SetLevelsDataPackage(packet.Data);
                }
                else if (packet.Category == OxygenProtocolCategory.multi_data && packet.Function == 5 && packet.PacketType == OxygenProtocolType.special_values)
                {
                    SetGpioTelBtDataPackage(packet.Data);
                }
                // if it's a multicategory 
                else if (packet.Category == OxygenProtocolCategory.multi_data && packet.PacketType == OxygenProtocolType.special_values)
                {
                    if (packet.Function == 11)
                        SetSerialNumberPackage(packet.Data);
                    else if (packet.Function == 12)
                        SetMacAddressPackage(packet.Data);
                    else if (packet.Function == 15)
                        SetVersionInfoPackage(packet);
                }
                else if (packet.Category == OxygenProtocolCategory.info && packet.Function == 6)
                {
                    SetGeneralInfoDataPackage(BridgeState, packet.Data);
                }
            }
        }

        /// <summary>
        /// Send a complete set of packets related to a gain value
        /// </summary>
        /// <param name="command">Structure representing category, command and function to use</param>
        /// <param name="gain">Gain value (dB)</param>
        protected void SendGainCommand(OxygenProtocolCategory category, MixerCommand command, double gain)
        {
            SendGainCommand(category, command, gain, null, false);
        }

        #region gain specific methods

        /// <summary>
        /// Sends one log-data packet per function of the command, reusing one packet object, in
        /// thousandths of a dB truncated to int. With a balance and at least two functions,
        /// function 0 takes gain minus balance and function 1 gain plus balance. A balance at its
        /// maximum mutes function 0, and at its minimum mutes function 1. Functions past index 1
        /// are always written at 0 dB.
        /// </summary>
        private void SendGainCommand(OxygenProtocolCategory category, MixerCommand command, double gain, RangeValue balance, bool amplifyWithBalance)
        {
            if (udp == null)
                return;

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = command.OverrideCategory > 0 ? command.OverrideCategory : category,
                Index = 0,
                Function = 0,
                Subfunction = 0,
                PacketType = OxygenProtocolType.dsp_log_data
            };

            double gainValue = gain;
            for (int i = 0; i < command.Functions.Length; i++)
            {
                if (balance != null && command.Functions.Length > 1)
                {
                    // Example: gain -10 with balance +3 sends -13000 on function 0 and -7000 on
                    // function 1. Without amplification (tone generator) both get -10000 unless
                    // the balance sits at an extreme.
                    if (i == 0)
                    {
                        if (balance.ApplyedValue == balance.MaxValue)
                            gainValue = EngineHelper.MutedBLevel;
                        else if (amplifyWithBalance)
                            gainValue = gain - balance.ApplyedValue;
                        else
                            gainValue = gain;
                    }
                    else if (i == 1)
                    {
                        if (balance.ApplyedValue == balance.MinValue)
                            gainValue = EngineHelper.MutedBLevel;
                        else if (amplifyWithBalance)
                            gainValue = gain + balance.ApplyedValue;
                        else
                            gainValue = gain;
                    }
                }

                if (i > 1)
                    gainValue = 0;

                int gainInt = (int)(gainValue * 1000); // DSP expects value * 1000 as int

                MixerFunction function = command.Functions[i];
                packet.Function = (short)function.FunctionIndex;
                packet.Subfunction = (short)function.SubfunctionIndex;
                packet.Data = new List<int>() { gainInt };
                SendPacket(packet);
            }
        }

        #endregion

        #region vumeter specific methods

        /// <summary>
        /// Send a packet request to DSP for vumeter levels
        /// </summary>
        public void SendVumeterRequest()
        {
            // Read request with no data words and no transport logging. The reply comes back as a
            // multi_data function 2 signals response and is spread to the vumeters by
            // SetLevelsDataPackage.
            if (udp == null)
                return;

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.read,
                Category = OxygenProtocolCategory.multi_data,
                Function = 2,
                Subfunction = 0,
                Index = 0,
                PacketType = OxygenProtocolType.signals,
                Data = new List<int>() // save byte is a request
            };

            SendPacket(packet, false);
        }

        #endregion

        /// <summary>
        /// Clears the stored text, sends an unlogged read for audio_input function 129, subfunction
        /// 1, and returns the field as it stands when the send returns.
        /// </summary>
        public string GetAudioLevels()
        {
            audioLevels = string.Empty;
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.read,
                Category = OxygenProtocolCategory.audio_input,
                Function = 129,
                Subfunction = 1,
                Index = 0,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new List<int>()
            };
            SendPacket(packet, false);

            return audioLevels;
        }

        /// <summary>
        /// Send a packet request to DSP for external gpi, telco and telset status
        /// </summary>
        protected virtual void SendGpiTelBtStatusRequest()
        {
            // The reply (multi_data function 5, special values) goes to the derived class's
            // SetGpioTelBtDataPackage.
            if (udp == null)
                return;

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.read,
                Category = OxygenProtocolCategory.multi_data,
                Function = 5,
                Subfunction = 0,
                Index = 0,
                PacketType = OxygenProtocolType.special_values,
                Data = new List<int>() // save byte is a request
            };

            SendPacket(packet, false);
        }

        /// <summary>
        /// Send a packet request to DSP for input node general status
        /// </summary>
        private void SendGeneralStatusRequest()
        {
            // The request packet comes from EngineFactory. Its reply (info function 6) drives
            // EngineLoaded and the inactivity watchdog through SetGeneralInfoDataPackage.
            if (udp == null)
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_TRACE, "Sending general status request");
            OxygenPacket packet = EngineFactory.GetGeneralInfoGetPacket();
            SendPacket(packet, false);
        }

        /// <summary>
        /// Send a packet request to DSP for gpi status (can be used for gpi line setting via inheritance)
        /// </summary>
        private void SendExternalGpiRequest()
        {
            // Two unlogged reads of hardware function 3 at index 1, for subfunctions 3 and 4.
            if (udp == null)
                return;

            {
                OxygenPacket packet = new OxygenPacket()
                {
                    Command = OxygenProtocolCommand.read,
                    Category = OxygenProtocolCategory.hardware,
                    Function = 3,
                    Subfunction = 3,
                    Index = 1,
                    PacketType = OxygenProtocolType.dsp_linear_data,
                    Data = new List<int>()
                    {
                    }
                };
                SendPacket(packet, false);
            }

            {
                OxygenPacket packet = new OxygenPacket()
                {
                    Command = OxygenProtocolCommand.read,
                    Category = OxygenProtocolCategory.hardware,
                    Function = 3,
                    Subfunction = 4,
                    Index = 1,
                    PacketType = OxygenProtocolType.dsp_linear_data,
                    Data = new List<int>()
                    {
                    }
                };
                SendPacket(packet, false);
            }
        }

        /// <summary>
        /// Send an equalizer setting to DSP
        /// </summary>
        /// <param name="functionIndex">function index based on source name</param>
        /// <param name="source">eq mixer control settings</param>
        private void SendEqCommand(MixerCommand command, Source source)
        {
            // Turns every EQ band into a biquad and appends five words per band, in the order A2,
            // A1, A0, B2, B1, each scaled by 2^24 and rounded. The B0 value is not part of the
            // list. The same coefficient list is then sent to every function of the command.
            if (udp == null)
                return;

            if (source.Eq == null)
                return;

            List<int> coeffs = new List<int>();

            foreach (IEqBiQuadSettings eqBiQuad in source.Eq.BandSettings.Values)
            {
                bool isEqEnabled = false;
                EqBiquadFilter bqf = new EqBiquadFilter();
                EngineHelper.SetEqFilter(false, eqBiQuad, bqf, ref isEqEnabled);

                double B0, B1, B2, A0, A1, A2;
                B0 = B1 = B2 = A0 = A1 = A2 = 0.0d;
                
                // Enabled bands negate the filter's B1 and B2. A disabled band becomes a
                // pass-through with A0 = 1 and the rest 0, so it still occupies its five words.
                if (isEqEnabled)
                {
                    B2 = -bqf.B2;
                    B1 = -bqf.B1;
                    B0 = bqf.B0;
                    A0 = bqf.A0;
                    A2 = bqf.A2;
                    A1 = bqf.A1;
                }
                else
                {
                    A0 = 1;
                }

                // Example: 0.5 becomes 8388608 and 1 becomes 16777216, so a disabled band sends 0,
                // 0, 16777216, 0, 0.
                coeffs.Add((int)Math.Round((A2 * (1 << 24))));
                coeffs.Add((int)Math.Round((A1 * (1 << 24))));
                coeffs.Add((int)Math.Round((A0 * (1 << 24))));
                coeffs.Add((int)Math.Round((B2 * (1 << 24))));
                coeffs.Add((int)Math.Round((B1 * (1 << 24))));

                EngineLogger.AddLog(ENUM_LogType.LOG_2, "Setting band " + eqBiQuad.Name.PadRight(20) + " A0=" + B0 + " A1=" + B1 + " A2=" + B2 + " B0=" + A0 + " B1=" + A1 + " B2=" + A2);
            }

            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = command.OverrideCategory > 0 ? command.OverrideCategory : OxygenProtocolCategory.audio_eq,
                Index = 0,
                Subfunction = 1,
                PacketType = OxygenProtocolType.dsp_eq_block_data,
                Data = coeffs,
            };

            foreach (MixerFunction function in command.Functions)
            {
                packet.Function = (short)function.FunctionIndex;
                packet.Subfunction = 1;
                SendPacket(packet);
            }
        }

        /// <summary>
        /// Converts a range setting to its step count above the minimum, truncated by the cast, and
        /// returns 0 for a null range. For example, 3.7 with minimum 0 and step 1 gives 3.
        /// </summary>
        protected int GetIntValueFromRangeValue(RangeValue range)
        {
            if (range == null)
                return 0;

            int intValue = (int)((range.ApplyedValue - range.MinValue) / range.Step);
            return intValue;
        }

        /// <summary>
        /// EngineFactory parses the reply, and unparsed data is ignored. The engine counts as
        /// loaded from the ready work status upward, and each loaded reply refreshes the
        /// proof-of-life time the watchdog measures against.
        /// </summary>
        private void SetGeneralInfoDataPackage(BridgeState bridgeState, List<int> data)
        {
            bool res = EngineFactory.SetGeneralInfoData(ref bridgeState, data);
            if (res == false)
                return;

            EngineLogger.AddLog(ENUM_LogType.LOG_TRACE, "Received general status response: " + bridgeState.WorkStatus);
            EngineLoaded = (bridgeState.WorkStatus >= BridgeWorkingStatus.ready);

            if (EngineLoaded)
                generalStatusLastUpdateOk = MonotonicClock.UtcNow;
        }

        /// <summary>
        /// Every available source and bus receives the whole level array and picks its own signals
        /// by engine id.
        /// </summary>
        private void SetLevelsDataPackage(List<int> data)
        {
            foreach (Source s in AvailableSources)
                FireVumeterLevelChange(s, data);

            foreach (Bus b in AvailableBuses)
                FireVumeterLevelChange(b, data);
        }

        /// <summary>
        /// Reports post-gain and pre-gain levels for an entity's vumeters. An engine id outside the
        /// array leaves that side at the muted level.
        /// </summary>
        private void FireVumeterLevelChange(IVuMeteredMixerEntity entity, List<int> dspVuMeterData)
        {
            if (entity == null)
                return;

            if (entity.VuMeterPostGain != null)
            {
                double level_l = EngineHelper.MutedBLevel;
                double level_r = EngineHelper.MutedBLevel;

                if (entity.VuMeterPostGain.EngineIdL >= 0 && entity.VuMeterPostGain.EngineIdL < dspVuMeterData.Count)
                    level_l = (dspVuMeterData[entity.VuMeterPostGain.EngineIdL]) / 1000;
                if (entity.VuMeterPostGain.EngineIdR >= 0 && entity.VuMeterPostGain.EngineIdR < dspVuMeterData.Count)
                    level_r = (dspVuMeterData[entity.VuMeterPostGain.EngineIdR]) / 1000;

                observer.VUmeterLevelChangePostGain(entity, level_l, level_r);
            }
            if (entity.VuMeterPreGain != null)
            {
                double level_l = EngineHelper.MutedBLevel;
                double level_r = EngineHelper.MutedBLevel;

                if (entity.VuMeterPreGain.EngineIdL >= 0 && entity.VuMeterPreGain.EngineIdL < dspVuMeterData.Count)
                    level_l = (dspVuMeterData[entity.VuMeterPreGain.EngineIdL]) / 1000;
                if (entity.VuMeterPreGain.EngineIdR >= 0 && entity.VuMeterPreGain.EngineIdR < dspVuMeterData.Count)
                    level_r = (dspVuMeterData[entity.VuMeterPreGain.EngineIdR]) / 1000;

                observer.VUmeterLevelChangePreGain(entity, level_l, level_r);
            }
        }

        /// <summary>
        /// A zero category falls back to audio_input. Any non-zero phase value is sent as 1.
        /// </summary>
        private void SendSourcePhasePacket(PhaseValue value, OxygenProtocolCategory category, MixerFunction function)
        {
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category == 0 ? OxygenProtocolCategory.audio_input : category,
                Index = 0,
                Function = (short)(function.FunctionIndex),
                Subfunction = (short)(function.SubfunctionIndex),
                PacketType = OxygenProtocolType.dsp_linear_data,
                Data = new List<int>() { (value == 0) ? 0 : 1 }
            };

            SendPacket(packet);
        }

        /// <summary>
        /// Switches the input pad on the hardware category, with the input number as Index, on
        /// function 1, subfunction 12.
        /// </summary>
        protected void SendInputPadCommand(short inputIndex, bool enabled)
        {
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.hardware,
                Index = inputIndex,
                Function = 1,
                Subfunction = 12,
                PacketType = OxygenProtocolType.dsp_linear_data,
                Data = new List<int>() { enabled ? 1 : 0 }
            };

            SendPacket(packet);
        }

        #region non volatile memory methods

        /// <summary>
        /// Send a packet to DSP for serial number setting
        /// </summary>
        /// <param name="value"></param>
        private void SetSerialNumber(string value)
        {
            // The value is stored with a "SERIAL=" prefix in slot mem_1, so reads can check that
            // the slot holds a serial number. A 200 ms pause follows the write.
            SetNonVolatileData(value, "SERIAL=", OxygenProtocolMultiFunction.mem_1);
            SystemHelper.Sleep(200);
        }

        private void SetMacAddress(string value)
        {
            // Same scheme as the serial number, with a "MAC=" prefix in slot mem_2.
            SetNonVolatileData(value, "MAC=", OxygenProtocolMultiFunction.mem_2);
            SystemHelper.Sleep(200);
        }

        /// <summary>
        /// Prefixes the value, then truncates or space-pads it to exactly 64 characters. It UTF-8
        /// encodes the result and packs each four bytes into one int in the machine's byte order.
        /// ASCII text gives 64 bytes and therefore 16 words.
        /// </summary>
        private void SetNonVolatileData(string data, string dataPrefix, OxygenProtocolMultiFunction memorySlot)
        {
            string fullData = dataPrefix + data;
            {
                if (fullData.Length > 64)
                    fullData = fullData.Substring(0, 64);
            }
            {
                if (fullData.Length < 64)
                    fullData = fullData.PadRight(64, (char)0x20);
            }

            List<byte> nonVolatileEncoded = Encoding.UTF8.GetBytes(fullData).ToList();
            List<int> intList = new List<int>();
            for (int index = 0; index < nonVolatileEncoded.Count; index += 4)
            {
                int intConvert = BitConverter.ToInt32(nonVolatileEncoded.ToArray(), index);
                intList.Add(intConvert);
            }

            SendNonVolatileDataPacketSet(intList, memorySlot);
        }

        /// <summary>
        /// Send a DSP packet with serial number setting
        /// </summary>
        protected virtual void SendNonVolatileDataPacketSet(List<int> intList, OxygenProtocolMultiFunction memorySlot)
        {
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = (short)(memorySlot),
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,

                Data = intList
            };

            SendPacket(packet, true);
        }

        /// <summary>
        /// Manage the serial number packet from DSP
        /// </summary>
        /// <param name="data"></param>
        protected void SetSerialNumberPackage(List<int> data)
            => engineSerialNumber = ReadNonVolatileDataPackage(data);

        /// <summary>
        /// Stores the decoded text with its prefix. GetNonVolatileMemory checks and strips the
        /// prefix.
        /// </summary>
        protected void SetMacAddressPackage(List<int> data)
            => engineMacAddress = ReadNonVolatileDataPackage(data);

        // read non volatile data from a specific memory 
        private string ReadNonVolatileDataPackage(List<int> data)
        {
            // Reverses SetNonVolatileData: each int is split back into four bytes and decoded as
            // UTF-8, and padding spaces and NULs are trimmed from both ends. Null data gives an
            // empty string.
            if(data == null)
                return string.Empty;

            List<byte> dataB = new List<byte>();

            foreach (int i in data)
                dataB.AddRange(BitConverter.GetBytes(i).ToList());

            string outValue = Encoding.UTF8.GetString(dataB.ToArray());
            return outValue.Trim(new[] { ' ', (char)0x00 });
        }

        /// <summary>
        /// Get engine serial number
        /// </summary>
        /// <returns>Engine serial number as string</returns>
        private string GetSerialNumber()
        {
            GetNonVolatileMemory(ref engineSerialNumber, "SERIAL=", OxygenProtocolMultiFunction.mem_1);
            return engineSerialNumber;
        }

        private string GetMacAddress()
        {
            GetNonVolatileMemory(ref engineMacAddress, "MAC=", OxygenProtocolMultiFunction.mem_2);
            return engineMacAddress;
        }

        /// <summary>
        /// Clears the cache field, requests the slot, then polls every 50 ms for up to about two
        /// seconds. The field is passed by reference, so the write made by the reply handler on the
        /// worker thread is seen here. A reply of "SERIAL=X1" yields "X1", and a reply without the
        /// expected prefix yields an empty string.
        /// </summary>
        private void GetNonVolatileMemory(ref string data, string dataPrefix, OxygenProtocolMultiFunction memorySlot)
        {
            data = string.Empty;

            SendNonVolatileDataPacketGet(memorySlot);

            Stopwatch sw = new Stopwatch();
            sw.Start();
            while (true)
            {
                SystemHelper.Sleep(50);
                if (!string.IsNullOrEmpty(data))
                    break;
                if (sw.ElapsedMilliseconds > 2000)
                    break;
            }

            if (data.StartsWith(dataPrefix))
                data = data.Replace(dataPrefix, "");
            else
                data = string.Empty;
        }

        /// <summary>
        /// Request to DSP to receive a packet with serial number
        /// </summary>
        protected virtual void SendNonVolatileDataPacketGet(OxygenProtocolMultiFunction memorySlot)
        {
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.read,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = (short)(memorySlot),
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,
            };

            SendPacket(packet);
        }

        #endregion

        /// <summary>
        /// The request packet comes from EngineFactory. ExecuteDoWork resends it while the Master
        /// version is still unread.
        /// </summary>
        private void SendVersionInfoPacket()
        {
            OxygenPacket packet = EngineFactory.GetVersionInfoGetPacket();
            SendPacket(packet);
        }

        protected abstract void ManageBridgeVersionUpdate(TaltavioDSPBridgeVersion version);

        /// <summary>
        /// Decodes a version reply of at least eight words. In each word the top byte is the major
        /// version and bits 16-19 the minor version. Word 0 also holds the target id in bits 8-11,
        /// the configuration in bits 0-1 and the channel-board count in bits 2-4. Words 1-4 hold
        /// master, DSP1 and channel boards 1-2.
        /// </summary>
        protected virtual void SetVersionInfoPackage(OxygenPacket packet)
        {
            if (packet == null)
                return;

            List<int> data = packet.Data;

            if (data == null)
                return;

            if (data.Count < 8)
                return;

            DSPVersion.BridgeVersion.BridgeState = BridgeState.WorkStatus;
            // Example: word 0 = 0x0203010D gives major 2, minor 3, target id 1, configuration 1
            // and 3 channel boards.
            DSPVersion.BridgeVersion.Major = data[0] >> 24;
            DSPVersion.BridgeVersion.Minor = (data[0] >> 16) & 0x0f;
            DSPVersion.BridgeVersion.TargetID = (TaltavioDSPBridgeTargetID)((data[0] >> 8) & 0x0f);
            DSPVersion.BridgeVersion.TargetConfig = (TaltavioDSPBridgeTargetConfigO1k)(data[0] & 0x03);
            DSPVersion.BridgeVersion.ChannelBoardsCount = (data[0] & 0x1c) >> 2;

            DSPVersion.Master.Major = data[1] >> 24;
            DSPVersion.Master.Minor = (data[1] >> 16) & 0x0f;

            DSPVersion.DSP1.Major = data[2] >> 24;
            DSPVersion.DSP1.Minor = (data[2] >> 16) & 0x0f;

            DSPVersion.ChannelBoard_1.Major = data[3] >> 24;
            DSPVersion.ChannelBoard_1.Minor = (data[3] >> 16) & 0x0f;

            DSPVersion.ChannelBoard_2.Major = data[4] >> 24;
            DSPVersion.ChannelBoard_2.Minor = (data[4] >> 16) & 0x0f;

            // For the o1kD target, word 5 holds four ASCII bytes, most significant first, used as
            // the Bluetooth id. A changed id updates the enabled flag of every Bluetooth source.
            // Other targets read words 5-7 as channel boards 3-5.
            if (DSPVersion.BridgeVersion.TargetID == TaltavioDSPBridgeTargetID.o1kD)
            {
                string btId = string.Empty;
                byte[] btIdBuffer = new byte[4];
                btIdBuffer[3] = (byte)((data[5] >> 0) & 0xff);
                btIdBuffer[2] = (byte)((data[5] >> 8) & 0xff);
                btIdBuffer[1] = (byte)((data[5] >> 16) & 0xff);
                btIdBuffer[0] = (byte)((data[5] >> 24) & 0xff);
                btId = Encoding.ASCII.GetString(btIdBuffer);

                if (DSPVersion.BluetoothID != btId)
                {
                    DSPVersion.BluetoothID = btId;
                    AvailableSources.Where(x => x is SourceBluetooth).ToList().ForEach(s =>
                    {
                        SourceBluetooth sbt = s as SourceBluetooth;
                        if (sbt != null)
                            sbt.Enabled = !string.IsNullOrEmpty(btId);
                    });
                }
            }
            else
            {
                DSPVersion.ChannelBoard_3.Major = data[5] >> 24;
                DSPVersion.ChannelBoard_3.Minor = (data[5] >> 16) & 0x0f;
                DSPVersion.ChannelBoard_4.Major = data[6] >> 24;
                DSPVersion.ChannelBoard_4.Minor = (data[6] >> 16) & 0x0f;
                DSPVersion.ChannelBoard_5.Major = data[7] >> 24;
                DSPVersion.ChannelBoard_5.Minor = (data[7] >> 16) & 0x0f;
            }


            // Sets the global product and channel count from the target. o3kD gives 10 channels.
            // o1kD with more than one board gives 12 channels; with one board it gives 6, and with
            // none 0, with the product picked by configuration. Other targets leave both
            // unchanged.
            if (DSPVersion.BridgeVersion.TargetID == TaltavioDSPBridgeTargetID.o3kD)
            {
                SystemHelper.MixerVersion.Product = Product.Bridge_DigitalAES;
                SystemHelper.MixerVersion.ChannelCount = 10;
            }
            else if (DSPVersion.BridgeVersion.TargetID == TaltavioDSPBridgeTargetID.o1kD)
            {
                if (DSPVersion.BridgeVersion.ChannelBoardsCount > 1)
                {
                    if (DSPVersion.BridgeVersion.TargetConfig == TaltavioDSPBridgeTargetConfigO1k.dante)
                        SystemHelper.MixerVersion.Product = Product.Dante_Model;
                    else if (DSPVersion.BridgeVersion.TargetConfig == TaltavioDSPBridgeTargetConfigO1k.usb)
                        SystemHelper.MixerVersion.Product = Product.USB_Model;

                    SystemHelper.MixerVersion.ChannelCount = 12;
                }
                else
                {
                    if (DSPVersion.BridgeVersion.TargetConfig == TaltavioDSPBridgeTargetConfigO1k.dante)
                        SystemHelper.MixerVersion.Product = Product.Bridge_AES3_Dante8x8;
                    else if (DSPVersion.BridgeVersion.TargetConfig == TaltavioDSPBridgeTargetConfigO1k.usb)
                        SystemHelper.MixerVersion.Product = Product.Bridge_AES3_USB8x8;

                    if (DSPVersion.BridgeVersion.ChannelBoardsCount == 0)
                        SystemHelper.MixerVersion.ChannelCount = 0;
                    else
                        SystemHelper.MixerVersion.ChannelCount = 6;
                }
            }

            ManageBridgeVersionUpdate(DSPVersion.BridgeVersion);

            EngineLogger.AddLog(ENUM_LogType.LOG_2, "Received version info response");

            DSPVersion.DSPVersionFirstRead = true;
        }

        #endregion

        /// <summary>
        /// Default send path: logging on.
        /// </summary>
        protected void SendPacket(OxygenPacket packet)
        {
            SendPacket(packet, true);
        }

        /// <summary>
        /// Single exit for all outgoing packets: while output is disabled every packet is dropped
        /// silently. Write packets get an extra trace line. Categories in the listed numeric ranges
        /// are traced as mixer-interface audio, and audio_matrix_other function 14 is split by
        /// direction on subfunction 0. Reads are not traced here.
        /// </summary>
        protected void SendPacket(OxygenPacket packet, bool log)
        {
            if (!outputEnabled)
                return;

            udp.Send(packet, log);

            if (packet.Command == OxygenProtocolCommand.write)
            {
                int categoryValue = (int)packet.Category;
                if (
                    categoryValue >= 6 && categoryValue <= 9 ||
                    categoryValue >= 12 && categoryValue <= 19 ||
                    categoryValue >= 21 && categoryValue <= 28 ||
                    categoryValue >= 31 && categoryValue <= 34
                )
                {
                    if (packet.Category == OxygenProtocolCategory.audio_matrix_other && packet.Function == 14)
                    {
                        if (packet.Subfunction == 0)
                            EngineLogger.AddLog(ENUM_LogType.LOG_TRACE, $"mixer_interface audio in->outputs {packet}");
                        else
                            EngineLogger.AddLog(ENUM_LogType.LOG_TRACE, $"mixer_interface audio out<-inputs {packet}");
                    }
                    else
                        EngineLogger.AddLog(ENUM_LogType.LOG_TRACE, $"mixer_interface audio {packet}");
                }
                else
                {
                    EngineLogger.AddLog(ENUM_LogType.LOG_TRACE, $"AxelDSPEngine: sent write packet {packet}");
                }
            }
        }

    }
}
