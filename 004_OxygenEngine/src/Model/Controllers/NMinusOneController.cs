/*
 * Computes the mix-minus ("N-1") feed for each N-1 bus and pushes the resulting per-source gains
 * to the audio engine. It runs on an inherited worker loop started in the constructor.
 * EvaluateStateAsync only raises a flag, and the next ExecuteDoWork run clears it and calls
 * EvaluateState. That call pairs faders with the N-1 bus whose first minus source is the fader's
 * active source. It then either feeds only private mics, when a paired fader is on the PFL bus, or
 * sums the gains of all sources routed to the faders' enabled buses. gainCache suppresses repeat
 * engine calls carrying an unchanged gain.
 */
using GalvoRo;
using System;
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenProxy.Logger;

namespace OxygenEngine.Model.Controllers
{
#pragma warning disable CA1724 // I tipi non devono avere nomi in conflitto con spazi dei nomi
    public class NMinusOneController : TaskManager, IDisposable
#pragma warning restore CA1724 // I tipi non devono avere nomi in conflitto con spazi dei nomi
    {

        /// <summary>
        /// Set by EvaluateStateAsync and consumed by ExecuteDoWork, so several requests between
        /// runs collapse into one evaluation.
        /// </summary>
        bool evaluationPending;

        /// <summary>
        /// Last gain sent to the engine for each (N-1 bus, source) pair.
        /// </summary>
        Dictionary<KeyValuePair<BusNMinusOne, Source>, double> gainCache = new Dictionary<KeyValuePair<BusNMinusOne, Source>, double>();
        /// <summary>
        /// Each fader's computed Private flag. It is rebuilt on every evaluation and written back
        /// at the end.
        /// </summary>
        Dictionary<FaderChannel, bool> privateStateCache = new Dictionary<FaderChannel, bool>();

        public NMinusOneController()
        {
            Interval = 17;
            ThreadName = "N-1_Controller";
            // The worker starts at once, before FaderChannels and the other collections are
            // assigned; EvaluateState returns early while FaderChannels is null.
            Start(null);
        }

        // N-1 automatic management
        // ------------------------

        [Newtonsoft.Json.JsonIgnore]
        public SortedDictionary<int, FaderChannel> FaderChannels { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, Bus> Buses { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, BusNMinusOne> BusesNMinusOne { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public List<Source> Sources { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public Bus BusPFL { get; set; }

        #region API
        /// <summary>
        /// Defers the work to the worker thread; callers never wait for the evaluation.
        /// </summary>
        public void EvaluateStateAsync()
        {
            evaluationPending = true;
        }

        public void EvaluateState()
        {
            if (FaderChannels is null)
                return;
            
            EngineLogger.AddLog(ENUM_LogType.NMinusOneControllerEval, "N-1 Evaluate start");

            Dictionary<BusNMinusOne, List<FaderChannel>> activeNminusOneBuses = new Dictionary<BusNMinusOne, List<FaderChannel>>();
       
            for (int i = 0; i < FaderChannels.Count; i++)
            {
                FaderChannel fc = FaderChannels.ElementAt(i).Value;
                // Every fader starts as not private; only faders found on PFL below are set back
                // to true.
                privateStateCache[fc] = false;

                if (fc.ActiveSource is null)
                    continue;
                
                BusNMinusOne busToUse = null;
                try
                {
                    // The first bus whose leading minus source is this fader's active source is
                    // used; faders with no such bus are skipped.
                    foreach (BusNMinusOne b in this.BusesNMinusOne.Values)
                    {
                        if (b.SourcesMinus.Count < 1)
                            continue;
                        if (b.SourcesMinus[0] != fc.ActiveSource)
                            continue;
                        busToUse = b;
                        break;
                    }
                }
                catch (Exception)
                {
                    throw new Exception("Exception in foreach (var b in BusesNMinusOne.Values)");
                }
                   

                if (busToUse is null)
                    continue;

                // Mutes every source on that N-1 bus and drops the fader from the summing when its
                // Bluetooth source streams A2DP audio.
                if ((fc.ActiveSource is SourceBluetooth) && (fc.ActiveSource as SourceBluetooth).StreamingA2dp)//mi blocco se la source e' bluetooth musica
                {
                    try
                    {
                        foreach (Source s in Sources)
                            SetEngineGain(busToUse, s, EngineHelper.MutedBLevel, 0);
                    }
                    catch (Exception)
                    {
                        throw new Exception("Exception in foreach (Source s in Sources)");
                    }
                    
                    continue;
                }

                if(!activeNminusOneBuses.ContainsKey(busToUse))
                    activeNminusOneBuses.Add(busToUse, new List<FaderChannel>());

                if(!activeNminusOneBuses[busToUse].Contains(fc))
                    activeNminusOneBuses[busToUse].Add(fc);
            }

            foreach (KeyValuePair<BusNMinusOne, List<FaderChannel>> kvp in activeNminusOneBuses)
            {
                bool privTrovato = false;
                BusNMinusOne busNminusOne = kvp.Key;
                List<Bus> enabledBuses = new List<Bus>();
                double gainTx = 0;

                // On Desk Studio products, a telephone source's applied TX gain becomes an offset
                // added to every unmuted gain on this bus.
                if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.IsDesk_Studio))
                {
                    if (busNminusOne.SourcesMinus != null && busNminusOne.SourcesMinus.Count > 0 && busNminusOne.SourcesMinus[0] is SourceTelBt)
                        gainTx = (busNminusOne.SourcesMinus[0] as SourceTelBt).GainTX.ApplyedValue;
                }
                
                try
                {
                    foreach (FaderChannel fc in kvp.Value)
                    {
                        // Once one fader on this bus is found on PFL, the bus switches to
                        // private-only mode. Later faders add no buses, though any that are also
                        // on PFL are still marked private.
                        if (fc.EnabledBuses.Contains(BusPFL))
                        {
                            privTrovato = true;
                            privateStateCache[fc] = true;
                        }
                        else if (privTrovato)
                            continue;
                        else
                        {
                            int cnt = fc.EnabledBuses.Count;
                            // Reads by index with a count taken first; if the list shrinks
                            // meanwhile, the exception stops the copy for this fader.
                            for (int n = 0; n < cnt; n++)
                            {
                                try
                                {
                                    var b = fc.EnabledBuses[n];
                                    if (!enabledBuses.Contains(b))
                                        enabledBuses.Add(b);
                                }
                                catch
                                {
                                    // possible concurrency problem
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw new Exception("Exception in foreach (FaderChannel fc in kvp.Value)");
                }
                
                // Gains
                if (privTrovato)
                {
                    try
                    {
                        ApplyOnlyPrivateMicsToNminusOneBus(busNminusOne, gainTx);
                    }
                    catch (Exception)
                    {
                        throw new Exception("Exception in ApplyOnlyPrivateMicsToNminusOneBus");
                    }
                }
                else
                {
                    try
                    {
                        ApplyAllActiveSourcesGainToNminusOneBus(enabledBuses, busNminusOne, gainTx);
                    }
                    catch (Exception)
                    {
                        throw new Exception("Exception in ApplyAllActiveSourcesGainToNminusOneBus");
                    }
                    
                }
            }

            try
            {
                // Writes each fader's Private flag only after every bus has been processed.
                foreach (var fc in privateStateCache.Keys)
                    fc.Private = privateStateCache[fc];
            }
            catch (Exception)
            {
                throw new Exception("Exception in foreach (FaderChannel fc in privateStateCache.Keys)");
            }
            
            EngineLogger.AddLog(ENUM_LogType.NMinusOneControllerEval, "N-1 Evaluate end");
        }

        /// <summary>
        /// Clears the sent-gain memory, so the next evaluation resends every gain to the engine.
        /// </summary>
        public void ClearCache()
        {
            gainCache.Clear();
        }

        public void Dispose()
        {
            Stop();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Every enabled, non-empty source starts muted. Sources other than the bus's own minus
        /// sources are raised to the combined level of their cached per-fader gains on the
        /// collected buses. The gains are combined through AddGainValues, so levels add in the
        /// linear domain rather than in dB.
        /// </summary>
        private void ApplyAllActiveSourcesGainToNminusOneBus(List<Bus> enabledBuses, BusNMinusOne busNminusOne, double gainTx)
        {
            Dictionary<Source, double> targetGains = new Dictionary<Source, double>();

            // Set all sources to mute
            foreach (Source s in Sources)
            {
                if (s is SourceEmpty)
                    continue;

                if (!s.Enabled)
                    continue;

                targetGains.Add(s, EngineHelper.MutedBLevel);

                // A minus source stays muted, which keeps the source out of its own return feed.
                if (busNminusOne.SourcesMinus.Contains(s))
                    continue;

                foreach (FaderChannel fc in FaderChannels.Values)
                {
                    int cnt = fc.EnabledBuses.Count;
                    for (int n = 0; n < cnt; n++)
                    {
                        try
                        {
                            Bus b = fc.EnabledBuses[n];
                            if (enabledBuses.Contains(b))
                            {
                                KeyValuePair<Bus, Source> pair = new KeyValuePair<Bus, Source>(b, s);
                                double gainToAdd;
                                if (fc.GainCache.TryGetValue(pair, out gainToAdd))
                                    targetGains[s] = AddGainValues(targetGains[s], gainToAdd);
                            }
                        }
                        catch
                        {
                            // possible concurrency problem
                            break;
                        }
                    }
                }
            }

            foreach (KeyValuePair<Source, double> kvp in targetGains)
            {
                SetEngineGain(busNminusOne, kvp.Key, kvp.Value, gainTx);
            }
        }

        /// <summary>
        /// Enabled private mono mics go at 0 dB and every other source is muted.
        /// </summary>
        private void ApplyOnlyPrivateMicsToNminusOneBus(BusNMinusOne busNminusOne, double gainTx)
        {
            foreach (Source s in Sources)
            {
                bool isPrivate = false;

                if (s is SourceMicMono && (s as SourceMicMono).PrivateMic && s.Enabled)
                    isPrivate = true;

                SetEngineGain(busNminusOne, s, isPrivate ? 0 : EngineHelper.MutedBLevel, gainTx);
            }
        }

        /// <summary>
        /// Example: with gain -10 and gainTx 3, -7 is sent. A muted gain is sent unchanged, so the
        /// TX offset never lifts a mute. Disabled sources are skipped before anything is cached.
        /// </summary>
        private void SetEngineGain(BusNMinusOne bus, Source source, double gain, double gainTx)
        {
            if (!source.Enabled)
                return;

            double gainToSet = gain;
            if (gainToSet > EngineHelper.MutedBLevel)
                gainToSet += gainTx;

            bool found = false;
            // Linear search of the cache by bus and source; an unchanged value returns before the
            // engine is called.
            foreach (var pair in gainCache.Keys)
            {
                if (pair.Key != bus)
                    continue;
                if (pair.Value != source)
                    continue;
                if (gainCache[pair] == gainToSet)
                    return;
                gainCache[pair] = gainToSet;
                found = true;
                break;
            }

            if (!found)
                gainCache.Add(new KeyValuePair<BusNMinusOne, Source>(bus, source), gainToSet);

            if (AbstractEngine.Instance != null)
                AbstractEngine.Instance.SetBusSource(bus, source, gainToSet);
        }

        /// <summary>
        /// Converts both dB values to linear values, adds them, and converts the sum back to dB.
        /// </summary>
        private double AddGainValues(double gain1, double gain2)
        {
            double gain1AVValue = EngineHelper.GetAVValueFromdB(gain1);
            double gain2AVValue = EngineHelper.GetAVValueFromdB(gain2);

            double totalAVValue = gain1AVValue + gain2AVValue;

            double retVal = EngineHelper.GetdBValueFromAVValue(totalAVValue);
            return retVal;
        }

        protected override void ExecuteDoWork(object o)
        {
            if (!evaluationPending)
                return;

            // The flag is cleared before evaluating, so a request that arrives mid-evaluation
            // triggers one more run.
            evaluationPending = false;
            EvaluateState();
        }
        #endregion
    }
}
