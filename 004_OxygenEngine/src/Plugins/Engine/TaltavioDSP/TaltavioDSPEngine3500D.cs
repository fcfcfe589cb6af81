/*
 * Declares the model objects for every input and output channel of a 3500D DSP engine, the lookup
 * tables that tie those objects to mixer indexes and commands, and a few working caches and
 * counters. The constructor hands the UDP communication object to the base engine. It then sets
 * the VU-meter sample count, fills the input and output gain caches with a muted level, and sets
 * the bridge version. The lookup dictionaries and lists start empty at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public partial class TaltavioDSPEngine3500D : AbstractTaltavioDSPEngine, IOxygen3500Engine, IEngine, IDisposable, IExpanderEngine, IAutomixEngine
    {
        /// <summary>
        /// Inputs 2, 3, 7 and 8 are typed SourceMicGPI while inputs 1, 4, 5, 6, 9 and 10 are
        /// SourceMicrophone, so code that treats the ten microphones uniformly has to cope with
        /// both types.
        /// </summary>
        protected SourceMicrophone mic1;
        protected SourceMicGPI mic2;
        protected SourceMicGPI mic3;
        protected SourceMicrophone mic4;
        protected SourceMicrophone mic5;
        protected SourceMicrophone mic6;
        protected SourceMicGPI mic7;
        protected SourceMicGPI mic8;
        protected SourceMicrophone mic9;
        protected SourceMicrophone mic10;

        /// <summary>
        /// One automix source sits beside thirteen SourceMicMono fields, named mono0 to mono12;
        /// mono0 is declared after mono9.
        /// </summary>
        protected SourceMicAutoMix micAutoMix;
        protected SourceMicMono mono1;
        protected SourceMicMono mono2;
        protected SourceMicMono mono3;
        protected SourceMicMono mono4;
        protected SourceMicMono mono5;
        protected SourceMicMono mono6;
        protected SourceMicMono mono7;
        protected SourceMicMono mono8;
        protected SourceMicMono mono9;
        protected SourceMicMono mono0;
        protected SourceMicMono mono10;
        protected SourceMicMono mono11;
        protected SourceMicMono mono12;

        /// <summary>
        /// Eight stereo sources, each a separate field, so per-channel code addresses them by name
        /// rather than by index.
        /// </summary>
        protected SourceStereo stereo1;
        protected SourceStereo stereo2;
        protected SourceStereo stereo3;
        protected SourceStereo stereo4;
        protected SourceStereo stereo5;
        protected SourceStereo stereo6;
        protected SourceStereo stereo7;
        protected SourceStereo stereo8;

        /// <summary>
        /// The remaining sources come in fixed counts: ten telco, two telephone, two Bluetooth,
        /// four USB and two digital, then sixteen each of Dante stereo, Dante mono and Dante telco.
        /// </summary>
        protected SourceTelco telco1;
        protected SourceTelco telco2;
        protected SourceTelco telco3;
        protected SourceTelco telco4;
        protected SourceTelco telco5;
        protected SourceTelco telco6;
        protected SourceTelco telco7;
        protected SourceTelco telco8;
        protected SourceTelco telco9;
        protected SourceTelco telco10;
        protected SourceTelephone telephone1;
        protected SourceTelephone telephone2;
        protected SourceBluetooth bluetooth1;
        protected SourceBluetooth bluetooth2;
        protected SourceUsb usb1;
        protected SourceUsb usb2;
        protected SourceUsb usb3;
        protected SourceUsb usb4;
        protected SourceDigital digital1;
        protected SourceDigital digital2;
        protected SourceDante dante1;
        protected SourceDante dante2;
        protected SourceDante dante3;
        protected SourceDante dante4;
        protected SourceDante dante5;
        protected SourceDante dante6;
        protected SourceDante dante7;
        protected SourceDante dante8;
        protected SourceDante dante9;
        protected SourceDante dante10;
        protected SourceDante dante11;
        protected SourceDante dante12;
        protected SourceDante dante13;
        protected SourceDante dante14;
        protected SourceDante dante15;
        protected SourceDante dante16;
        protected SourceDanteMono danteMono1;
        protected SourceDanteMono danteMono2;
        protected SourceDanteMono danteMono3;
        protected SourceDanteMono danteMono4;
        protected SourceDanteMono danteMono5;
        protected SourceDanteMono danteMono6;
        protected SourceDanteMono danteMono7;
        protected SourceDanteMono danteMono8;
        protected SourceDanteMono danteMono9;
        protected SourceDanteMono danteMono10;
        protected SourceDanteMono danteMono11;
        protected SourceDanteMono danteMono12;
        protected SourceDanteMono danteMono13;
        protected SourceDanteMono danteMono14;
        protected SourceDanteMono danteMono15;
        protected SourceDanteMono danteMono16;
        protected SourceDanteTelco danteTelco1;
        protected SourceDanteTelco danteTelco2;
        protected SourceDanteTelco danteTelco3;
        protected SourceDanteTelco danteTelco4;
        protected SourceDanteTelco danteTelco5;
        protected SourceDanteTelco danteTelco6;
        protected SourceDanteTelco danteTelco7;
        protected SourceDanteTelco danteTelco8;
        protected SourceDanteTelco danteTelco9;
        protected SourceDanteTelco danteTelco10;
        protected SourceDanteTelco danteTelco11;
        protected SourceDanteTelco danteTelco12;
        protected SourceDanteTelco danteTelco13;
        protected SourceDanteTelco danteTelco14;
        protected SourceDanteTelco danteTelco15;
        protected SourceDanteTelco danteTelco16;
        /// <summary>
        /// A single streamer source; no second instance is declared.
        /// </summary>
        protected SourceStreamInO3kPlus streamer1;

        /// <summary>
        /// The telco, telephone and Bluetooth outputs share the OutputTelBtSimple type, while the
        /// two headphone outputs use OutputAnalogSimple.
        /// </summary>
        protected OutputTelBtSimple outTelco1;
        protected OutputTelBtSimple outTelco2;
        protected OutputTelBtSimple outTelephone1;
        protected OutputTelBtSimple outTelephone2;
        protected OutputAnalogSimple outHeadphones1;
        protected OutputAnalogSimple outHeadphones2;
        protected OutputTelBtSimple outBt1;
        protected OutputTelBtSimple outBt2;
        /// <summary>
        /// The eight stereo analog outputs also have separate OutputAnalogSimple fields for each
        /// Left and Right side, so each analog pair is modelled both as one stereo output and as
        /// two single outputs.
        /// </summary>
        protected OutputAnalogStereo outAnalog1;
        protected OutputAnalogStereo outAnalog2;
        protected OutputAnalogStereo outAnalog3;
        protected OutputAnalogStereo outAnalog4;
        protected OutputAnalogStereo outAnalog5;
        protected OutputAnalogStereo outAnalog6;
        protected OutputAnalogStereo outAnalog7;
        protected OutputAnalogStereo outAnalog8;
        /// <summary>
        /// Digital outputs use the sample-rate-aware output type; their per-output commands are
        /// kept in dicDigitalSamplerateIndexes, which is keyed by Output.
        /// </summary>
        protected OutputDigitalStereoSampleRate outDigital1;
        protected OutputDigitalStereoSampleRate outDigital2;
        protected OutputAnalogSimple outAnalog1Left;
        protected OutputAnalogSimple outAnalog2Left;
        protected OutputAnalogSimple outAnalog3Left;
        protected OutputAnalogSimple outAnalog4Left;
        protected OutputAnalogSimple outAnalog5Left;
        protected OutputAnalogSimple outAnalog6Left;
        protected OutputAnalogSimple outAnalog7Left;
        protected OutputAnalogSimple outAnalog8Left;
        protected OutputAnalogSimple outAnalog1Right;
        protected OutputAnalogSimple outAnalog2Right;
        protected OutputAnalogSimple outAnalog3Right;
        protected OutputAnalogSimple outAnalog4Right;
        protected OutputAnalogSimple outAnalog5Right;
        protected OutputAnalogSimple outAnalog6Right;
        protected OutputAnalogSimple outAnalog7Right;
        protected OutputAnalogSimple outAnalog8Right;
        /// <summary>
        /// Sixteen outputs each of Dante stereo, Dante mono and Dante telco mirror the
        /// sixteen-per-kind Dante inputs.
        /// </summary>
        protected OutputDanteStereo outDante1;
        protected OutputDanteStereo outDante2;
        protected OutputDanteStereo outDante3;
        protected OutputDanteStereo outDante4;
        protected OutputDanteStereo outDante5;
        protected OutputDanteStereo outDante6;
        protected OutputDanteStereo outDante7;
        protected OutputDanteStereo outDante8;
        protected OutputDanteStereo outDante9;
        protected OutputDanteStereo outDante10;
        protected OutputDanteStereo outDante11;
        protected OutputDanteStereo outDante12;
        protected OutputDanteStereo outDante13;
        protected OutputDanteStereo outDante14;
        protected OutputDanteStereo outDante15;
        protected OutputDanteStereo outDante16;
        protected OutputDanteMono outDanteMono1;
        protected OutputDanteMono outDanteMono2;
        protected OutputDanteMono outDanteMono3;
        protected OutputDanteMono outDanteMono4;
        protected OutputDanteMono outDanteMono5;
        protected OutputDanteMono outDanteMono6;
        protected OutputDanteMono outDanteMono7;
        protected OutputDanteMono outDanteMono8;
        protected OutputDanteMono outDanteMono9;
        protected OutputDanteMono outDanteMono10;
        protected OutputDanteMono outDanteMono11;
        protected OutputDanteMono outDanteMono12;
        protected OutputDanteMono outDanteMono13;
        protected OutputDanteMono outDanteMono14;
        protected OutputDanteMono outDanteMono15;
        protected OutputDanteMono outDanteMono16;
        protected OutputDanteTelco outDanteTelco1;
        protected OutputDanteTelco outDanteTelco2;
        protected OutputDanteTelco outDanteTelco3;
        protected OutputDanteTelco outDanteTelco4;
        protected OutputDanteTelco outDanteTelco5;
        protected OutputDanteTelco outDanteTelco6;
        protected OutputDanteTelco outDanteTelco7;
        protected OutputDanteTelco outDanteTelco8;
        protected OutputDanteTelco outDanteTelco9;
        protected OutputDanteTelco outDanteTelco10;
        protected OutputDanteTelco outDanteTelco11;
        protected OutputDanteTelco outDanteTelco12;
        protected OutputDanteTelco outDanteTelco13;
        protected OutputDanteTelco outDanteTelco14;
        protected OutputDanteTelco outDanteTelco15;
        protected OutputDanteTelco outDanteTelco16;
        /// <summary>
        /// A single streaming output matches the single streamer source.
        /// </summary>
        protected OutputDigitalStreamingOutO3kPlus outStreamer1;

        #region USED FOR SPEED

        /// <summary>
        /// Lookups here use the key type's Equals and GetHashCode. If those are the default
        /// reference equality, only the exact instance that was added finds its entry.
        /// </summary>
        private Dictionary<IBusInputEntity, IMaxtriIndex> dicInputIndexes = new Dictionary<IBusInputEntity, IMaxtriIndex>(); // used to get Maxtri input index from built-in OxygenProxy input identifiers
        private Dictionary<IMixerEntity, IMaxtriIndex> dicOutputIndexes = new Dictionary<IMixerEntity, IMaxtriIndex>(); // used to get Maxtri output index from built-in OxygenProxy output identifiers
        /// <summary>
        /// This is a list rather than a dictionary, so finding an entry for an output means
        /// scanning it in order.
        /// </summary>
        private List<MixerEntitySwitchData> selectionIndexes = new List<MixerEntitySwitchData>(); // used to get Maxtri output subgroup from built-in OxygenProxy output identifiers
        /// <summary>
        /// Keyed by Output, so a digital output's sample-rate command can be found without
        /// searching.
        /// </summary>
        private Dictionary<Output, MixerCommand> dicDigitalSamplerateIndexes = new Dictionary<Output, MixerCommand>(); // used to save refference index for digital selectable samplerates.
        /// <summary>
        /// Keeps each output's gain command apart from any total-volume handling, keyed by the same
        /// Output instances.
        /// </summary>
        private Dictionary<Output, MixerCommand> dicOutputGainIndexes = new Dictionary<Output, MixerCommand>(); // used to save refference index for outputs independiently to totalVol independent

        /// <summary>
        /// Filled by the constructor with 52 (13 × 4) muted values, so its count is fixed from
        /// construction.
        /// </summary>
        private List<int> inGainData = new List<int>();

        /// <summary>
        /// Filled by the constructor with 60 (12 × 5) muted values, each stored as the muted level
        /// × 1000 in integer form.
        /// </summary>
        private List<int> outGainData = new List<int>();
        /// <summary>
        /// Protected so derived engines can reach the automix command map; each automix input maps
        /// to one shared MixerCommand.
        /// </summary>
        protected Dictionary<ISourceAutoMixInput, MixerCommand> sourceAutomixIndexes = new Dictionary<ISourceAutoMixInput, MixerCommand>(); // used to different params use same instance ...
        /// <summary>
        /// A second map with the same key type, kept apart so expander automix commands never
        /// overwrite the main automix entries for the same input.
        /// </summary>
        protected Dictionary<ISourceAutoMixInput, MixerCommand> sourceAutomixExpanderIndexes = new Dictionary<ISourceAutoMixInput, MixerCommand>(); // used to different params use same instance ...

        #endregion USED FOR SPEED

        private BigMatrixEvaluator bigMatrix = new BigMatrixEvaluator();
        /// <summary>
        /// Nullable counters with defaults of 12 audio channels, 1 audio board and 0 Dante; being
        /// nullable, each can also hold no value.
        /// </summary>
        private int? audioChannelsNumber = 12;
        private int? audioBoardsNumber = 1;
        private int? danteNumber = 0;
        /// <summary>
        /// Starts empty, unlike the gain caches, which are pre-filled.
        /// </summary>
        private List<int> telBtDataCache = new List<int>();
        /// <summary>
        /// Maps a string key to an int; it is empty at construction.
        /// </summary>
        private Dictionary<string, int> byteCache = new Dictionary<string, int>();
        /// <summary>
        /// 32 is only the initial capacity, so Count starts at 0 and the list grows past 32 if more
        /// items are added.
        /// </summary>
        private List<int> nonVolatileDataBuffer = new List<int>(32);

        /// <summary>
        /// The base constructor runs first with the UDP channel, then this body sets the fields
        /// that depend on this 3500D engine.
        /// </summary>
        public TaltavioDSPEngine3500D(OxygenUpdCommunication udp) : base(udp)
        {
            // Overrides the VU-meter signal sampling-and-mode count for this engine to 92.
            vuMeterSignalsSamplingAndModeCount = 92;
            outGainData.Clear();
            // 12 × 5 gives 60 output gain slots. Each holds EngineHelper.MutedBLevel scaled by
            // 1000 and cast to int, which drops any fraction toward zero; for example, a level of
            // -96.5 would be stored as -96500.
            for (int index = 0; index < 12 * 5; index++)
            {
                outGainData.Add((int)(EngineHelper.MutedBLevel * 1000));
            }

            inGainData.Clear();
            // 13 × 4 gives 52 input gain slots, seeded with the same scaled muted level as the
            // outputs, so every input reads as muted until it is overwritten.
            for (int index = 0; index < 13 * 4; index++)
            {
                inGainData.Add((int)(EngineHelper.MutedBLevel * 1000));
            }
            // Set after the base constructor has run, so this assignment replaces whatever bridge
            // version the base set up.
            DSPVersion.BridgeVersion = new TaltavioDSPBridgeVersion3000plus();
        }
    }
}
