using System.Collections.Generic;

namespace OxygenEngine.Model
{
    /// <summary>
    /// Configurazione per il FaderChannel
    /// </summary>
    public class FaderChannelSnapshot
    {

        /// <summary>
        /// valore fader gain in db
        /// </summary>
        public double Gain { get; set; } = EngineHelper.MutedBLevel;

        public FaderChannelSnapshot()
        {
            SourceAID = string.Empty;
            SourceBID = string.Empty;
            EnabledBuses_guids = new List<string>();
        }

        /// <summary>
        /// guid del sourceA
        /// </summary>
        public string SourceAID { get; set; }
        /// <summary>
        /// guid del sourceB
        /// </summary>
        public string SourceBID { get; set; }
        /// <summary>
        /// accendi la sorgente quando faccio uno start
        /// </summary>
        public bool OnStart { get; set; }
        /// <summary>
        /// flag che definisca quale sorgente tra A e B sia quella abilitata ad usare il crossfader: 
        ///   false = A, true = B
        /// </summary>
        public bool ChB { get; set; }

        /// <summary>
        /// guid dei bus abilitati dalla sorgente
        /// </summary>
        public List<string> EnabledBuses_guids { get; set; }


        /// <summary>
        /// resetta gli attributi dello snapshot
        /// </summary>
        public void Clear()
        {
            SourceAID = string.Empty;
            SourceBID = string.Empty;
            Gain = EngineHelper.MutedBLevel;
            OnStart = false;
            ChB = false;
            EnabledBuses_guids.Clear();
        }
        public virtual bool CompareTo(FaderChannelSnapshot obj)
        {
            if (obj == null)
                return false;
            if (obj.SourceAID != SourceAID)
                return false;
            if (obj.SourceBID != SourceBID)
                return false;
            if (obj.Gain != Gain)
                return false;
            if (obj.OnStart != OnStart)
                return false;
            if (obj.ChB != ChB)
                return false;
            if (obj.EnabledBuses_guids.Count != EnabledBuses_guids.Count)
                return false;
            foreach (string guid in EnabledBuses_guids)
            {
                if (!obj.EnabledBuses_guids.Contains(guid))
                    return false;
            }
            return true;
        }
    }

}
