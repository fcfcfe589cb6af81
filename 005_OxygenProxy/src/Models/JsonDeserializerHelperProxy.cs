/*
 * Custom Newtonsoft reader for smart key commands that picks the concrete command class from an
 * ObjType field and deserializes the JSON again into that class. ReadJson first checks every $type
 * name anywhere in the tree, then dispatches on the type name. Every failure is logged and turned
 * into null rather than thrown to the caller. The nested deserializations use settings whose
 * contract resolver removes converters from the command types, so those calls do not run this
 * converter again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenProxy.Logger;
using OxygenProxy.Models.SmartKeys.Commands;
using GalvoRo;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;

namespace OxygenProxy.Models
{
    public class ProxySpecifiedConcreteClassConverter : DefaultContractResolver
    {
        /// <summary>
        /// Returning null for concrete ISmartKeyCommand types and for any AbstractSmartKeyCommand
        /// type drops a converter declared on those types; without this, the inner
        /// DeserializeObject calls would loop back into ReadJson.
        /// </summary>
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            if (typeof(ISmartKeyCommand).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null;
            if (typeof(AbstractSmartKeyCommand).IsAssignableFrom(objectType))
                return null;
            return base.ResolveContractConverter(objectType);
        }
    }

    public class JsonDeserializerHelperProxy : JsonConverter
    {
        /// <summary>
        /// TypeNameHandling.Auto lets nested members carry $type names, which is why
        /// EnsureCommandTypeNames checks them before any deserialization.
        /// </summary>
        private static JsonSerializerSettings SpecifiedSubclassConversion = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new ProxySpecifiedConcreteClassConverter()
        };

        /// <summary>
        /// Returning false keeps this converter out of general lookup, so it only runs where it is
        /// attached explicitly, for example through a JsonConverter attribute.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jo = null;
            // A JSON null maps to null; a token that is not an object makes JObject.Load throw,
            // which is logged and also yields null.
            if (reader.TokenType == JsonToken.Null)
                return null;
            try
            {
                jo = JObject.Load(reader);
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, string.Format("Exception in Json deserializer: {0}", e.Message));
            }

            if (jo == null) return null;
            try
            {
                EnsureCommandTypeNames(jo);
                string type = string.Empty;
                // ObjType is checked before objType, so the capitalised name wins when both
                // appear; with neither, the JSON is read as the requested type.
                if (jo["ObjType"] != null)
                    type = jo["ObjType"].Value<string>();
                else if (jo["objType"] != null)
                    type = jo["objType"].Value<string>();
                else
                    return JsonConvert.DeserializeObject(jo.ToString(), objectType, SpecifiedSubclassConversion);


                switch (type)
                {
                    case "RestCommand":
                        return JsonConvert.DeserializeObject<RestCommand>(jo.ToString(), SpecifiedSubclassConversion);
                    case "TcpCommand":
                        return JsonConvert.DeserializeObject<TcpCommand>(jo.ToString(), SpecifiedSubclassConversion);
                    case "UdpCommand":
                        return JsonConvert.DeserializeObject<UdpCommand>(jo.ToString(), SpecifiedSubclassConversion);
                    case "DelayCommand":
                        return JsonConvert.DeserializeObject<DelayCommand>(jo.ToString(), SpecifiedSubclassConversion);
                    // An unknown name throws here only so that the catch below logs it and returns
                    // null.
                    default:
                        throw new Exception("Cannot deserialize type " + type);
                }
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, string.Format("Exception in Json deserializer: {0}", e.Message));
                return null;
            }
        }

        /// <summary>
        /// Walks every nested property; any $type value that is not a string, does not resolve
        /// through Type.GetType, or is not an ISmartKeyCommand stops the whole read.
        /// </summary>
        private static void EnsureCommandTypeNames(JObject jo)
        {
            foreach (var p in jo.Descendants().OfType<JProperty>())
            {
                if (p.Name != "$type") continue;
                string name = p.Value.Type == JTokenType.String ? p.Value.Value<string>() : null;
                Type t = string.IsNullOrEmpty(name) ? null : Type.GetType(name, false);
                if (t == null || !typeof(ISmartKeyCommand).IsAssignableFrom(t))
                    throw new Exception("Cannot deserialize type " + name);
            }
        }

        /// <summary>
        /// Writing falls back to Newtonsoft's default serialization, so WriteJson is never reached.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
