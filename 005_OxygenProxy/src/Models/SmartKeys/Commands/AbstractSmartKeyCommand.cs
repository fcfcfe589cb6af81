/*
 * Base for every smart key command. Name defaults to the concrete class name, and the target
 * device is tracked by DeviceGuid. Initialize re-attaches the Device object by matching that GUID
 * against a device list. The Order attributes put DeviceGuid (0) and Name (1) ahead of subclass
 * fields, which use 2.
 */
namespace OxygenProxy.Models.SmartKeys.Commands {
    using global::OxygenProxy.Models.SmartKeys.Devices;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;

    [JsonConverter(typeof(JsonDeserializerHelperProxy))]
    public abstract class AbstractSmartKeyCommand : ISmartKeyCommand {

        #region ISmartKeyCommand
        [Order(1)]
        public string Name { get; set; }


        private IRemoteDevice device;
        public IRemoteDevice Device {
            get {
                return device;
            }
            // Assigning a device copies its Guid into DeviceGuid. Assigning null keeps the old
            // DeviceGuid, so a later Initialize can still restore the link.
            set {
                if (device == value) {
                    return;
                }
                device = value;
                if (device != null) {
                    DeviceGuid = device.Guid;
                }
            }
        }

        [Order(0)]
        public string DeviceGuid { get; set; }
        #endregion

        public void Initialize(List<IRemoteDevice> devices) {
            if(devices == null) {
                return;
            }
            // If no device matches, Device becomes null. If the list itself is null, Device is
            // left unchanged.
            Device = devices.Where(dev => dev.Guid.Equals(DeviceGuid)).FirstOrDefault();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AbstractSmartKeyCommand() {
            Name = GetType().Name;
            DeviceGuid = string.Empty;
        }

        public override string ToString() {
            // Example: a TcpCommand bound to a device named "Mixer" gives "TcpCommand to Mixer";
            // with no device it gives "TcpCommand to ".
            return (string.IsNullOrEmpty(Name) ? string.Empty : Name) + " to " + (Device == null || string.IsNullOrEmpty(Device.Name) ? string.Empty : Device.Name);
        }

    }
}
