/*
 * Device named "DelayDevice" that accepts only DelayCommand. It does not implement
 * IEditableRemoteDevice, so its device container is marked read-only.
 */
namespace OxygenProxy.Models.SmartKeys.Devices {
    using global::OxygenProxy.Models.SmartKeys.Commands;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    [DisplayName("Delay")]
    public class DelayDevice : AbstractRemoteDevice {
        public DelayDevice()
            : base("DelayDevice") {
        }
        protected override List<Type> GetAvailableCommands() {
            List<Type> commands = new List<Type>();
            commands.Add(typeof(DelayCommand));
            return commands;
        }
    }
}
