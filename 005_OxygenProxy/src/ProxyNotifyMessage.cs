/*
 * Notification key made of an index and a key name, written as text by ToString and read back by
 * TryProxyNotifyMessage; ProxyBodyId is not part of the text.
 */
using System;
using OxygenProxy.Common;

namespace OxygenProxy
{
    public class ProxyNotifyMessage
    {
        public int Index { get; set; }
        public string Key { get; set; }
        public string ProxyBodyId { get; set; }

        public ProxyNotifyMessage(int i, string k, string body)
        {
            this.Index = i;
            this.Key = k;
            this.ProxyBodyId = body;
        }

        public override string ToString()
        {
            return this.Index.ToString() + ReflectionHelper.Separator + this.Key;
        }

        /// <summary>
        /// Accepts only text that ReflectionHelper.Split turns into exactly two non-empty parts,
        /// the first an integer, so Index 3 and Key "Gain" round-trip; on failure it returns false
        /// with index -1, or 0 if the integer parse already ran.
        /// </summary>
        public static bool TryProxyNotifyMessage(string value, out int index, out string key)
        {
            index = -1;
            key = string.Empty;
            if (string.IsNullOrEmpty(value)) return false;
            string[] split = ReflectionHelper.Split(value, System.StringSplitOptions.RemoveEmptyEntries);
            if (split == null || split.Length != 2) return false;
            if (!int.TryParse(split[0].Trim(), out index)) return false;
            key = split[1].Trim();
            return true;
        }
    }
}
