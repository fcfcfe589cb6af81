/*
 * Concrete smart key that adds index, name, mode and erasability to the macro links. It raises
 * SmartKeyRefreshRequest whenever the base class reports a key-state change. Static helpers build
 * single keys, or string-keyed dictionaries of keys, from JSON with type-name handling.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenProxy.Models.SmartKeys
{
    public class SmartKeySettings : AbstractSmartKeySettings
    {
        public delegate void SmartKeyRefreshDelegate(SmartKeySettings sender);
        public event SmartKeyRefreshDelegate SmartKeyRefreshRequest;

        private string keyName = string.Empty;

        /// <summary>
        /// Starts as a pushbutton. Erasability comes from the argument because its setter is
        /// private.
        /// </summary>
        public SmartKeySettings(bool isErasable) : base()
        {
            Mode = SmarKeyMode.pushbutton;
            IsErasable = isErasable;
        }

        /// <summary>
        /// Runs the base copy first so the macros resolve, then copies name and mode only when the
        /// source is also a SmartKeySettings. Index and IsErasable are not copied.
        /// </summary>
        public override void CopyFrom(AbstractSmartKeySettings settings, List<SmartKeyMacro> macros)
        {
            base.CopyFrom(settings, macros);

            SmartKeySettings sett = settings as SmartKeySettings;
            if (sett == null)
                return;

            KeyName = sett.KeyName;
            Mode = sett.Mode;               
        }

        [JsonIgnore]
        [Browsable(false)]
        public int Index { get; set; }

        public SmarKeyMode Mode { get; set; }

        public string KeyName
        {
            get => keyName;
            set
            {
                if (keyName == value)
                    return;
                keyName = value;
            }
        }

        public bool IsErasable { get; private set; }

        /// <summary>
        /// Called by the base KeyState setter on each change; handlers receive this key, so they
        /// know which key to refresh.
        /// </summary>
        protected override void EvaluateState()
        {
            SmartKeyRefreshRequest?.Invoke(this);
        }

        /// <summary>
        /// A null reply yields an erasable default key instead of null.
        /// </summary>
        public static SmartKeySettings Parse(object reply)
        {
            if (reply == null)
                return new SmartKeySettings(true);

            return JsonConvert.DeserializeObject<SmartKeySettings>(reply.ToString(), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto } );
        }

        public static Dictionary<string, SmartKeySettings> ParseDictionary(string reply)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, SmartKeySettings>>(reply, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }

        public static Dictionary<string, SmartKeySettings> ParseDictionary(object obj)
        {
            if (obj == null)
                return null;

            var genericData = GenericData.Parse(obj);
            if (genericData == null || genericData.Value == null)
                return null;
            return ParseDictionary(genericData.Value.ToString());
        }
    }
}
