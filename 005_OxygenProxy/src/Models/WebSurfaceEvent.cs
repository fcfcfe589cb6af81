/*
 * Carries a web surface event's type, numeric value and index.
 */
using Newtonsoft.Json;

namespace OxygenProxy.Models
{
    public class WebSurfaceEvent : IData
    {
        public WebSurfaceEventType EventType { get; set; }
        public double Value { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Also copies the parsed fields onto this instance before returning the newly parsed
        /// object.
        /// </summary>
        public virtual IData Parse(string reply)
        {
            WebSurfaceEvent data = JsonConvert.DeserializeObject<WebSurfaceEvent>(reply);

            Index = data.Index;
            Value = data.Value;
            EventType = data.EventType;

            return data;
        }
    }
}
