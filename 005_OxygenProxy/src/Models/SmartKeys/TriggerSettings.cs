/*
 * Trigger settings model read from JSON with type-name handling on. EvaluateState does nothing
 * here.
 */
namespace OxygenProxy.Models.SmartKeys {
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class TriggerSettings : AbstractSmartKeySettings {

        protected override void EvaluateState() {
        }

        public static TriggerSettings Parse(object reply) {
            if(reply == null) {
                return new TriggerSettings();
            }
            else {
                return JsonConvert.DeserializeObject<TriggerSettings>(reply.ToString(), new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto });
            }
        }

        /// <summary>
        /// The new modifier hides the inherited ParseDictionary, so calls through TriggerSettings
        /// return TriggerSettings values keyed by string.
        /// </summary>
        public new static Dictionary<string, TriggerSettings> ParseDictionary(string reply) {
            return JsonConvert.DeserializeObject < Dictionary<string, TriggerSettings>>(reply, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto });
        }

        public new static Dictionary<string, TriggerSettings> ParseDictionary(object obj) {
            if(obj == null) {
                return null;
            }
            // A null object, a null GenericData wrapper or a null Value gives null. Parse differs:
            // it falls back to a new default instance.
            GenericData g = GenericData.Parse(obj);
            if(g == null || g.Value == null) {
                return null;
            }
            return ParseDictionary(g.Value.ToString());
        }

    }
}
