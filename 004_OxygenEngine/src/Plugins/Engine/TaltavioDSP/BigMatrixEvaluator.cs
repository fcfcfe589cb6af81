using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    /// <summary> Gain collaterale in Big mixer mode con Taltavio
    /// </summary>
    /// <remarks>
    /// Esempio:
    /// Source 1 con gain L -4, R -8
    /// Bus1 con fader = 0
    /// target output: out1
    /// Bus 2 con fader = -3
    /// target output: out2
    /// 
    /// Il valore scritto e corretto per l'out1 e' L-4, R-8
    /// Il valore scritto e corretto per l'out2 e' L-7, R-11 perche' al collaterale di questo entra il fader di tutti i bus
    /// 
    /// Open Streams per pilotare Big matrix:
    ///   BUS: parametro r (mute) sull'entita' del bus
    ///   BUS: parametro v (volume) sull'entita' del bus
    ///   OUTPUT: parametro r (mute) sull'entita' del output
    ///   OUTPUT: parametro v (volume) sull'entita' del output
    /// </remarks>    
    public class BigMatrixEvaluator
    {
        /// <summary> cache per determinare la busSelection da passare a Taltavio
        /// </summary>
        /// <remarks>
        /// La cache viene aggiornata via SetBusGainSingleSel, SetBusSource
        /// </remarks>        
        private ConcurrentDictionary<(IBusInputEntity, IMixerEntity), StereoGainValue> dicSourceOutputCache = new ConcurrentDictionary<(IBusInputEntity, IMixerEntity), StereoGainValue>();

        /// <summary> Gestione calcolo gain collaterale dei bus dipendenti
        /// </summary>
        private List<VirtualBus> virtualBusList = new List<VirtualBus>();

        /// <summary> i bus virtuali sono usati sia dal thread di avvio (InitMixerEntities) sia dal loop del motore
        /// </summary>
        private readonly object virtualBusLock = new object();

        /// <summary> cache dei gain valori da ricordare
        /// </summary>
        /// <remarks>
        /// la cache viene aggiornata via SetOutputGain
        /// </remarks>
        private ConcurrentDictionary<Output, StereoGainValue> dicOutputGainCache = new ConcurrentDictionary<Output, StereoGainValue>();

        /// <summary> Imposta il gain di un (source/Bus) verso le foglie (bus/output) collegate
        /// </summary>
        /// <remarks>
        /// Cache: viene aggiornata sia la cache dei bus virtuali sia la sourceoutputCache
        /// per tutti gli output che troviamo collegati ai collaterali.
        /// </remarks>
        public List<Output> SetBusSource(Bus bus, Source source, double gainValue)
        {
            bool strValueInverted = true;
            if (source is SourceToneGenerator)
                strValueInverted = false;

            var strValue = new StereoGainValue(gainValue);
            if (source.BalPan != null && gainValue != EngineHelper.MutedBLevel)
            {
                if (source.BalPan.ApplyedValue == source.BalPan.MaxValue)
                    strValue.ValueL = EngineHelper.MutedBLevel;
                else if (strValueInverted)
                    strValue.ValueL = gainValue - source.BalPan.ApplyedValue;
                else
                    strValue.ValueL = gainValue;

                if (source.BalPan.ApplyedValue == source.BalPan.MinValue)
                    strValue.ValueR = EngineHelper.MutedBLevel;
                else if (strValueInverted)
                    strValue.ValueR = gainValue + source.BalPan.ApplyedValue;
                else
                    strValue.ValueR = gainValue;
            }

            List<Output> outputList;
            lock (virtualBusLock)
            {
                UpdateVirtualBusCache(bus, source, strValue, out var ignoreCommand, out var busSelectionChanged);
                outputList = GetBusConnectedOutputs(bus);
            }

            foreach (var output in outputList)
            {
                if (output.SourceMinus != null && output.SourceMinus == source)
                    continue;

                dicSourceOutputCache[(source, output)] = strValue;
            }

            // aggiorna le cache condizionate alla chiamata
            dicSourceOutputCache[(source, bus)] = strValue; // se effetuiamo a bus, aggiorniamo anche la cache relativa

            return outputList;
        }

        public void SetSourceOutput(Source source, IMixerEntity output, double gainValue)
        {
            var strValue = new StereoGainValue(gainValue);
            dicSourceOutputCache[(source, output)] = strValue;
        }

        public void RemoveEntity(IMixerEntity entity)
        {
            // se stiamo rimuovendo un'uscita, rimuovere tutte le riferite anche nella cache sorgenteUscita
            if (entity is Output @out)
            {
                var keysToRemove = dicSourceOutputCache.Keys.Where(x => x.Item2 == @out);
                foreach (var keyToRemove in keysToRemove)
                    dicSourceOutputCache.TryRemove(keyToRemove, out _);

                lock (virtualBusLock)
                    virtualBusList.RemoveAll(x => x.BusEntity == entity);
            }

            if (entity is Source src)
            {
                var keysToRemove = dicSourceOutputCache.Keys.Where(x => x.Item1 == src);
                foreach (var keyToRemove in keysToRemove)
                    dicSourceOutputCache.TryRemove(keyToRemove, out _);

                // se stiamo eliminando un source, lo rimuoviamo anche dagli ingressi dei bus virtuali
                lock (virtualBusLock)
                    foreach (var virtualBus in virtualBusList)
                        if (virtualBus.GainValues.ContainsKey(src))
                            virtualBus.GainValues.Remove(src);
            }
        }

        public void RemoveAllEntities()
        {
            dicOutputGainCache.Clear();
            lock (virtualBusLock)
                virtualBusList.Clear();
            dicSourceOutputCache.Clear();
        }

        public List<Output> SetBusGainSingleSel(IBus bus, IBusInputEntity input, double gain, out bool selectionChanged)
        {
            StereoGainValue StrValue = new StereoGainValue(gain);
            lock (virtualBusLock)
            {
                UpdateVirtualBusCache(bus, input, StrValue, out var ignoreCommand, out selectionChanged);

                if (ignoreCommand)
                {
                    return null;
                }

                var outputList = GetBusConnectedOutputs(bus);

                foreach (var output in outputList)
                {
                    if (selectionChanged)
                        UpdateSourceOuputCache(output);
                }

                return outputList;
            }
        }

        public StereoGainValue GetOutputGain(Output output)
        {
            if (!dicOutputGainCache.TryGetValue(output, out var gainValue))
                gainValue = new StereoGainValue();

            lock (virtualBusLock)
                return GetOutputGain(output, gainValue);
        }

        private StereoGainValue GetOutputGain(IMixerEntity busEntity, StereoGainValue gainBaseValue)
        {
            var virtualBus = virtualBusList.FirstOrDefault(x => x.BusEntity == busEntity);
            if (virtualBus == null)
                return gainBaseValue;

            bool isMute = false;

            foreach (var busInput in virtualBus.GainValues)
            {
                if (busInput.Key is Source)
                    continue;

                if (busInput.Value.IsMute)
                {
                    isMute = true;
                    continue;
                }

                if (busEntity is Output)
                    return GetOutputGain(busInput.Key, gainBaseValue);

                return GetOutputGain(busInput.Key, gainBaseValue + busInput.Value);
            }

            if (isMute)
                return new StereoGainValue();

            return gainBaseValue;
        }

        public StereoGainValue SetOutputGain(Output output, double gain)
        {
            dicOutputGainCache[output] = new StereoGainValue(gain);
            return GetOutputGain(output);
        }

        public void SetBusOutput(IBusInputEntity bus, Output output)
        {
            lock (virtualBusLock)
            {
                // azzera le connessioni precedenti
                var virtualBus = virtualBusList.FirstOrDefault(x => x.BusEntity == output);

                if (virtualBus != null)
                    virtualBus.GainValues.Clear();
                else
                {
                    virtualBus = new VirtualBus(output);
                    virtualBusList.Add(virtualBus);
                }

                if (bus != null)
                    virtualBus.GainValues.Add(bus, new StereoGainValue(0));

                UpdateSourceOuputCache(output);
            }
        }

        public ConcurrentDictionary<(IBusInputEntity, IMixerEntity), StereoGainValue> SourceOutputCache => dicSourceOutputCache;

        private List<Output> GetBusConnectedOutputs(IMixerEntity bus)
        {
            List<Output> outputs = new List<Output>();

            foreach (var virtualBusCheck in virtualBusList)
            {
                if (!(virtualBusCheck.BusEntity is Output output))
                    continue;

                // se l'output non e' abilitato lo saltiamo
                if (output.Enabled == false)
                    continue;

                var check = VirtualBusHasBusConnectedRecursive(virtualBusCheck, bus);
                if (check)
                    outputs.Add(output);
            }

            return outputs;
        }

        private bool VirtualBusHasBusConnectedRecursive(VirtualBus virtualBus, IMixerEntity bus)
        {
            foreach (var busInput in virtualBus.GainValues)
            {
                if (busInput.Key is Source)
                    continue;

                if (busInput.Value.IsMute)
                    continue;

                if ((object)busInput.Key == (object)bus)
                    return true;

                var chkParentVirtualBus = virtualBusList.FirstOrDefault(x => x.BusEntity == busInput.Key);
                if (chkParentVirtualBus == null)
                    continue;

                return VirtualBusHasBusConnectedRecursive(chkParentVirtualBus, bus);
            }

            return false;
        }

        private void UpdateVirtualBusCache(IMixerEntity bus, IBusInputEntity source, StereoGainValue gain, out bool ignoreCommand, out bool busSelectionChanged)
        {
            ignoreCommand = false;
            busSelectionChanged = false;


            var virtualBus = virtualBusList.FirstOrDefault(x => x.BusEntity == bus);
            if (virtualBus == null)
            {
                virtualBus = new VirtualBus(bus);
                virtualBusList.Add(virtualBus);
            }

            var existAnotherActiveInputBus = virtualBus.GainValues.Any(x => !x.Value.IsMute && (object)x.Key != (object)source);

            if (!(source is Source))
            {
                busSelectionChanged = true;
                // attenzione!
                // se un bus (no a Source) e' in se' mutato e non ci sono altri bus attivi
                // non cambia la selezione del bus

                var inputIsMuted = false;
                if (virtualBus.GainValues.TryGetValue(source, out var val))
                    inputIsMuted = val.IsMute;

                if (!gain.IsMute && !existAnotherActiveInputBus && !inputIsMuted)
                    busSelectionChanged = false;
            }

            if (!(source is Source) && gain.IsMute && existAnotherActiveInputBus)
            {
                virtualBus.GainValues[source] = gain;
                ignoreCommand = true;
            }
            else
            {
                if (source is Source)
                    busSelectionChanged = true;

                foreach (var virtualBusInput in virtualBus.GainValues.ToList())
                {
                    if ((object)virtualBusInput.Key == (object)bus)
                        continue;

                    if (virtualBusInput.Key is Source)
                        continue;

                    virtualBus.GainValues[virtualBusInput.Key] = new StereoGainValue();
                }

                virtualBus.GainValues[source] = gain;
            }
        }

        private void UpdateSourceOuputCache(Output output)
        {
            // L'aggiornamento della cache relativa a output deve essere effettuata dopo UpdateVirtualBusValue

            // eliminare voci precedenti cache output->sorgente
            var toRemove = dicSourceOutputCache.Where(x => x.Key.Item2 == output).Select(z => z.Key);
            foreach (var item in toRemove)
                dicSourceOutputCache.TryRemove(item, out var val);

            VirtualBus activeBus = GetActiveBus(output);

            foreach (var activeVirtualBusCheck in activeBus.GainValues)
            {
                if (!(activeVirtualBusCheck.Key is Source source))
                    continue;

                if (output.SourceMinus != null && output.SourceMinus == source)
                    continue;

                dicSourceOutputCache[(source, output)] = activeVirtualBusCheck.Value;
            }
        }

        private VirtualBus GetActiveBus(IMixerEntity bus)
        {
            var virtualBus = virtualBusList.FirstOrDefault(x => x.BusEntity == bus);

            if (virtualBus == null)
                return null;

            foreach (var busInput in virtualBus.GainValues)
            {
                if (busInput.Key is Source)
                    continue;

                if (busInput.Value.IsMute)
                    continue;

                var virtualBusChild = GetActiveBus(busInput.Key);
                if (virtualBusChild == null)
                    return virtualBus;

                return virtualBusChild;
            }

            return virtualBus;
        }
    }
}
