/*
 * Identifies a web client by index, which is -1 until set. ToString writes it as JSON and Parse
 * reads it back.
 */
using Newtonsoft.Json;

namespace OxygenProxy.Models
{
    public class WebClient : IData
    {
        /// <summary>
        /// Serialized output names this key in lowercase, as "index".
        /// </summary>
        [JsonProperty("index")]

        public int Index { get; set; }

        public WebClient()
        {
            Index = -1;
        }

        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        #region IDataClass
        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<WebClient>(reply);
        }

        public static WebClient Parse(object reply)
        {
            WebClient data = new WebClient();

            return (reply == null) ? data : (WebClient)data.Parse(reply.ToString());
        }

        #endregion
    }
}
