/*
 * Studio monitoring bus. Its fixed inputs are listed in InputsDictionary by monitoring mode; in
 * LINKED TO CRM mode it follows the source selected on its linked control room bus. TalkBack tells
 * which talkback buttons override its source.
 */
using Newtonsoft.Json;
using OxygenProxy;
using System.Collections.Generic;
using OxygenEngine.Model.Monitoring;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model.Buses
{
    /// <summary>
    /// Studio monitoring bus layered on BusMonitoring: SetMonitoringMode turns a studio mode into
    /// the base Mode and, for fixed inputs, a DefaultSource, while TalkBack and LinkedMode are
    /// copied and compared alongside the base settings.
    /// </summary>
    public class BusMonitoringStudio : BusMonitoring, IBusMonitoring, IBusMonitoringStudio
    {
        /// <summary>
        /// Starts as not_linked, so LinkedBus_InputChanged does nothing until LinkedMode is set to
        /// linked_to_crm.
        /// </summary>
        private StHdpLinkedMode linkedMode = StHdpLinkedMode.not_linked;

        public BusMonitoringStudio(string name) : base(name)
        {
            // Starts empty, so SetMonitoringMode's fixed-input branch finds no entry and keeps the
            // current DefaultSource until entries are added to it.
            this.InputsDictionary = new Dictionary<StudioMonitoringMode, IBusInputEntity>();
        }

        [JsonIgnore]
        [WcfIgnore]
        public Dictionary<StudioMonitoringMode, IBusInputEntity> InputsDictionary { get; private set; }

        [DisplayName("Talk back")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StTalkBackMode TalkBack { get; set; }

        [DisplayName("Link mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StHdpLinkedMode LinkedMode
        {
            get { return this.linkedMode; }
            set
            {
                this.linkedMode = value;
                // Re-syncs at once: switching to linked_to_crm takes the linked bus' current
                // source without waiting for its next change, while switching back to not_linked
                // leaves DefaultSource as it was.
                this.LinkedBus_InputChanged();
            }
        }

        /// <summary>
        /// Overrides the base hook and is also called by the LinkedMode setter; a null source, or
        /// one not in this bus' SelectableSources, keeps the current DefaultSource.
        /// </summary>
        protected override void LinkedBus_InputChanged()
        {
            if (this.linkedMode != StHdpLinkedMode.linked_to_crm || this.LinkedBus == null)
                return;

            IBusInputEntity source = this.LinkedBus.SelectedSource;
            if (source != null && this.SelectableSources.Contains(source))
                this.DefaultSource = source;
        }

        /// <summary>
        /// Select the fixed input of a monitoring mode, or set the selection mode
        /// </summary>
        protected void SetMonitoringMode(StudioMonitoringMode mode)
        {
            IBusInputEntity input;
            switch (mode)
            {
                // Both PFL variants collapse to the same base mode; the "two" prefix makes no
                // difference here.
                case StudioMonitoringMode.two_sel_pfl:
                case StudioMonitoringMode.sel_pfl:
                    this.Mode = BusMonitoringMode.sel_pfl;
                    break;
                case StudioMonitoringMode.two_sel:
                case StudioMonitoringMode.sel:
                    this.Mode = BusMonitoringMode.sel;
                    break;
                // Any other mode is a fixed input played in plain sel; with no dictionary entry
                // for it, Mode still becomes sel but DefaultSource is unchanged.
                default:
                    this.Mode = BusMonitoringMode.sel;
                    if (this.InputsDictionary.TryGetValue(mode, out input))
                        this.DefaultSource = input;
                    break;
            }
            // Fires on every call, even when neither Mode nor DefaultSource changed.
            this.FireSelModeChangedEvent(this);
        }

        public override void CopyFrom(BusMonitoring settingsBus, MonitoringController owner)
        {
            base.CopyFrom(settingsBus, owner);

            BusMonitoringStudio other = settingsBus as BusMonitoringStudio;
            if (other == null)
                return;

            this.TalkBack = other.TalkBack;
            // Assigned through the property, so copying a linked_to_crm setting also applies the
            // linked bus' source right away.
            this.LinkedMode = other.LinkedMode;
        }

        public override bool CompareTo(BusMonitoring settingsBus)
        {
            BusMonitoringStudio other = settingsBus as BusMonitoringStudio;
            // Base CompareTo runs first; a null settingsBus or one of another type gives false.
            return base.CompareTo(settingsBus) && other != null && other.TalkBack == this.TalkBack && other.LinkedMode == this.LinkedMode;
        }
    }
}
