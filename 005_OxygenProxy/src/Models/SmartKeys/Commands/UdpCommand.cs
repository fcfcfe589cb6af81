/*
 * Command that carries a UDP parameter string, which is empty by default and ordered after the
 * inherited DeviceGuid and Name.
 */
namespace OxygenProxy.Models.SmartKeys.Commands {
    using System.ComponentModel;

    [DisplayName("UDP")]
    public class UdpCommand : AbstractSmartKeyCommand {

        #region ICommand
        [Order(2)]
        public string Parameters { get; set; }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public UdpCommand() {
            Parameters = string.Empty;
        }
    }

}
