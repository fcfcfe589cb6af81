/*
 * Keeps the smart-key configuration: target remote devices, macros whose commands refer to those
 * devices, and per-key and trigger settings that refer to macros. Remote clients drive it through
 * string properties: getters return JSON, and setters take JSON or a key to add, edit or delete
 * entries after checking that they exist and are unreferenced, logging and returning when a check
 * fails. Requests to add, remove or run a key are only forwarded through events for the owner to
 * handle. Static helpers rebuild devices and commands from their entity forms through a
 * name-to-type registry filled by scanning this assembly, and CopyFrom loads saved settings:
 * devices first, then macros, then key and trigger settings.
 */
using GalvoRo;
using Newtonsoft.Json;
using OxygenProxy.Logger;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace OxygenProxy.Models.SmartKeys
{



    /// <summary>
    /// Disposing releases the command senders only; devices, macros and settings are left as they
    /// are.
    /// </summary>
    public class SmartKeysManager : IDisposable
    {
        #region Events

        /// <summary>
        /// Receives the raw string given to KeyExecute or, for removal, a key already found in
        /// KeySettings.
        /// </summary>
        public delegate void SmartKeyDelegate(string keyIndex);

        /// <summary>
        /// Raised by the KeyExecute setter with whatever value it received, including null or
        /// empty.
        /// </summary>
        public event SmartKeyDelegate SmartKeyExecuteRequest = null;

        public delegate void SmartKeyAddDelegate();

        /// <summary>
        /// Raised by the KeySettingsAdd setter; the value written there is not passed on, and
        /// creating the key is up to the subscriber.
        /// </summary>
        public event SmartKeyAddDelegate SmartKeyAddRequest = null;

        /// <summary>
        /// Raised only after the key exists in KeySettings and is erasable; the manager does not
        /// remove the entry itself.
        /// </summary>
        public event SmartKeyDelegate SmartKeyRemoveRequest = null;

        #endregion

        /// <summary>
        /// Maps short type names to concrete device and command types for the entity-to-object
        /// helpers; it is shared by all instances and filled lazily on first use. When two types
        /// share a short name, Dictionary.Add throws inside Initialize's per-type catch, so the
        /// first one found is kept.
        /// </summary>
        private static Dictionary<string, Type> entities;

        /// <summary>
        /// Built once by the constructor through GetDeviceTypesList and only read by
        /// DeviceTypesList.
        /// </summary>
        private SmartKeyContainers containers = null;

        /// <summary>
        /// List of target remote devices
        /// </summary>
        [WcfIgnore]
        public List<IRemoteDevice> TargetDevices { get; set; }

        /// <summary>
        /// List of available smart key macros
        /// </summary>
        [WcfIgnore]
        public List<SmartKeyMacro> Macros { get; set; }

        /// <summary>
        /// Keyed by the key index as a string; KeySettingsEdit looks entries up with
        /// Index.ToString(), so index 3 maps to key "3".
        /// </summary>
        public Dictionary<string, SmartKeySettings> KeySettings { get; set; }

        /// <summary>
        /// MacrosDeleteByGuid checks every entry here before removing a macro.
        /// </summary>
        public Dictionary<string, TriggerSettings> TriggerSettings { get; set; }

        /// <summary>
        /// List of available senders
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        [WcfIgnore]
        public List<ICommandSender> Senders { get; set; }


        /// <summary>
        /// List of available device types
        /// </summary>
        [JsonIgnore]
        public string DeviceTypesList => JsonConvert.SerializeObject(containers, Formatting.None,
    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });


        /// <summary>
        /// JSON serialized list of configured target devices
        /// </summary>
        [JsonIgnore]
        public string DevicesList => JsonConvert.SerializeObject(TargetDevices, Formatting.None, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

        /// <summary>
        /// Write-only: the JSON must carry a "$type" naming a concrete device because the target is
        /// an interface. Any Guid in the JSON is replaced by a new one, so a client can't reuse an
        /// existing Guid.
        /// </summary>
        [JsonIgnore]
        public string DevicesAdd
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                IRemoteDevice device = Deserialize<IRemoteDevice>(value, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                device.Guid = Guid.NewGuid().ToString();
                TargetDevices.Add(device);
            }
        }

        /// <summary>
        /// Updates the matching device in place through CopyFrom rather than replacing it, so macro
        /// commands that hold a reference to that device object stay linked to it.
        /// </summary>
        [JsonIgnore]
        public string DevicesEdit
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                AbstractRemoteDevice dev = Deserialize<AbstractRemoteDevice>(value, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                // Matching is by exact Guid string; a missing device is logged and nothing
                // changes.
                IRemoteDevice device = TargetDevices.Where(d => d.Guid.Equals(dev.Guid)).FirstOrDefault();
                if (device == null)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot find smart key device " + dev.Name + " - " + dev.Guid);
                    return;
                }
                device.CopyFrom(dev);
            }
        }

        [JsonIgnore]
        public string DevicesDeleteByGuid
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                // The value is a device Guid.
                IRemoteDevice dev = TargetDevices.Where(d => d.Guid.Equals(value)).FirstOrDefault();
                if (dev == null)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot find smart key device " + value);
                    return;
                }

                // A device still used by any command of any macro is kept. The check compares
                // object references, which is why edits update devices in place.
                foreach (SmartKeyMacro m in Macros)
                {
                    foreach (ISmartKeyCommand cmd in m.Commands)
                    {
                        if (cmd.Device == dev)
                        {
                            EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot delete Device " + value + " assigned to macro " + m.Name);
                            return;
                        }
                    }
                }

                TargetDevices.Remove(dev);
            }

        }

        /// <summary>
        /// JSON serialized list of configured macros
        /// </summary>
        [JsonIgnore]
        public string MacrosList => JsonConvert.SerializeObject(Macros, Formatting.None, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

        [JsonIgnore]
        public string MacrosAdd
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                // The incoming Guid is cleared before copying, so the new macro never takes over
                // the Guid sent by the client; CopyFrom also receives TargetDevices.
                SmartKeyMacro macro = Deserialize<SmartKeyMacro>(value, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                macro.Guid = string.Empty;
                SmartKeyMacro m = new SmartKeyMacro();
                m.CopyFrom(macro, TargetDevices);
                Macros.Add(m);
            }
        }

        [JsonIgnore]
        public string MacrosEdit
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                SmartKeyMacro macro = Deserialize<SmartKeyMacro>(value, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                // The macro is found by Guid and updated in place, so key and trigger settings
                // that reference the existing object keep pointing at it.
                SmartKeyMacro existing = Macros.Where(m => m.Guid.Equals(macro.Guid)).FirstOrDefault();
                if (existing == null)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot find smart key macro " + macro.Name + " - " + macro.Guid);
                    return;
                }
                existing.CopyFrom(macro, TargetDevices);
            }
        }


        [JsonIgnore]
        public string MacrosDeleteByGuid
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                SmartKeyMacro macro = Macros.Where(m => m.Guid.Equals(value)).FirstOrDefault();
                if (macro == null)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot find smart key macro " + value);
                    return;
                }

                // Deletion is refused if any key or trigger uses the macro as MacroOn or MacroOff;
                // the single | evaluates both comparisons, with the same result as ||.
                foreach (SmartKeySettings s in KeySettings.Values)
                {
                    if (s.MacroOn == macro | s.MacroOff == macro)
                    {
                        EngineLogger.AddLog(ENUM_LogType.ERROR, string.Format("Cannot delete macro {0} assigned to smart key {1}", value, s.Index));
                        return;
                    }
                }

                foreach (KeyValuePair<string,TriggerSettings> t in TriggerSettings)
                {
                    if (t.Value.MacroOn == macro | t.Value.MacroOff == macro)
                    {
                        EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot delete macro " + value + " assigned to onair trigger "+t.Key);
                        return;
                    }
                }

                Macros.Remove(macro); ;
            }
        }

        [JsonIgnore]
        public string KeySettingsAdd
        {
            // Any assigned value, even null, just raises SmartKeyAddRequest.
            set
            {
                SmartKeyAddRequest?.Invoke();
            }
        }


        [JsonIgnore]
        public string KeySettingsEdit
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                // The incoming KeyData names its macros by Guid; it becomes a new
                // SmartKeySettings, and CopyFrom is given the Macros list to work from.
                KeyData newValues = Deserialize<KeyData>(value, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                if (newValues == null)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot deserialize smart key settings");
                    return;
                }
                SmartKeySettings newSettings = new SmartKeySettings(newValues.IsErasable) { Index = newValues.Index, KeyName = newValues.KeyName, Mode = newValues.Mode, MacroOnGuid = newValues.MacroOnGuid, MacroOffGuid=newValues.MacroOffGuid }; 
                // A KeyData with Index 5 edits the entry stored under "5"; an unknown index is
                // logged and ignored.
                SmartKeySettings settings = KeySettings.ContainsKey(newSettings.Index.ToString()) ? KeySettings[newSettings.Index.ToString()] : null;
                if (settings == null)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, string.Format("Cannot find smart key settings {0} - {1}", newValues.KeyName, newValues.Index));
                    return;
                }
                settings.CopyFrom(newSettings, Macros);
            }
        }

        [JsonIgnore]
        public string KeySettingsDeleteByGuid
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                // The value is used directly as a KeySettings key.
                if (!KeySettings.ContainsKey(value))
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot find smart key settings " + value);
                    return;
                }

                SmartKeySettings ks = KeySettings[value];

                // Keys created as non-erasable are refused here, before any event is raised.
                if (!ks.IsErasable)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot delete key settings " + value);
                    return;
                }

                SmartKeyRemoveRequest?.Invoke(value);
            }
        }

        [JsonIgnore]
        public string KeyExecute
        {
            set
            {
                // No check is made that the key exists before forwarding.
                SmartKeyExecuteRequest?.Invoke(value);
            }
        }

        /// <summary>
        /// Type names are written only where a value's runtime type differs from its declared type,
        /// as TypeNameHandling.Auto does.
        /// </summary>
        [JsonIgnore]
        public string KeySettingsList => JsonConvert.SerializeObject(KeySettings, Formatting.None, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

        [JsonIgnore]
        public string TriggerSettingsList => JsonConvert.SerializeObject(TriggerSettings, Formatting.None, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });


        /// <summary>
        /// Scanning the assembly here instantiates every concrete device type and the commands it
        /// lists, so constructing a manager runs those parameterless constructors.
        /// </summary>
        public SmartKeysManager()
        {
            KeySettings = new Dictionary<string, SmartKeySettings>();
            TriggerSettings = new Dictionary<string, Models.SmartKeys.TriggerSettings>();
            TargetDevices = new List<IRemoteDevice>();
            Senders = new List<ICommandSender>();
            Macros = new List<SmartKeyMacro>();
            containers = GetDeviceTypesList();
        }

        /// <summary>
        /// A null array adds no senders; otherwise each sender is added in the given order after
        /// the default constructor has run.
        /// </summary>
        public SmartKeysManager(params ICommandSender[] commandSenders):this()
        {
            if (commandSenders == null)
                return;

            foreach (ICommandSender sender in commandSenders)
                Senders.Add(sender);
        }

        /// <summary>
        /// Nothing changes when the source or its KeySettings is null. The order matters: macros
        /// are rebuilt against the new TargetDevices, and key and trigger settings against the new
        /// Macros.
        /// </summary>
        public void CopyFrom(SmartKeysManager managerSettings)
        {
            if (managerSettings == null)
                return;

            if (managerSettings.KeySettings == null)
                return;

            // A non-empty source list is taken over by reference, not copied; otherwise a
            // DelayDevice is appended to the current list.
            if (managerSettings.TargetDevices != null && managerSettings.TargetDevices.Count > 0)
                TargetDevices = managerSettings.TargetDevices;
            else
                TargetDevices.Add(new DelayDevice());

    #region Commands

    // Each source macro is copied into a new SmartKeyMacro, so this list holds none of the
    // source's macro objects.
    Macros.Clear();
            foreach (SmartKeyMacro macro in managerSettings.Macros)
            {
                SmartKeyMacro m = new SmartKeyMacro();
                m.CopyFrom(macro, TargetDevices);
                Macros.Add(m);
            }
#endregion
            #region Key Settings

            // Only indexes already present here are updated; indexes found only in the source are
            // ignored, and none are added or removed.
            foreach (string index in KeySettings.Keys)
            {
                if (!managerSettings.KeySettings.ContainsKey(index))
                    continue;

                SmartKeySettings mSettings = managerSettings.KeySettings[index];
                KeySettings[index].CopyFrom(mSettings, Macros);
            }


            #endregion

            #region TriggerSettings

            // Triggers follow the same rule, and an empty key is skipped.
            foreach (string key in TriggerSettings.Keys)
            {
                if (string.IsNullOrEmpty(key))
                    continue;

                if (!managerSettings.TriggerSettings.ContainsKey(key))
                    continue;

                TriggerSettings mSettings = managerSettings.TriggerSettings[key];
                TriggerSettings[key].CopyFrom(mSettings,Macros);
            }


            #endregion

        }

        /// <summary>
        /// Get list of all possible device types
        /// </summary>
        /// <returns></returns>
        private SmartKeyContainers GetDeviceTypesList()
        {
            // Each concrete IRemoteDevice type is instantiated to read its AvailableCommands. A
            // type whose instance can't be made, or that throws anywhere in the loop, is left out
            // of the result without a log.
            Type[] types = GetType().Assembly.GetTypes();

            if (types == null)
                return null;

            SmartKeyContainers containers = new SmartKeyContainers();
            
            foreach (Type type in types)
            {
                try
                {
                    if (type == null)
                        continue;

                    if (type.IsInterface == true)
                        continue;
                    
                    if (type.IsAbstract == true)
                        continue;

                    if (!typeof(IRemoteDevice).IsAssignableFrom(type))
                        continue;

                    IRemoteDevice device = CreateInstanceRemoteDevice(type);

                    if (device == null)
                        continue;

                    SmartKeyDeviceContainer ce = new SmartKeyDeviceContainer(device);

                    IEnumerable<Type> cmdTypes = device.AvailableCommands;

                    if (cmdTypes != null)
                    {
                        // Every device lists all of its command names, but only one sample
                        // container per command type name is kept, taken from the first device
                        // that lists it.
                        foreach (Type cmdType in cmdTypes)
                        { 
                            ce.AvailableCommands.Add(cmdType.Name);

                            if (containers.Commands.Any(x => string.Compare(x.TypeName, cmdType.Name) == 0))
                                continue;

                            ISmartKeyCommand cmd = CreateInstanceKeyCommand(cmdType);
                            if (cmd == null)
                                continue;

                            SmartKeyContainer c = new SmartKeyContainer(cmd);

                            containers.Commands.Add(c);
                        }
                    }

                    device = null;

                    // The device container is added only after its commands are processed, so an
                    // exception there drops the whole device.
                    containers.Devices.Add(ce);
                }
                catch
                {

                }
            }

            return containers;

        }

        /// <summary>
        /// Before Newtonsoft.Json builds anything, the text is scanned token by token; each "$type"
        /// value, reached by skipping comments, must pass IsKnownType or a
        /// JsonSerializationException is thrown.
        /// </summary>
        private static T Deserialize<T>(string value, JsonSerializerSettings settings)
        {
            if (value != null)
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(value)) { DateParseHandling = DateParseHandling.None })
                {
                    while (reader.Read())
                    {
                        if (reader.TokenType != JsonToken.PropertyName || !string.Equals(reader.Value as string, "$type"))
                            continue;
                        do { reader.Read(); } while (reader.TokenType == JsonToken.Comment);
                        if (!IsKnownType(reader.Value as string))
                            throw new JsonSerializationException("Type " + reader.Value + " is not supported");
                    }
                }
            }
            return JsonConvert.DeserializeObject<T>(value, settings);
        }

        private static bool IsKnownType(string typeName)
        {
            Type t = null;
            // Names that Type.GetType can't resolve, and any exception it raises, end up as null
            // and are rejected.
            try { t = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName, false); }
            catch { }
            return IsKnownType(t);
        }

        /// <summary>
        /// Arrays are judged by their element type, and generics by their definition and each
        /// argument. Example: List&lt;string&gt; passes because List&lt;&gt; comes from the core
        /// library and string is allowed; Dictionary&lt;string, object&gt; fails on object.
        /// </summary>
        private static bool IsKnownType(Type t)
        {
            if (t == null)
                return false;
            if (t.IsArray)
                return IsKnownType(t.GetElementType());
            if (t.IsGenericType)
            {
                Type def = t.GetGenericTypeDefinition();
                return (def.Assembly == typeof(List<>).Assembly || def.Assembly == typeof(SmartKeysManager).Assembly) && Array.TrueForAll(t.GetGenericArguments(), IsKnownType);
            }
            return t.Assembly == typeof(SmartKeysManager).Assembly || t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(Guid);
        }

        /// <summary>
        /// Returns null when the type has no usable parameterless constructor, its constructor
        /// throws, or the instance doesn't implement ISmartKeyCommand.
        /// </summary>
        private static ISmartKeyCommand CreateInstanceKeyCommand(Type t)
        {
            try
            {
                return Activator.CreateInstance(t) as ISmartKeyCommand;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Same rule as CreateInstanceKeyCommand, applied to IRemoteDevice.
        /// </summary>
        private static IRemoteDevice CreateInstanceRemoteDevice(Type t)
        {
            try
            {
                return Activator.CreateInstance(t) as IRemoteDevice;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Each call replaces the registry with a fresh dictionary of every concrete type
        /// implementing IRemoteDevice or ISmartKeyCommand, keyed by short name.
        /// </summary>
        public static void Initialize()
        {
            Type[] types = typeof(SmartKeysManager).Assembly.GetTypes();

            if (types == null)
                return;

            entities = new Dictionary<string, Type>();

            foreach (Type type in types)
            {
                try
                {
                    if (type == null)
                        continue;

                    if (type.IsInterface == true)
                        continue;

                    if (type.IsAbstract == true)
                        continue;

                    if (typeof(IRemoteDevice).IsAssignableFrom(type) || typeof(ISmartKeyCommand).IsAssignableFrom(type))
                        entities.Add(type.Name, type);
                }
                catch
                {

                }
            }

        }

        /// <summary>
        /// Null in, null out; otherwise the entity constructor captures the device's type name,
        /// Guid and settable properties.
        /// </summary>
        public static SmartKeyEntityRemoteDevice RemoteDeviceToEntity(IRemoteDevice device)
        {
            SmartKeyEntityRemoteDevice res = null;

            if (device == null)
                return res;

            res = new SmartKeyEntityRemoteDevice(device);


            return res;
        }

        /// <summary>
        /// Rebuilds a device from its entity: the short TypeName picks a registered type, a new
        /// instance gets the entity's Guid, and each Properties entry is written to the public
        /// property of exactly that name. Entries with no matching property are ignored, while a
        /// value whose type doesn't fit the property makes SetValue throw to the caller.
        /// </summary>
        public static IRemoteDevice EntityToRemoteDevice(SmartKeyEntityRemoteDevice e)
        {
            IRemoteDevice res = null;

            if (e == null || string.IsNullOrEmpty(e.TypeName))
                return res;

            // The registry is built on first use, so callers need not call Initialize first.
            if (entities == null)
                Initialize();

            if (!entities.ContainsKey(e.TypeName))
                return res;

            Type t = entities[e.TypeName];
            if (t == null)
                return res;

            res = CreateInstanceRemoteDevice(t);
            if (res == null)
                return res;


            var properties = res.GetType().GetProperties().OrderBy(p => p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() == null ? 0 : ((OrderAttribute)p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault()).Order).ToArray();
            if (properties == null)
                return res;

            // Guid is set apart from the map because the entity constructor leaves any Guid
            // property out of Properties.
            res.Guid = e.Guid;
            if (e.Properties != null)
            {
                foreach (KeyValuePair<string, object> kvp in e.Properties)
                {
                    System.Reflection.PropertyInfo prop = properties.FirstOrDefault(p => string.Compare(p.Name, kvp.Key) == 0);
                    if (prop == null)
                        continue;

                    prop.SetValue(res, kvp.Value);

                }
            }

            t = null;
            properties = null;

            return res;
        }

        public static SmartKeyEntityCommand SmartKeyCommandToEntity(ISmartKeyCommand cmd)
        {
            SmartKeyEntityCommand res = null;

            if (cmd == null)
                return res;

            res = new SmartKeyEntityCommand(cmd);

            return res;
        }

        /// <summary>
        /// Mirrors EntityToRemoteDevice for commands, with DeviceGuid copied before the property
        /// map; a null entity, an empty or unregistered TypeName, or a failed construction gives
        /// null.
        /// </summary>
        public static ISmartKeyCommand EntityToSmartKeyCommand(SmartKeyEntityCommand e)
        {
            ISmartKeyCommand res = null;

            if (e == null || string.IsNullOrEmpty(e.TypeName))
                return res;

            if (entities == null)
                Initialize();

            if (!entities.ContainsKey(e.TypeName))
                return res;

            Type t = entities[e.TypeName];
            if (t == null)
                return res;

            res = CreateInstanceKeyCommand(t);
            if (res == null)
                return res;
            res.DeviceGuid = e.DeviceGuid;

            var properties = res.GetType().GetProperties().OrderBy(p => p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() == null ? 0 : ((OrderAttribute)p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault()).Order).ToArray();
            if (properties == null)
                return res;

            if (e.Properties != null)
            {
                foreach (KeyValuePair<string, object> kvp in e.Properties)
                {
                    System.Reflection.PropertyInfo prop = properties.FirstOrDefault(p => string.Compare(p.Name, kvp.Key) == 0);
                    if (prop == null)
                        continue;

                    prop.SetValue(res, kvp.Value);

                }
            }

            t = null;
            properties = null;

            return res;

        }

        /// <summary>
        /// A second call does nothing because Senders is set to null after each sender is disposed.
        /// </summary>
        public void Dispose()
        {
            if (Senders != null)
            {
                foreach (ICommandSender sender in Senders)
                    sender.Dispose();

                Senders.Clear();

                Senders = null;
            }
            
            }
    }
}
