/*
 * Fader state model read from JSON, either one fader at a time or as a map of faders.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OxygenProxy.Models
{
	public class FaderStatus : IData
	{
		public string ActiveSource { get; set; }
		public string SourceA { get; set; }
		public string SourceB { get; set; }
		public double GainMin { get; set; }
		public double GainMax { get; set; }
		public bool IsVirtual { get; set; }
		
        public FaderStatus()
		{
		}

        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<FaderStatus>(reply);
        }
        /// <summary>
        /// Expects a JSON object keyed by integer strings, so {"2":{...}} yields key 2; a
        /// non-numeric key makes Newtonsoft throw.
        /// </summary>
        public static Dictionary<int, FaderStatus> ParseDictionary(string reply)
        {
            return JsonConvert.DeserializeObject<Dictionary<int, FaderStatus>>(reply);
        }
    }
}
