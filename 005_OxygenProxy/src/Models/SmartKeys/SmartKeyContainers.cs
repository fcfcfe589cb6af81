/*
 * Builds type descriptions by reflection. Each container records a class name, its display name,
 * and the writable properties with their display and type names, sorted by the Order attribute.
 * SmartKeyContainer describes commands and drops DeviceGuid, while SmartKeyDeviceContainer
 * describes devices, drops Guid and adds IsReadOnly from IEditableRemoteDevice. SmartKeyContainers
 * bundles both lists and can be read back from JSON.
 */
namespace OxygenProxy.Models.SmartKeys {
    using global::OxygenProxy.Common;
    using global::OxygenProxy.Models.SmartKeys.Devices;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    public class SmartKeyContainers {

        public List<SmartKeyDeviceContainer> Devices { get; set; }
        public List<SmartKeyContainer> Commands { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SmartKeyContainers() {
            Devices = new List<SmartKeyDeviceContainer>();
            Commands = new List<SmartKeyContainer>();
        }

        /// <summary>
        /// A null reply gives two empty lists rather than null. Otherwise, type-name handling lets
        /// "$type" entries choose the container classes.
        /// </summary>
        public static SmartKeyContainers Parse(object reply) {
            if(reply == null) {
                return new SmartKeyContainers();
            }
            else {
                return JsonConvert.DeserializeObject<SmartKeyContainers>(reply.ToString(), new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto });
            }
        }
    }

    public class SmartKeyDeviceContainer :  SmartKeyContainer {
        public bool IsReadOnly { get; set; }
        public List<string> AvailableCommands { get; set; }
        public SmartKeyDeviceContainer(object c)
            : base() {
            AvailableCommands = new List<string>();
            if (c == null) {
                return;
            }
            TypeName = c.GetType().Name;
            DisplayName = ReflectionHelper.GetPropertyDisplayNameAttributeValue(c.GetType());
            IsReadOnly = !(c is IEditableRemoteDevice);
            // Properties without an Order attribute sort as 0. OrderBy is stable, so ties keep the
            // order in which reflection returned them.
            PropertyInfo[] pis = c.GetType().GetProperties().OrderBy(p => p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() == null ? 0 : (p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() as OrderAttribute).Order).ToArray();
            if (pis != null) {
                Properties = new List<SmartKeyProperty>();
                for (int i = 0; i < pis.Length; i++) {
                    PropertyInfo pi = pis[i];
                    // Keeps only settable properties whose type is public and not an interface.
                    // For NetworkRemoteDevice this leaves Name (1), Ip (2) and Port (3): Guid is
                    // skipped by name and AvailableCommands has no setter.
                    if (pi != null && pi.CanWrite && !pi.PropertyType.IsInterface && pi.PropertyType.IsPublic) {
                        // The name test ignores case, so "Guid" is skipped however it is
                        // capitalised.
                        if (String.Compare(pi.Name.ToUpper(), "GUID") == 0) {
                            continue;
                        }
                        Properties.Add(new SmartKeyProperty(pi));
                    }
                }
            }
        }

        public SmartKeyDeviceContainer()
            : this((object)null) {}
    }

    public class SmartKeyContainer {
        public string TypeName { get; set; }
        public string DisplayName { get; set; }
        public List<SmartKeyProperty> Properties { get; set; }

        public SmartKeyContainer(object c) {
            if (c == null) {
                return;
            }
            TypeName = c.GetType().Name;
            DisplayName = ReflectionHelper.GetPropertyDisplayNameAttributeValue(c.GetType());
            PropertyInfo[] pis = c.GetType().GetProperties().OrderBy(p => p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() == null ? 0 : (p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() as OrderAttribute).Order).ToArray();
            if (pis != null) { 
                Properties = new List<SmartKeyProperty>();
                for (int i = 0; i < pis.Length; i++) {
                    PropertyInfo pi = pis[i];
                    // For TcpCommand, Device fails the interface test and DeviceGuid is skipped
                    // next, which leaves Name followed by Parameters.
                    if(pi !=null && pi.CanWrite && !pi.PropertyType.IsInterface && pi.PropertyType.IsPublic) {
                        if(String.Compare(pi.Name.ToUpper(), "DEVICEGUID") == 0) {
                            continue;
                        }
                        Properties.Add(new SmartKeyProperty(pi));
                    }
                }
            }
        }

        public SmartKeyContainer()
            : this(null) {}


    }

    public class SmartKeyProperty {
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }

        public SmartKeyProperty(PropertyInfo pi) {
            if (pi == null) {
                return;
            }
            Name = pi.Name;
            DisplayName = GetPropertyDisplayNameAttributeValue(pi);
            // PropertyType.Name is the CLR type name, so a long such as DelayMsec is reported as
            // "Int64" and a string as "String".
            Type = pi.PropertyType.Name;
        }
        public SmartKeyProperty()
            : this((PropertyInfo)null) {}

        private static string GetPropertyDisplayNameAttributeValue(PropertyInfo pi) {
            string dn = pi.Name;
            if (pi == null) {
                return dn;
            }
            // Without a DisplayNameAttribute the property name is used, so Ip stays "Ip" while
            // DelayMsec becomes "Duration (msec)".
            DisplayNameAttribute an = pi.GetCustomAttribute(typeof(DisplayNameAttribute)) as DisplayNameAttribute;
            if (an == null) {
                return dn;
            }
            dn = an.DisplayName;
            an = null;
            return dn;
        }

    }

}
