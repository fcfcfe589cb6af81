/*
 * Base for every remote device. Each new instance gets a fresh GUID, and each subclass chooses its
 * accepted command types through GetAvailableCommands, which is captured once at construction and
 * left out of JSON. The static Parse helpers rebuild devices from JSON with type-name handling on,
 * so a "$type" entry picks the concrete class, and a Guid read from JSON replaces the generated
 * one.
 */
namespace OxygenProxy.Models.SmartKeys.Devices {
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public abstract class AbstractRemoteDevice : IRemoteDevice {

        private List<Type> availableCommands;

        protected abstract List<Type> GetAvailableCommands();

        public AbstractRemoteDevice()
            : this(string.Empty) {}
        public AbstractRemoteDevice(string name) {
            this.Name = name;
            this.Guid = System.Guid.NewGuid().ToString();
            // The subclass override runs before the subclass constructor body, so an override must
            // not depend on fields that constructor sets.
            this.availableCommands = GetAvailableCommands();
        }

        public virtual void CopyFrom(IRemoteDevice dev) {
            if (dev == null) {
                return;
            }
            // A null or empty source Guid keeps this device's own Guid. Name is copied in every
            // case, even when it is null.
            if (!string.IsNullOrEmpty(dev.Guid)) {
                Guid = dev.Guid;
            }
            Name = dev.Name;
        }

        #region IRemoteDevice
        [Order(1)]
        public string Name { get; set; }

        [Browsable(false)]
        [Order(0)]
        public string Guid { get; set; }

        [JsonIgnore]
        public IEnumerable<Type> AvailableCommands {
            get { return availableCommands; }
        }


        public static IRemoteDevice Parse(object reply) {
            if(reply == null) {
                return null;
            }
            else {
                return JsonConvert.DeserializeObject<IRemoteDevice>(reply.ToString(), new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto });
            }
        }

        public static List<IRemoteDevice> ParseList(string reply) {
            return JsonConvert.DeserializeObject<List<IRemoteDevice>>(reply, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto });
        }

        public static List<IRemoteDevice> ParseList(object obj) {
            if(obj == null) {
                return null;
            }
            // The payload is unwrapped through GenericData and its Value is re-read as JSON text.
            // A null object, wrapper or Value returns null rather than an empty list.
            GenericData g = GenericData.Parse(obj);
            if(g == null || g.Value == null) {
                return null;
            }
            return ParseList(g.Value.ToString());
        }
        #endregion
    }
}
