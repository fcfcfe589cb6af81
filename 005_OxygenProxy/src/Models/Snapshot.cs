/*
 * Snapshot data parsed from JSON. SnapshotDetail describes one snapshot by type, index, name and
 * source. Snapshots holds the names and an index-to-string source map for one type. SourceEnabled
 * pairs a source GUID with an on/off flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace OxygenProxy.Models
{
    public class SnapshotDetail : IData
    {
        public SnapshotType Type { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public int Source { get; set; }

        #region IDataClass
        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<SnapshotDetail>(reply);
        }

        /// <summary>
        /// A null reply gives a default detail, with zero index and source and a null name.
        /// </summary>
        public static SnapshotDetail Parse(object reply)
        {
            SnapshotDetail data = new SnapshotDetail();

            return (reply == null) ? data : (SnapshotDetail)data.Parse(reply.ToString());
        }

        #endregion
    }

    public class Snapshots : IData
    {
        public SnapshotType Type { get; set; }
        public List<string> Names { get; set; }
        public Dictionary<int, string> Sources { get; set; }

        /// <summary>
        /// Defaults to the FaderChannel type with empty collections, so they are non-null until
        /// JSON replaces them.
        /// </summary>
        public Snapshots()
        {
            Type = SnapshotType.FaderChannel;
            Names = new List<string>();
            Sources = new Dictionary<int, string>();
        }

        #region IDataClass
        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<Snapshots>(reply);
        }

        public static Snapshots Parse(object reply)
        {
            Snapshots data = new Snapshots();

            return (reply == null) ? data : (Snapshots)data.Parse(reply.ToString());
        }

        /// <summary>
        /// Parses only a source map; for example, {"1":"Mic"} gives key 1 mapped to "Mic".
        /// </summary>
        public static Dictionary<int, string> ParseSources (string reply)
        {
            return JsonConvert.DeserializeObject<Dictionary<int, string>>(reply, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }

        #endregion
    }

    public class SourceEnabled
    {
        public string SourceGuid { get; set; }

        public bool Enabled { get; set; }
    }

}
