namespace OxygenProxy.Models.SmartKeys {
    using global::OxygenProxy.Common;
    using global::OxygenProxy.Models.SmartKeys.Commands;
    using global::OxygenProxy.Models.SmartKeys.Devices;
    using Newtonsoft.Json;
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Timers;
    using System.Collections.Generic;

    public class SmartKeyEntityCommand {
        /// <summary>
        /// The type of the command (the string representation of a class) - for example TcpCommand or DelayCommmand
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// The GUID of the device that should run the command - for example the GUID of a TCP device
        /// </summary>
        public string DeviceGuid { get; set; }
       
        public Dictionary<string, object> Properties { get; set; }

        /// <summary>
        /// Creates a SmartKeyEntityCommand object from a command object
        /// </summary>
        /// <param name="cmd"></param>
        public SmartKeyEntityCommand(ISmartKeyCommand cmd) {
            if (cmd != null) {
                this.TypeName = cmd.GetType().Name;
                this.DeviceGuid = cmd.DeviceGuid;
                PropertyInfo[] pis =
                    cmd.GetType().GetProperties().OrderBy(p => p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() == null ? 0 : (p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() as OrderAttribute).Order).ToArray();
                if (pis != null) {
                    Properties = new Dictionary<string, object>();
                    for (int i = 0; i < pis.Length; i++) {
                        PropertyInfo pi = pis[i];
                        if (pi != null && pi.CanWrite && !pi.PropertyType.IsInterface && pi.PropertyType.IsPublic) {
                            if (String.Compare(pi.Name.ToUpper(), "DEVICEGUID") == 0) {
                                continue;
                            }
                            Properties.Add(pi.Name, pi.GetValue(cmd));
                        }
                    }
                }
            }
        }

        public SmartKeyEntityCommand()
            : this((ISmartKeyCommand)null) {}


        public static SmartKeyEntityCommand Parse(object reply) {
            if(reply == null) {
                return new SmartKeyEntityCommand();
            }
            else {
                return JsonConvert.DeserializeObject<SmartKeyEntityCommand>(reply.ToString(), new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.None });
            }
        }
    }
}
