/*
 * Editable device with an address and port that accepts TCP, UDP and REST commands. CopyFrom adds
 * Ip and Port to the base copy of Guid and Name. Subclasses inherit the editable marker while
 * narrowing the command list.
 */
namespace OxygenProxy.Models.SmartKeys.Devices {
    using global::OxygenProxy.Models.SmartKeys.Commands;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [DisplayName("Network")]
    public class NetworkRemoteDevice : AbstractRemoteDevice, IEditableRemoteDevice {

        public NetworkRemoteDevice() : this(string.Empty, string.Empty, 0) {}
        public NetworkRemoteDevice(string name, string ip, uint port)
            : base(name) {
            Ip = ip;
            Port = port;
        }

        public override void CopyFrom(IRemoteDevice dev) {
            if (dev == null) {
                return;
            }
            base.CopyFrom(dev);
            // A source that is not a NetworkRemoteDevice updates only Guid and Name, and Ip and
            // Port stay as they were.
            NetworkRemoteDevice d = dev as NetworkRemoteDevice;
           
            if (d == null) {
                return;
            }
            Ip = d.Ip;
            Port = d.Port;
        }

        #region IEditableRemoteDevice

        [Order(2)]
        public string Ip { get; set; }
        /// <summary>
        /// Stored as a long, while the constructor takes a uint, which widens implicitly.
        /// </summary>
        [Order(3)]
        public long Port { get; set; }

        protected override List<Type> GetAvailableCommands() {
            List<Type> commands = new List<Type>();
            commands.Add(typeof(TcpCommand));
            commands.Add(typeof(UdpCommand));
            commands.Add(typeof(RestCommand));
            return commands;
        }
        #endregion
    }
}
