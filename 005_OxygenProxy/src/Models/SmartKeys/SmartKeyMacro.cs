/*
 * A named list of smart-key commands identified by a GUID string. It is deserialized from JSON
 * with type names, so each command keeps its concrete type, and is then bound to devices through
 * CopyFrom.
 */
using Newtonsoft.Json;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenProxy.Models.SmartKeys
{
    public class SmartKeyMacro
    {
        /// <summary>
        /// Each new macro gets a fresh GUID, which deserialization or CopyFrom may replace.
        /// </summary>
        public SmartKeyMacro()
        {
            Guid = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Keeps the current GUID when the source's is empty, replaces a null command list with an
        /// empty one, and initializes each command against devices. The command list is the
        /// source's own list, not a copy.
        /// </summary>
        public void CopyFrom(SmartKeyMacro macro, List<IRemoteDevice> devices)
        {
            if (macro == null)
                return;

            if (!string.IsNullOrEmpty(macro.Guid))
                Guid = macro.Guid;

            Name = macro.Name;
            Commands = macro.Commands ?? new List<ISmartKeyCommand>();
            foreach (ISmartKeyCommand cmd in Commands)
                cmd.Initialize(devices);
        }

        public string Name { get; set; }

        [Browsable(false)]
        public string Guid { get; set; }

        public List<ISmartKeyCommand> Commands { get; set; }
                
        public static SmartKeyMacro Parse(object reply)
        {
            if (reply == null)
                return new SmartKeyMacro();

            return JsonConvert.DeserializeObject<SmartKeyMacro>(reply.ToString(), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto } );
        }

        public static List<SmartKeyMacro> ParseList(string reply)
        {
            return JsonConvert.DeserializeObject<List<SmartKeyMacro>>(reply, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }

        /// <summary>
        /// Unwraps a GenericData envelope and parses its Value text as the list; a null input,
        /// envelope or Value returns null.
        /// </summary>
        public static List<SmartKeyMacro> ParseList(object obj)
        {
            if (obj == null)
                return null;

            var genericData = GenericData.Parse(obj);
            if (genericData == null || genericData.Value == null)
                return null;
            return ParseList(genericData.Value.ToString());
        }
    }
}
