/*
 * Network device whose command list keeps only TCP and UDP and drops REST. The parameterless
 * constructor chains through NetworkRemoteDevice to an empty name, an empty address and port 0.
 */
namespace OxygenProxy.Models.SmartKeys.Devices {
    using global::OxygenProxy.Models.SmartKeys.Commands;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [DisplayName("DJPro")]
    public class DjproRemoteDevice : NetworkRemoteDevice {

        public DjproRemoteDevice() {}
        public DjproRemoteDevice(string name, string ip, uint port) : base(name, ip, port){}


        protected override List<Type> GetAvailableCommands() {
            List<Type> commands = new List<Type>();
            commands.Add(typeof(TcpCommand));
            commands.Add(typeof(UdpCommand));
            return commands;
        }
    }
}
