/*
 * Maps the JSON reply to a device's color-list request. The reply holds a return code and a
 * message, and it wraps the list of named RGB colors inside the "pyl" payload.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OxygenEngine.Model.Controllers
{
    internal class MrLightRgbColorResponse
    {
        /// <summary>
        /// Any nonzero value makes the color fetch throw, log and return only what it had
        /// collected.
        /// </summary>
        public int ret { get; set; }
        public string msg { get; set; }
        public MrLightRgbColorResponseData pyl { get; set; }
    }

    internal class MrLightRgbColorResponseData
    {
        public List<MrLightRgbColorResponseDataElement> colors { get; set; }
    }

    internal class MrLightRgbColorResponseDataElement
    {
        public string name { get; set; }
        public int r { get; set; }
        public int g { get; set; }
        public int b { get; set; }
    }
}
