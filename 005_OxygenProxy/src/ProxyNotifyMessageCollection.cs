/*
 * List of notification entries with lookups by text key or by body id; each lookup scans in order
 * and returns the first match or null.
 */
using System;
using System.Collections.Generic;

namespace OxygenProxy
{
    public class ProxyNotifyMessageCollection : List<ProxyNotifyMessage>
    {
        /// <summary>
        /// Text keys in list order, skipping null entries; these are the strings GetItem accepts.
        /// </summary>
        public List<string> GetKeys()
        {
            List<string> r = new List<string>();
            foreach (var p in this)
            {
                if (p == null) continue;
                var s = p.ToString();
                if (string.IsNullOrEmpty(s)) continue;
                r.Add(s);
            }

            return r;
        }

        public ProxyNotifyMessage GetItem(string guid)
        {
            ProxyNotifyMessage r = null;
            if (string.IsNullOrEmpty(guid)) return r;
            int index = -1;
            string key = string.Empty;
            // Text that does not parse returns null without scanning the list.
            if (!ProxyNotifyMessage.TryProxyNotifyMessage(guid, out index, out key)) return r;
            foreach (var p in this)
            {
                if (p == null || string.IsNullOrEmpty(p.Key)) continue;
                // string.Compare is case-sensitive and culture-aware, so "Gain" and "gain" differ;
                // duplicates resolve to the earliest entry.
                if(p.Index == index && string.Compare(p.Key, key)==0)
                {
                    r = p;
                    break;
                }
            }

            return r;
        }

        /// <summary>
        /// Matches on ProxyBodyId, not Key; a null or empty cmd returns null.
        /// </summary>
        public ProxyNotifyMessage GetItemFromCommand(string cmd)
        {
            ProxyNotifyMessage r = null;
            if (string.IsNullOrEmpty(cmd)) return r;
            foreach (var p in this)
            {
                if (p == null || string.IsNullOrEmpty(p.ProxyBodyId)) continue;
                if(string.Compare(p.ProxyBodyId, cmd)==0)
                {
                    r = p;
                    break;
                }
            }

            return r;
        }

    }
}
