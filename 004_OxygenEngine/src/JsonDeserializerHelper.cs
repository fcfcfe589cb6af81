/*
 * Turns JSON into engine model objects, choosing the concrete class from an "ObjType" string
 * property. ReadJson loads the token into a JObject and runs CheckTypeNames over every nested
 * "$type" entry. It then hands the text to JsonConvert with the shared SpecifiedSubclassConversion
 * settings, either as the requested type or as the class named by ObjType. Load failures, rejected
 * type names and unknown ObjType values are logged through EngineLogger and yield null instead of
 * propagating.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenProxy.Logger;
using System;
using System.Linq;

namespace OxygenEngine
{
    /// <summary>
    /// Json.NET converter applied to Source-typed values; it only reads, and writing falls back to
    /// default serialization.
    /// </summary>
    public class JsonDeserializerHelper : JsonConverter
    {
        /// <summary>
        /// Shared by every inner DeserializeObject call. TypeNameHandling.Auto makes Json.NET
        /// honour "$type" entries, which is why CheckTypeNames must run before these settings are
        /// used.
        /// </summary>
        private static JsonSerializerSettings SpecifiedSubclassConversion = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto, ContractResolver = new BaseSpecifiedConcreteClassConverter() };

        /// <summary>
        /// Matches Source exactly, not its subclasses, so a member declared as a derived class does
        /// not route through this converter.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Source);
        }

        /// <summary>
        /// Recursively decides whether a type is built only from model-assembly types. Example:
        /// List&lt;Source[]&gt; is a generic from the core library, so its argument Source[] is
        /// checked, which unwraps to Source; Source is in the model assembly, giving true.
        /// List&lt;string&gt; gives false because string lives in the core library.
        /// </summary>
        private static bool IsModelType(Type type)
        {
            if (type.IsArray)
                return IsModelType(type.GetElementType());
            // Only core-library generics are unwrapped; a generic defined in any other assembly
            // falls through to the assembly test below.
            if (type.IsGenericType && type.Assembly == typeof(object).Assembly)
                return type.GetGenericArguments().All(IsModelType);
            return type.Assembly == typeof(Source).Assembly;
        }

        /// <summary>
        /// Throws on the first "$type" in the tree that is not a string, cannot be resolved, or
        /// resolves to a non-model type; ReadJson catches and logs it.
        /// </summary>
        private static void CheckTypeNames(JObject jsonObject)
        {
            // Descendants walks the whole tree, so type names inside nested objects and arrays are
            // checked too, not only at the root.
            foreach (JProperty property in jsonObject.Descendants().OfType<JProperty>())
            {
                if (property.Name != "$type")
                    continue;
                string typeName = property.Value.Type == JTokenType.String ? property.Value.Value<string>() : null;
                // With throwOnError false, an unresolvable name gives null rather than an
                // exception, and that null becomes the rejection below.
                Type type = typeName == null ? null : Type.GetType(typeName, false);
                if (type == null || !IsModelType(type))
                    throw new Exception("Cannot deserialize type " + typeName);
            }
        }

        /// <summary>
        /// Returns null for a JSON null token, for input that does not load as an object, and for
        /// any failure during checking or conversion. The existing value and the outer serializer
        /// are not used.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jsonObject = null;
            if (reader.TokenType == JsonToken.Null)
                return null;
            try
            {
                // JObject.Load throws when the current token is not the start of an object, for
                // example an array or a bare string; that case is logged and ends in null below.
                jsonObject = JObject.Load(reader);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.Error, "Exception in Json deserializer: " + ex.Message);
            }


            if (jsonObject == null)
                return null;

            try
            {
                // Runs before any deserialization, so a single rejected "$type" anywhere stops the
                // whole object.
                CheckTypeNames(jsonObject);

                // Without ObjType, the object is read as the type Json.NET asked for, with any
                // "$type" entries still applied by the Auto setting.
                if (jsonObject["ObjType"] == null)
                {
                    // The JObject is written back to text and parsed again, so the inner call uses
                    // SpecifiedSubclassConversion rather than the outer serializer's settings.
                    return JsonConvert.DeserializeObject(jsonObject.ToString(), objectType, SpecifiedSubclassConversion);
                }

                // The switch compares this string against class names with exact, case-sensitive
                // matching. For example, "SourceDante" selects DeserializeObject<SourceDante>,
                // while "sourcedante" matches no case.
                string objType = jsonObject["ObjType"].Value<string>();

                switch(objType)
                {
                    case nameof(Source):
                        return JsonConvert.DeserializeObject<Source>(jsonObject.ToString(), SpecifiedSubclassConversion);

                    case nameof(BusRec):
                        return JsonConvert.DeserializeObject<BusRec>(jsonObject.ToString(), SpecifiedSubclassConversion);

                    case nameof(Output):
                        return JsonConvert.DeserializeObject<Output>(jsonObject.ToString(), SpecifiedSubclassConversion);

                    case nameof(SourceEmpty):
                        return JsonConvert.DeserializeObject<SourceEmpty>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(OutputEmpty):
                        return JsonConvert.DeserializeObject<OutputEmpty>(jsonObject.ToString(), SpecifiedSubclassConversion);

                    case nameof(SourceTelBt):
                        return JsonConvert.DeserializeObject<SourceTelBt>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceTelco):
                        return JsonConvert.DeserializeObject<SourceTelco>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceDante):
                        return JsonConvert.DeserializeObject<SourceDante>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceJingleMachine):
                        return JsonConvert.DeserializeObject<SourceJingleMachine>(jsonObject.ToString(),SpecifiedSubclassConversion);
                    case nameof(SourceToneGenerator):
                        return JsonConvert.DeserializeObject<SourceToneGenerator>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(BusMonitoringStudio):
                        return JsonConvert.DeserializeObject<BusMonitoringStudio>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(OutputDigitalSimple):
                        return JsonConvert.DeserializeObject<OutputDigitalSimple>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(OutputDigitalStereo):
                        return JsonConvert.DeserializeObject<OutputDigitalStereo>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceMicMono):
                        return JsonConvert.DeserializeObject<SourceMicMono>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceDigital):
                        return JsonConvert.DeserializeObject<SourceDigital>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(BusMonitoring):
                        return JsonConvert.DeserializeObject<BusMonitoring>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceMicrophone):
                        return JsonConvert.DeserializeObject<SourceMicrophone>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(OutputStereoMode):
                        return JsonConvert.DeserializeObject<OutputStereoMode>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceStereo):
                        return JsonConvert.DeserializeObject<SourceStereo>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceMicGPI):
                        return JsonConvert.DeserializeObject<SourceMicGPI>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(BusNMinusOne):
                        return JsonConvert.DeserializeObject<BusNMinusOne>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(OutputSimple):
                        return JsonConvert.DeserializeObject<OutputSimple>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceBluetooth):
                        return JsonConvert.DeserializeObject<SourceBluetooth>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceTelephone):
                        return JsonConvert.DeserializeObject<SourceTelephone>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(SourceUsb):
                        return JsonConvert.DeserializeObject<SourceUsb>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(BusSimple):
                        return JsonConvert.DeserializeObject<BusSimple>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(BusSingleSelection):
                        return JsonConvert.DeserializeObject<BusSingleSelection>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(BusMonitoringGuest):
                        return JsonConvert.DeserializeObject<BusMonitoringGuest>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(OutputAnalogStereo):
                        return JsonConvert.DeserializeObject<OutputAnalogStereo>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(Bus):
                        return JsonConvert.DeserializeObject<Bus>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(BusOverridable):
                        return JsonConvert.DeserializeObject<BusOverridable>(jsonObject.ToString(), SpecifiedSubclassConversion);
                    case nameof(BusMonitoringControlRoom):
                        return JsonConvert.DeserializeObject<BusMonitoringControlRoom>(jsonObject.ToString(), SpecifiedSubclassConversion);
                }

                // Reached only when ObjType names none of the listed classes; the message carries
                // the unmatched name.
                throw new Exception("Cannot deserialize type "+objType);
            }catch(Exception ex)
            {
                // Every failure inside this block, including the rejection from CheckTypeNames, is
                // swallowed here. Callers see only null, and the reason appears only in the log.
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.Error, "Exception in Json deserializer: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// False tells Json.NET to serialize Source values with its default behaviour, so it never
        /// calls WriteJson.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }

}
