/*
 * Holds version data for a mixer, with display attributes that group the user-facing strings under
 * a VERSION category and hide status flags from property grids. The constructor gives every string
 * a non-null value, so a fresh instance can be compared without throwing. CopyFrom carries over
 * all state, CompareTo checks everything except the Checking and Error flags, and Equals checks
 * only the version number while treating a missing, failed or still-checking version as a match.
 */
namespace OxygenEngine.Model.Settings
{
    public class MixerVersion
    {
        public MixerVersion()
        {
            author = string.Empty;
            description = string.Empty;
            name = string.Empty;
            version_number = "0.0.0.0";
            version_type = string.Empty;
            version_type_enum = default(GalvoRo.Updater.UpdateReleaseType);
            MixerInterfaceVersion = string.Empty;
            rack_version = false;
        }

        [System.ComponentModel.Category("VERSION"), System.ComponentModel.DisplayName("Author")]
        public string author { get; set; }

        [System.ComponentModel.Category("VERSION"), System.ComponentModel.DisplayName("Description")]
        public string description { get; set; }

        [System.ComponentModel.Category("VERSION"), System.ComponentModel.DisplayName("Name")]
        public string name { get; set; }

        [System.ComponentModel.Category("VERSION"), System.ComponentModel.DisplayName("Version Number")]
        public string version_number { get; set; }

        [System.ComponentModel.Category("VERSION"), System.ComponentModel.DisplayName("Version Type")]
        public string version_type { get; set; }

        [OxygenProxy.WcfIgnore, System.ComponentModel.Browsable(false)]
        public bool rack_version { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of JSON, so after deserialisation it holds the constructor
        /// default unless it is set separately.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, System.ComponentModel.Browsable(false)]
        public GalvoRo.Updater.UpdateReleaseType version_type_enum { get; set; }

        [System.ComponentModel.Category("VERSION"), System.ComponentModel.DisplayName("Mixer interface version")]
        public string MixerInterfaceVersion { get; set; }

        /// <summary>
        /// Checking and Error are runtime status flags: JSON skips them, CopyFrom copies them, and
        /// CompareTo ignores them.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore, System.ComponentModel.Browsable(false)]
        public bool Checking { get; set; }

        [Newtonsoft.Json.JsonIgnore, System.ComponentModel.Browsable(false)]
        public bool Error { get; set; }

        internal void CopyFrom(MixerVersion mixerVersion)
        {
            // A null source leaves this instance unchanged.
            if (mixerVersion == null) return;
            this.author = mixerVersion.author;
            this.description = mixerVersion.description;
            this.name = mixerVersion.name;
            this.version_number = mixerVersion.version_number;
            this.version_type = mixerVersion.version_type;
            this.version_type_enum = mixerVersion.version_type_enum;
            this.Error = mixerVersion.Error;
            this.Checking = mixerVersion.Checking;
            this.MixerInterfaceVersion = mixerVersion.MixerInterfaceVersion;
            this.rack_version = mixerVersion.rack_version;
        }

        public virtual bool CompareTo(MixerVersion mixerVersion)
        {
            // String fields use case-sensitive string.Equals, and this instance's strings must be
            // non-null for the chain to work.
            if (mixerVersion == null) return false;
            else if (!this.author.Equals(mixerVersion.author)) return false;
            else if (!this.description.Equals(mixerVersion.description)) return false;
            else if (!this.name.Equals(mixerVersion.name)) return false;
            else if (!this.version_number.Equals(mixerVersion.version_number)) return false;
            else if (!this.version_type.Equals(mixerVersion.version_type)) return false;
            else if (!this.version_type_enum.Equals(mixerVersion.version_type_enum)) return false;
            else if (!this.MixerInterfaceVersion.Equals(mixerVersion.MixerInterfaceVersion)) return false;
            else if (!this.rack_version.Equals(mixerVersion.rack_version)) return false;
            else return true;
        }

        public override string ToString()
        {
            string res = this.version_number;
            if (!string.IsNullOrEmpty(version_type))
            {
                if (!string.IsNullOrEmpty(res)) res += " ";
                res += this.version_type;
            }
            return res;
        }

        public bool Equals(MixerVersion version)
        {
            if (version == null) return true;
            else if (version.Error) return true;
            else if (version.Checking) return true;
            else if (!this.version_number.Equals(version.version_number)) return false;
            else return true;
        }
    }
}
