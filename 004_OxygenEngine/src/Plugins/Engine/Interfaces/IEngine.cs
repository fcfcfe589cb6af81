/*
 * Main audio engine contract, and disposable. It exposes lists of sources, outputs and buses,
 * fixed PFL and aux buses, and a GainOffsetManager. Initialize receives the frequency, the channel
 * count, an IEngineObserver for callbacks and EngineSettings, and EngineLoaded reports whether
 * loading has finished. The other methods pass changes for a given source, bus or output into the
 * engine: gain, pan, phase, EQ, compressor, matrix crosspoints and board counts.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Engine.Interfaces
{

    public interface IEngine : IDisposable
    {
        List<Source> AvailableSources { get; }

        List<Output> AvailableOutputs { get; }

        List<Bus> AvailableBuses { get; }

        List<BusSingleSelection> AvailableBusesSingleSelection { get; }

        /// <summary>
        /// Keyed by Output; each value lists the IBusInputEntity items that belong to that output.
        /// </summary>
        Dictionary<Output, List<IBusInputEntity>> AvailableOutputSourceEntities { get; }

        Bus BusPfl { get; }

        Bus BusAux1 { get; }

        Bus BusAux2 { get; }

        List<BusNMinusOne> AvailableBusesNMinusOne { get; }

        bool EngineLoaded { get; }

        GainOffsetManager OffsetManager { get; }

        void Initialize(int frequency, int channels, IEngineObserver observer, EngineSettings settings);

        void InitDefaults();

        void SetBusOutput(IBusInputEntity bus, Output output);

        void SetBusSource(Bus bus, Source source, double gainValue);

        void ApplyEq(Source s);

        void ApplyCompressor(Source s);

        void SetSourceGain(Source source, double value, bool stereoModeChange);

        void SetSourceBalPan(Source source, double value, bool max);

        /// <summary>
        /// This and the +48 and mic TB mode setters take SourceMicMono rather than Source, so they
        /// accept only mono mic sources.
        /// </summary>
        void SetSourcePreGain(SourceMicMono sourceMicMono, double value);

        void SetSourcePhase(Source source, PhaseValue value);

        void SetSourcePlus48Enable(SourceMicMono sourceMicMono, bool plus48enable);

        void SetSourceMicTbMode(SourceMicMono sourceMicMono, MicTBModeValue micTbMode);

        void AudioInputModeChange(AudioSettingsInputMode inputMode);

        void SetBluetooth(BluetoothCommand cmd, Source sender, bool value);

        void SetTelephone(TelephoneCommand cmd, Source sender, bool value);

        void InitLevels();

        void InitMixerEntities();

        void SetBusGainSingleSel(IBus monitoring, IBusInputEntity input, double gain);

        void SetOutputGain(Output output, double gain, bool stereoModeChange);

        void ResetMatrix();

        void SetAudioMatrixCross(Source source, OxygenProxy.Models.Interfaces.IMixerEntity output, double gainValue);

        /// <summary>
        /// Reads the crosspoint gain for the same source and entity pair that SetAudioMatrixCross
        /// takes.
        /// </summary>
        double GetAudioMatrixCross(Source source, OxygenProxy.Models.Interfaces.IMixerEntity output);

        void SetAudioChannelsNumber(int channels);

        void SetAudioBoardsNumber(int boards);

        void SetDanteBoardsNumber(int boards);

        /// <summary>
        /// Takes no arguments, so whatever board configuration it applies must come from the
        /// earlier count setters or from state the engine already holds.
        /// </summary>
        void ApplyBoardsConfig();
    }
}
