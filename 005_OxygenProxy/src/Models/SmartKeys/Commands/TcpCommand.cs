/*
 * Command that carries a TCP parameter string, which is empty by default and ordered after the
 * inherited DeviceGuid and Name.
 */
namespace OxygenProxy.Models.SmartKeys.Commands {
    using System.ComponentModel;

    [DisplayName("TCP")]
    public class TcpCommand : AbstractSmartKeyCommand {

        #region ICommand
        [Order(2)]
        public string Parameters { get; set; }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public TcpCommand() {
            Parameters = string.Empty;
        }
    }
}
