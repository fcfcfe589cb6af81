/*
 * Models GPIO states as objects that can be read from JSON. EntityGPIO keeps input and output
 * on/off states keyed by number. MixerGPIO groups such entities by category into dictionaries
 * keyed by index, and adds single studio and guest entities. Each Parse deserializes a whole new
 * object from the reply string and leaves the instance it is called on unchanged. GetEntity
 * creates an entity on demand, so callers can write states into an index that is not yet present.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenProxy.Models
{
    public class EntityGPIO : IData
    {
        /// <summary>
        /// Maps a GPI or GPO number to its on/off state; a number with no entry reads as off
        /// through GetState.
        /// </summary>
        private Dictionary<int, bool> gPI = new Dictionary<int, bool>();
        private Dictionary<int, bool> gPO = new Dictionary<int, bool>();

        public EntityGPIO()
        {
            
        }

        public Dictionary<int, bool> GPI
        {
            get => gPI;
            set => gPI = value;
        }

        public Dictionary<int, bool> GPO
        {
            get => gPO;
            set => gPO = value;
        }

        /// <summary>
        /// Shortcut reads that are left out of JSON, so only the dictionaries are serialized.
        /// </summary>
        [JsonIgnore]
        public bool GPI1 => GetState(gPI, 1);

        [JsonIgnore]
        public bool GPI2 => GetState(gPI, 2);

        [JsonIgnore]
        public bool GPO1 => GetState(gPO, 1);

        /// <summary>
        /// Returns false when the dictionary is null, which the public setters allow, or when the
        /// number is missing. Example: with {1: true}, GPI1 is true and GPI2 is false.
        /// </summary>
        private static bool GetState(Dictionary<int, bool> states, int index)
        {
            bool state;
            return states != null && states.TryGetValue(index, out state) && state;
        }

        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<EntityGPIO>(reply);
        }
    }

    public class MixerGPIO : IData
    {
        private Dictionary<int, EntityGPIO> srcMics;
        private Dictionary<int, EntityGPIO> external;
        private Dictionary<int, EntityGPIO> output;
        private Dictionary<int, EntityGPIO> telco;

        public MixerGPIO()
        {
            srcMics = new Dictionary<int, EntityGPIO>();
            external = new Dictionary<int, EntityGPIO>();
            output = new Dictionary<int, EntityGPIO>();
            telco = new Dictionary<int, EntityGPIO>();
        }

        [Description("MIC")]
        public Dictionary<int, EntityGPIO> SourcesMics
        {
            get => srcMics;
            set => srcMics = value;
        }

        [Description("EXT")]
        public Dictionary<int, EntityGPIO> External
        {
            get => external;
            set => external = value;
        }

        [Description("OUT")]
        public Dictionary<int, EntityGPIO> Output
        {
            get => output;
            set => output = value;
        }

        [Description("TELCO")]
        public Dictionary<int, EntityGPIO> Telco
        {
            get => telco;
            set => telco = value;
        }

        [Description("STUDIO")]
        public EntityGPIO Studio { get; set; }

        [Description("GUEST")]
        public EntityGPIO Guest { get; set; }

        /// <summary>
        /// Bit n is the state of GPI n.
        /// </summary>
        public int GPIStatus { get; set; }

        /// <summary>
        /// Bit n is the state of GPO n.
        /// </summary>
        public int GPOStatus { get; set; }

        /// <summary>
        /// Looks up the entity at index and adds a fresh EntityGPIO under that key when it is
        /// absent, so repeated calls for the same index return the same instance. A null dictionary
        /// throws on ContainsKey.
        /// </summary>
        public EntityGPIO GetEntity(Dictionary<int, EntityGPIO> dicEntity, int index)
        {
            if (dicEntity.ContainsKey(index))
            { return dicEntity[index]; }
            else
            {
                dicEntity[index] = new EntityGPIO();
                return dicEntity[index];
            }
        }

        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<MixerGPIO>(reply);
        }
    }
}
