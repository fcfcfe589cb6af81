/*
 * Holds monitor settings for one mixer entity: two PFL options that are serialized, compared and
 * copied, and two external-input selections that are not serialized and pass straight through to
 * BusSingleSelection objects. The string selection properties read and write SelectedSource_guid
 * on BusExt and BusExt2 and refuse any GUID that matches a disabled Source. Their converters offer
 * the matching bus's SelectableSourcesDesc as the allowed values. BusExt and BusExt2 must be
 * assigned before the selections work: while they are null, reads give null and writes are
 * dropped.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy;
using OxygenProxy.Attributes;
using OxygenProxy.Common;
using OxygenUpdater;
using System.ComponentModel;
using System.Linq;
using static OxygenUpdater.Product;

namespace OxygenEngine.Model.Settings
{
    public class AudioSettingsMonitorSettings : AbstractMixerEntity
    {
        /// <summary>
        /// Copies only the two PFL values and leaves both bus selections untouched; a null argument
        /// changes nothing.
        /// </summary>
        public void CopyFrom(AudioSettingsMonitorSettings settings)
        {
            if (settings == null) return;
            this.PflMode = settings.PflMode;
            this.PflResetByFader = settings.PflResetByFader;
        }

        /// <summary>
        /// Two settings are equal when they have the same PFL mode and reset flag; bus selections
        /// are not compared, and null is never equal.
        /// </summary>
        public virtual bool CompareTo(AudioSettingsMonitorSettings settings)
        {
            if (settings == null) return false;
            else if (this.PflMode != settings.PflMode) return false;
            else if (this.PflResetByFader != settings.PflResetByFader) return false;
            else return true;
        }

        [JsonIgnore]
        [DisplayName("EXT INPUT")]
        [TypeConverter(typeof(BusExtSourceConverter))]
        [RefreshRangeValuesOnReinit]
        public string BusExtSelectedSourceGuid
        {
            get { return this.BusExt?.SelectedSource_guid; }
            set 
            {
                if (this.BusExt == null) return;
                if(BusExt.SelectableSources != null)
                { 
                    // A GUID with no match, or whose match is not a Source, leaves tmp null and is
                    // still stored; only a matching Source with Enabled false blocks the write.
                    var tmp = BusExt.SelectableSources.FirstOrDefault(x => x.Guid == value) as Source;
                    if (tmp != null && !tmp.Enabled)
                        return;
                }
                // When SelectableSources is null, no check runs and any value, including null, is
                // stored.
                this.BusExt.SelectedSource_guid = value;
            }
        }

        [OxygenIgnore(BR32)]
        [OxygenIgnore(BRX32)]
        [OxygenIgnore(MINI32)]
        [JsonIgnore]
        [DisplayName("EXT2 INPUT")]
        [TypeConverter(typeof(BusExt2SourceConverter))]
        [RefreshRangeValuesOnReinit]
        public string BusExt2SelectedSourceGuid
        {
            get { return this.BusExt2?.SelectedSource_guid; }
            set 
            {
                // The same rules as BusExtSelectedSourceGuid apply here, to the second bus.
                if (this.BusExt2 == null) return;
                if (BusExt2.SelectableSources != null)
                { 
                    var tmp = BusExt2.SelectableSources.FirstOrDefault(x => x.Guid == value) as Source;
                    if (tmp != null && !tmp.Enabled)
                        return;
                }
                this.BusExt2.SelectedSource_guid = value;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public BusSingleSelection BusExt { get; set; }

        [Browsable(false)]
        [JsonIgnore]
        public BusSingleSelection BusExt2 { get; set; }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("PFL mode")]
        public PflModeEnum PflMode { get; set; } = PflModeEnum.single_cut;

        [DisplayName("PFL reset by fader")]
        public bool PflResetByFader { get; set; } = false;
    }
}
