/*
 * Holds the state of a DSP engine that also acts as an IAutomixEngine. It has one field per
 * microphone, mono, stereo, telco, telephone, Bluetooth, USB and Dante input, three
 * single-selection buses and eight Dante outputs. Two tables map automix inputs to mixer commands.
 * The constructor only passes the UDP communication object on to the base engine.
 */
using Newtonsoft.Json;
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.Interfaces;
using System.Collections.Generic;


namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    /// <summary>
    /// DSP engine 1000
    /// </summary>
    public partial class TaltavioDSPEngine1000D : AbstractTaltavioDSPEngine, IAutomixEngine
    {
        #region variables

        /// <summary>
        /// Each input field is typed by its kind, so mic1 is a SourceMicrophone while mic2 to mic5
        /// are SourceMicGPI, and they can't be swapped freely.
        /// </summary>
        protected SourceMicrophone mic1;
        protected SourceMicGPI mic2;
        protected SourceMicGPI mic3;
        protected SourceMicGPI mic4;
        protected SourceMicGPI mic5;
        protected SourceMicAutoMix micAutoMix;
        protected SourceMicMono mono1;
        protected SourceMicMono mono2;
        protected SourceMicMono mono3;
        protected SourceMicMono mono4;
        protected SourceMicMono mono5;
        protected SourceMicMono mono6;
        protected SourceStereo stereo1;
        protected SourceStereo stereo2;
        protected SourceStereo stereo3;
        protected SourceStereo stereo4;
        protected SourceTelco telco1;
        protected SourceTelco telco2;
        protected SourceTelco telco3;
        protected SourceTelco telco4;
        protected SourceTelco telco5;
        protected SourceTelephone telephone;
        protected SourceBluetooth bluetooth;
        protected SourceUsb usb1;
        protected SourceUsb usb2;
        protected SourceDante dante1;
        protected SourceDante dante2;
        protected SourceDante dante3;
        protected SourceDante dante4;
        protected SourceDante dante5;
        protected SourceDante dante6;
        protected SourceDante dante7;
        protected SourceDante dante8;

        protected BusSingleSelection crmSpkOutputBus;

        protected BusSingleSelection stdSpkOutputBus;

        protected BusSingleSelection stdHdpOutputBus;


        /// <summary>
        /// The Dante outputs are plain Output objects, unlike the Dante inputs, which have their
        /// own SourceDante type.
        /// </summary>
        protected Output outDante1;
        protected Output outDante2;
        protected Output outDante3;
        protected Output outDante4;
        protected Output outDante5;
        protected Output outDante6;
        protected Output outDante7;
        protected Output outDante8;

        /// <summary>
        /// Keyed by ISourceAutoMixInput, so each input maps to at most one MixerCommand here.
        /// Dictionary.Add throws on a duplicate key, while the indexer overwrites it.
        /// </summary>
        protected Dictionary<ISourceAutoMixInput, MixerCommand> sourceAutomixIndexes = new Dictionary<ISourceAutoMixInput, MixerCommand>();

        /// <summary>
        /// A separate table with the same key type, so one input can hold one entry here and one in
        /// sourceAutomixIndexes.
        /// </summary>
        protected Dictionary<ISourceAutoMixInput, MixerCommand> sourceAutomixExpanderIndexes = new Dictionary<ISourceAutoMixInput, MixerCommand>();


        #endregion

        /// <summary>
        /// Field initializers run before the base constructor, so both dictionaries already exist
        /// when base(udp) executes. The input, bus and output fields are still null at that point.
        /// </summary>
        public TaltavioDSPEngine1000D(OxygenUpdCommunication udp) : base(udp)
        {
        }


    }
}
