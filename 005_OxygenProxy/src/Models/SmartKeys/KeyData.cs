/*
 * Flat JSON form of one smart key: its index, name, erasability, mode and the on/off macro GUIDs.
 * Defaults are -1, empty strings, false and pushbutton.
 */
using Newtonsoft.Json;
using System;

namespace OxygenProxy.Models.SmartKeys
{
    public class KeyData : IData
    {
        public int Index { get; set; }
        public string KeyName { get; set; }
        public bool IsErasable { get; set; }
        public SmarKeyMode Mode { get; set; }
        public string MacroOnGuid { get; set; }
        public string MacroOffGuid { get; set; }

        public KeyData()
        {
            Index = -1;
            KeyName = string.Empty;
            IsErasable = false;
            Mode = SmarKeyMode.pushbutton;
            MacroOnGuid = string.Empty;
            MacroOffGuid = string.Empty;
        }

        /// <summary>
        /// Serializes with Json.NET, so the printed text is the same JSON that Parse reads back.
        /// </summary>
        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        #region IDataClass
        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<KeyData>(reply);
        }

        /// <summary>
        /// A null reply yields the default-valued instance rather than null.
        /// </summary>
        public static KeyData Parse(object reply)
        {
            KeyData data = new KeyData();

            return (reply == null) ? data : (KeyData)data.Parse(reply.ToString());
        }

        #endregion
    }
}
