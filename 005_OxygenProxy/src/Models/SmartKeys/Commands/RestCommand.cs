/*
 * Command that carries a free-form REST parameter string. The string starts empty and is listed
 * after DeviceGuid and Name because its Order is 2.
 */
namespace OxygenProxy.Models.SmartKeys.Commands {
    using Devices;
    using Newtonsoft.Json;
    using System.ComponentModel;

    [DisplayName("REST")]
    public class RestCommand : AbstractSmartKeyCommand {
        [DisplayName("Parameters")]
        [Order(2)]
        public string RestParameters { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public RestCommand() {
            RestParameters = string.Empty;
        }
    }
}
