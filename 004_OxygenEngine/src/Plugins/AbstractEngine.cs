/*
 * Base of every DSP engine: a thread loop (TaskManager) that implements IEngine. The engine that was
 * constructed last is the static Instance the model talks to; InstanceStateLoaded tells setters
 * whether that engine has finished loading, and Deserializing is raised while snapshots or settings
 * are being read back so setters do not push each value to the hardware.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Engine;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins
{
    public abstract class AbstractEngine : TaskManager, IEngine
    {
        #region static

        /// <summary>
        /// The running engine (the last one constructed)
        /// </summary>
        public static AbstractEngine Instance { get; private set; }

        /// <summary>
        /// True when an engine exists and has completed its loading
        /// </summary>
        public static bool InstanceStateLoaded
        {
            get { return Instance != null && Instance.EngineLoaded; }
        }

        /// <summary>
        /// True while settings or snapshots are deserialized
        /// </summary>
        public static bool Deserializing { get; set; }

        #endregion

        #region events

        /// <summary>
        /// Raised when the engine lost its bridge and must be initialized again
        /// </summary>
        public event EventHandler EngineReinitRequest;

        #endregion

        #region constructors

        protected AbstractEngine()
        {
            Instance = this;
        }

        #endregion

        #region properties

        public List<Source> AvailableSources { get; protected set; } = new List<Source>();

        public List<Output> AvailableOutputs { get; protected set; } = new List<Output>();

        public List<Bus> AvailableBuses { get; protected set; } = new List<Bus>();

        public List<BusSingleSelection> AvailableBusesSingleSelection { get; protected set; } = new List<BusSingleSelection>();

        public Dictionary<Output, List<IBusInputEntity>> AvailableOutputSourceEntities { get; protected set; } = new Dictionary<Output, List<IBusInputEntity>>();

        public List<BusNMinusOne> AvailableBusesNMinusOne { get; protected set; } = new List<BusNMinusOne>();

        public Bus BusPfl { get; protected set; }

        public Bus BusAux1 { get; protected set; }

        public Bus BusAux2 { get; protected set; }

        public bool EngineLoaded { get; protected set; }

        public GainOffsetManager OffsetManager { get; protected set; }

        #endregion

        #region methods

        protected void FireEngineReinitRequest()
        {
            EngineReinitRequest?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Store the fixed gain correction (dB) applied to an output or bus
        /// </summary>
        protected void SetOutputGainOffset(IMixerEntity entity, double offset)
        {
            if (OffsetManager == null)
                OffsetManager = new GainOffsetManager();

            OffsetManager.OutGainOffsets[entity] = offset;
        }

        #endregion

        #region IEngine

        public abstract void Initialize(int frequency, int channels, IEngineObserver observer, EngineSettings settings);

        public virtual void InitDefaults()
        {
        }

        public virtual void InitLevels()
        {
        }

        public abstract void InitMixerEntities();

        public abstract void SetBusOutput(IBusInputEntity bus, Output output);

        public abstract void SetBusSource(Bus bus, Source source, double gainValue);

        public abstract void ApplyEq(Source s);

        public abstract void ApplyCompressor(Source s);

        public abstract void SetSourceGain(Source source, double value, bool stereoModeChange);

        public abstract void SetSourceBalPan(Source source, double value, bool max);

        public abstract void SetSourcePreGain(SourceMicMono sourceMicMono, double value);

        public abstract void SetSourcePhase(Source source, PhaseValue value);

        public abstract void SetSourcePlus48Enable(SourceMicMono sourceMicMono, bool plus48enable);

        public abstract void SetSourceMicTbMode(SourceMicMono sourceMicMono, MicTBModeValue micTbMode);

        public virtual void AudioInputModeChange(AudioSettingsInputMode inputMode)
        {
        }

        public abstract void SetBluetooth(BluetoothCommand cmd, Source sender, bool value);

        public abstract void SetTelephone(TelephoneCommand cmd, Source sender, bool value);

        public abstract void SetBusGainSingleSel(IBus bus, IBusInputEntity input, double gain);

        public abstract void SetOutputGain(Output output, double gain, bool stereoModeChange);

        public abstract void ResetMatrix();

        public virtual void SetAudioMatrixCross(Source source, IMixerEntity output, double gainValue)
        {
        }

        public virtual double GetAudioMatrixCross(Source source, IMixerEntity output)
        {
            return EngineHelper.MutedBLevel;
        }

        public virtual void SetAudioChannelsNumber(int channels)
        {
        }

        public virtual void SetAudioBoardsNumber(int boards)
        {
        }

        public virtual void SetDanteBoardsNumber(int boards)
        {
        }

        public virtual void ApplyBoardsConfig()
        {
        }

        #endregion
    }
}
