/*
 * Holds a GUID and two macro GUIDs named for on and off, and round-trips through JSON: ToString
 * serializes the object and Parse reads that text back.
 */
namespace OxygenProxy.Models.SmartKeys {
    using Newtonsoft.Json;

    public class TriggerData : IData {
        public string Guid { get; set; }
        public string MacroOnGuid { get; set; }
        public string MacroOffGuid { get; set; }
        public TriggerData() {
            Guid = "";
            MacroOnGuid = string.Empty;
            MacroOffGuid = string.Empty;
        }

        public override string ToString() {
            return JsonConvert.SerializeObject(this);
        }


        #region IData
        public IData Parse(string reply) {
            return JsonConvert.DeserializeObject<TriggerData>(reply);
        }
        /// <summary>
        /// A null reply gives an object whose three GUIDs are all empty. Any other object is turned
        /// into text with ToString and parsed, so passing in a TriggerData returns a fresh copy.
        /// </summary>
        public static TriggerData Parse(object reply) {
            TriggerData d = new TriggerData();
            if (reply == null) {
                return d;
            }
            else {
                return (TriggerData)d.Parse(reply.ToString());
            }

        }
        #endregion
    }
}
