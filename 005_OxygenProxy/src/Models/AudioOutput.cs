/*
 * Holds an audio output's ID, index and subcategory, filled from a JSON reply by Parse, with empty
 * strings and index -1 until then.
 */
using Newtonsoft.Json;

namespace OxygenProxy.Models
{
    public class AudioOutput : IData
    {
        public string ID { get; set; }

        public int Index { get; set; }

        public string SubCategory { get; set; }

        public AudioOutput()
        {
            ID = string.Empty;
            SubCategory = string.Empty;
            Index = -1;
        }

        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<AudioOutput>(reply);
        }        
    }
}
