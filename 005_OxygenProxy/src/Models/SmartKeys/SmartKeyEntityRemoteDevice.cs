/*
 * Captures a remote device as its runtime type name, its Guid and a name-to-value map of its
 * settable properties, so it can travel as JSON and be rebuilt by
 * SmartKeysManager.EntityToRemoteDevice, which looks the type up by that same short name. Parsing
 * runs the same "$type" pre-check as the macro entity before Newtonsoft.Json builds the object.
 */
using Newtonsoft.Json;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace OxygenProxy.Models.SmartKeys
{
    public class SmartKeyEntityRemoteDevice
    {
        public string TypeName { get; set; }

        public string Guid { get; set; }

        public Dictionary<string, object> Properties { get; set; }

        public SmartKeyEntityRemoteDevice(IRemoteDevice dev)
        {
            if (dev == null)
                return;

            // Short type name without namespace, matching the keys that
            // SmartKeysManager.Initialize registers.
            TypeName = dev.GetType().Name;
            Guid = dev.Guid;

            // Properties are sorted by OrderAttribute.Order, with 0 for those lacking the
            // attribute; OrderBy is stable, so ties keep reflection order, and the dictionary is
            // filled in that order.
            var properties = dev.GetType().GetProperties().OrderBy(p => p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault() == null ? 0 : ((OrderAttribute)p.GetCustomAttributes(typeof(OrderAttribute), false).FirstOrDefault()).Order).ToArray();
            if (properties == null)
                return;

            Properties = new Dictionary<string, object>();
            for (int i = 0 ; i < properties.Length; i++)
            {
                PropertyInfo p = properties[i];
                if (p == null)
                    continue;

                // Only properties that can be written back on rebuild are kept, and those typed as
                // interfaces or as non-public types are skipped.
                if (!p.CanWrite)
                    continue;

                if (p.PropertyType.IsInterface)
                    continue;

                if (!p.PropertyType.IsPublic)
                    continue;

                // Guid travels in its own property, so a property named Guid in any letter case is
                // left out of the map.
                if (string.Compare(p.Name.ToUpper(),"GUID") == 0)
                    continue;

                // Values are read once here; later changes to the device are not reflected in this
                // entity.
                Properties.Add(p.Name, p.GetValue(dev));
            }
        }

        public SmartKeyEntityRemoteDevice() : this(null)
        {

        }



        /// <summary>
        /// A null reply gives an entity whose TypeName, Guid and Properties are all null.
        /// </summary>
        public static SmartKeyEntityRemoteDevice Parse(object reply)
        {
            if (reply == null)
                return new SmartKeyEntityRemoteDevice();

            return Deserialize<SmartKeyEntityRemoteDevice>(reply.ToString(), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }

        public static List<SmartKeyEntityRemoteDevice> ParseList(string reply)
        {
            return Deserialize<List<SmartKeyEntityRemoteDevice>>(reply, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }

        /// <summary>
        /// Throws JsonSerializationException before any object is built when a "$type" value in the
        /// text is rejected by IsKnownType.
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
            try { t = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName, false); }
            catch { }
            return IsKnownType(t);
        }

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
        /// Null input, or a GenericData without a Value, yields null rather than an empty list.
        /// </summary>
        public static List<SmartKeyEntityRemoteDevice> ParseList(object obj)
        {
            if (obj == null)
                return null;

            GenericData d = GenericData.Parse(obj);

            if (d == null || d.Value == null)
                return null;

            return ParseList(d.Value.ToString());
        }


    }
}
