/*
 * Describes a named, versioned build with its type, timestamp and URL. It can be parsed from JSON,
 * copied onto an existing instance, and have its version string compared with another.
 */
using Newtonsoft.Json;
using System;

namespace OxygenProxy.Models
{
    public class RemoterInfo : IData
    {
        public RemoterInfo()
        {
            Name = string.Empty;
            Version = string.Empty;
            Type = VersionType.debug;
            TimeStamp = DateTime.MinValue;
            Url = string.Empty;
        }

        public string Name { get; set; }
        public string Version { get; set; }

        public VersionType Type { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Url { get; set; }

        public IData Parse(string reply)
        {
            return JsonConvert.DeserializeObject<RemoterInfo>(reply);
        }

        /// <summary>
        /// Overwrites every field from info; when info is null, this object is left unchanged.
        /// </summary>
        public void CopyFrom(RemoterInfo info)
        {
            if (info == null)
                return;

            Name = info.Name;
            Version = info.Version;
            Type = info.Type;
            TimeStamp = info.TimeStamp;
            Url = info.Url;
        }

        /// <summary>
        /// Orders this Version against version. An empty string sorts below a non-empty one. An
        /// unparsable string sorts below the other side, with this side checked first, so two
        /// unparsable strings give -1. Example: "1.2.10" against "1.2.9" gives 1, because
        /// System.Version compares each part as a number.
        /// </summary>
        public int CompareTo(string version)
        {
            if (string.IsNullOrEmpty(Version) && string.IsNullOrEmpty(version)) //both empty
                return 0;
            else if (string.IsNullOrEmpty(Version) && !string.IsNullOrEmpty(version))
                return -1;
            else if (!string.IsNullOrEmpty(Version) && string.IsNullOrEmpty(version))
                return 1;
            System.Version thisVers;
            if (!System.Version.TryParse(Version, out thisVers))
                return -1;
            System.Version thatVers;
            if (!System.Version.TryParse(version, out thatVers))
                return 1;
            return thisVers.CompareTo(thatVers);
        }
    }
}
