/*
 * Web API system data, parsed from its JSON reply by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace OxygenProxy.Models
{
    public class SystemInfo : IData
    {
        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<SystemInfo>(reply);
        }
    }
}
