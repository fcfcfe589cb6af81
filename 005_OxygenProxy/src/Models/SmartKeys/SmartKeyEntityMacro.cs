/*
 * Converts a SmartKeyMacro to and from a serializable form whose commands are
 * SmartKeyEntityCommand objects, using the SmartKeysManager conversion helpers in both directions.
 * Parse and ParseList read JSON with type names enabled, but Deserialize first scans the text and
 * throws if any "$type" value names a type outside a fixed allowed set. ParseList(object) unwraps
 * a GenericData value and passes its text on to ParseList(string).
 */
using Newtonsoft.Json;
using OxygenProxy.Logger;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using System.Collections.Generic;
using System.IO;

namespace OxygenProxy.Models.SmartKeys
{
    public class SmartKeyEntityMacro
    {
        public string Name { get; set; }

        public string Guid { get; set; }

        public List<SmartKeyEntityCommand> Commands { get; set; }

        /// <summary>
        /// A null macro leaves every property null, which is also the state the parameterless
        /// constructor and Parse(null) produce. Null commands and any the manager fails to convert
        /// are dropped, so Commands can be shorter than the source list.
        /// </summary>
        public SmartKeyEntityMacro(SmartKeyMacro m)
        {
            if (m == null)
                return;

            Name = m.Name;
            Guid = m.Guid;

            Commands = new List<SmartKeyEntityCommand>();

            if (m.Commands != null)
            {
                foreach (ISmartKeyCommand cmd in m.Commands)
                {
                    if (cmd == null)
                        continue;

                    SmartKeyEntityCommand c = SmartKeysManager.SmartKeyCommandToEntity(cmd);
                    if (c == null)
                        continue;

                    Commands.Add(c);

                    c = null;
                }
            }
        }

        public SmartKeyEntityMacro() : this(null)
        {

        }

        /// <summary>
        /// Always returns a macro with a non-null Commands list, even when this entity's Commands
        /// is null. EntityToSmartKeyCommand returns null for an empty or unregistered TypeName or
        /// when the type can't be instantiated, and such commands are left out without a log.
        /// </summary>
        public SmartKeyMacro ToSmartKeyMacro()
        {
            SmartKeyMacro m = new SmartKeyMacro();

            m.Name = Name;
            m.Guid = Guid;
            m.Commands = new List<ISmartKeyCommand>();

            if (Commands != null)
            {
                foreach (SmartKeyEntityCommand c in Commands)
                {
                    if (c == null)
                        continue;

                    ISmartKeyCommand cmd = SmartKeysManager.EntityToSmartKeyCommand(c);
                    if (cmd == null)
                        continue;

                    m.Commands.Add(cmd);

                    cmd = null;
                }
            }

            return m;

        }

        public static SmartKeyEntityMacro Parse(object reply)
        {
            if (reply == null)
                return new SmartKeyEntityMacro();

            return Deserialize<SmartKeyEntityMacro>(reply.ToString(), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }

        public static List<SmartKeyEntityMacro> ParseList(string reply)
        {
            return Deserialize<List<SmartKeyEntityMacro>>(reply, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }

        /// <summary>
        /// The JSON is read once, token by token, before the real deserialization. For every
        /// property named "$type", comments are skipped to reach its value, which IsKnownType then
        /// checks; the first rejected name throws JsonSerializationException, so no object is
        /// built. A "$type" whose value is not a string reaches IsKnownType as null and is
        /// rejected.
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

        /// <summary>
        /// Example: List&lt;string&gt; passes, since List&lt;&gt; comes from the core library
        /// assembly and string is allowed; Dictionary&lt;string, object&gt; fails, because object
        /// is neither primitive nor from this assembly.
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
        /// Returns null both for a null argument and when GenericData.Parse yields no object or no
        /// Value.
        /// </summary>
        public static List<SmartKeyEntityMacro> ParseList(object obj)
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
