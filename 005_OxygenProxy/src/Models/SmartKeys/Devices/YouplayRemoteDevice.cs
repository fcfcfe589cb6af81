/*
 * Network device that accepts only REST commands. It keeps the inherited address, port and
 * editability, and its parameterless constructor gives an empty name and address with port 0.
 */
namespace OxygenProxy.Models.SmartKeys.Devices {
    using global::OxygenProxy.Models.SmartKeys.Commands;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [DisplayName("YouPlay")]
    public class YouplayRemoteDevice : NetworkRemoteDevice {
        public YouplayRemoteDevice() {}
        public YouplayRemoteDevice(string name, string ip, uint port) : base(name, ip, port){}
        protected override List<Type> GetAvailableCommands() {
            List<Type> commands = new List<Type>();
            commands.Add(typeof(RestCommand));
            return commands;
        }
    }
}
