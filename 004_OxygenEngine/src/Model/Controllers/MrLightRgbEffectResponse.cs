/*
 * Maps the JSON reply to a device's effect-list request. The reply holds a return code and a
 * message, and it wraps a list of effects with numeric ids and names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OxygenEngine.Model.Controllers
{
    internal class MrLightRgbEffectResponse
    {
        public int ret { get; set; }
        public string msg { get; set; }
        public MrLightRgbEffectResponseData pyl { get; set; }
    }

    internal class MrLightRgbEffectResponseData
    {        
        public List<MrLightRgbEffectResponseDataElement> effectList { get; set; }
    }

    internal class MrLightRgbEffectResponseDataElement
    {
        /// <summary>
        /// The controller turns this id into text and uses it as both the dictionary key and the
        /// Guid.
        /// </summary>
        public int id { get; set; }
        public string name { get; set; }
    }
}
