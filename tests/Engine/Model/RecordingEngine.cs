/*
 * Stands in for the audio engine during model tests. Bus routing and source gain calls are
 * recorded instead of being sent to hardware, and every other engine override does nothing. Bus
 * routing requests from both SetBusSource and SetBusGainSingleSel go into one list of bus, input
 * and gain triples, while source gains go into a second list. Both lists are guarded by one lock,
 * and tests read them through copies taken under that lock.
 */
using System.Collections.Generic;
using System.Linq;
using OxygenEngine;
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;

namespace Oxygen.Tests.Engine.Model
{
    /// <summary>
    /// Engine double for the model tests: becomes AbstractEngine.Instance and records the gains the
    /// model asks for, in the order asked.
    /// </summary>
    public class RecordingEngine : AbstractEngine
    {
        private readonly object sync = new object();
        /// <summary>
        /// Bus and input are stored as object so that both overloads record into one list;
        /// LastBusGain later matches them by reference.
        /// </summary>
        private readonly List<(object Bus, object Input, double Gain)> busGains = new List<(object, object, double)>();
        private readonly List<(Source Source, double Gain)> sourceGains = new List<(Source, double)>();

        public RecordingEngine(bool loaded = true)
        {
            // Passing false builds an engine that reports itself as not loaded.
            this.EngineLoaded = loaded;
        }

        /// <summary>
        /// The bus the engine uses as PFL bus
        /// </summary>
        public void UsePflBus(Bus pfl)
        {
            this.BusPfl = pfl;
        }

        public List<(object Bus, object Input, double Gain)> BusGains
        {
            // Returns a copy, so a caller can enumerate it while the model keeps recording.
            get { lock (this.sync) return this.busGains.ToList(); }
        }

        public List<(Source Source, double Gain)> SourceGains
        {
            get { lock (this.sync) return this.sourceGains.ToList(); }
        }

        public double? LastBusGain(object bus, object input)
        {
            // The == on object-typed fields compares references, so the caller must pass the same
            // bus and input objects the model used. The latest matching call wins: recording (PGM,
            // MIC1, -5) and then (PGM, MIC1, -10) gives -10, and a pair that was never routed
            // gives null.
            var hits = this.BusGains.Where(x => x.Bus == bus && x.Input == input).ToList();
            return hits.Count == 0 ? (double?)null : hits.Last().Gain;
        }

        /// <summary>
        /// Clears bus gains only; recorded source gains are kept.
        /// </summary>
        public void Clear()
        {
            lock (this.sync)
                this.busGains.Clear();
        }

        private void Record(object bus, object input, double gain)
        {
            lock (this.sync)
                this.busGains.Add((bus, input, gain));
        }

        public override void SetBusSource(Bus bus, Source source, double gainValue) => this.Record(bus, source, gainValue);

        public override void SetBusGainSingleSel(IBus bus, IBusInputEntity input, double gain) => this.Record(bus, input, gain);

        public override void SetSourceGain(Source source, double value, bool stereoModeChange)
        {
            lock (this.sync)
                this.sourceGains.Add((source, value));
        }

        public override void Initialize(int frequency, int channels, IEngineObserver observer, EngineSettings settings) { }
        public override void InitMixerEntities() { }
        public override void SetBusOutput(IBusInputEntity bus, Output output) { }
        public override void ApplyEq(Source s) { }
        public override void ApplyCompressor(Source s) { }
        public override void SetSourceBalPan(Source source, double value, bool max) { }
        public override void SetSourcePreGain(SourceMicMono sourceMicMono, double value) { }
        public override void SetSourcePhase(Source source, PhaseValue value) { }
        public override void SetSourcePlus48Enable(SourceMicMono sourceMicMono, bool plus48enable) { }
        public override void SetSourceMicTbMode(SourceMicMono sourceMicMono, MicTBModeValue micTbMode) { }
        public override void SetBluetooth(BluetoothCommand cmd, Source sender, bool value) { }
        public override void SetTelephone(TelephoneCommand cmd, Source sender, bool value) { }
        public override void SetOutputGain(Output output, double gain, bool stereoModeChange) { }
        public override void ResetMatrix() { }
    }
}
