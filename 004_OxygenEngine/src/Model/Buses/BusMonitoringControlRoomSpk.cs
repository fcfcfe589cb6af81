/*
 * Control room speaker monitoring bus: its mode tells whether a PFL overrides the selection.
 */
using OxygenEngine.Model.Monitoring;
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    public class BusMonitoringControlRoomSpk : BusMonitoringControlRoom, IBusMonitoringSpk
    {
        /// <summary>
        /// Assigned directly, so Mode is not derived from this default until CrSpkMode is set.
        /// </summary>
        private SpeakerCrMonitoringMode crSpkMode = SpeakerCrMonitoringMode.one_sel_pfl;

        public BusMonitoringControlRoomSpk(string name) : base(name)
        {
        }

        [DisplayName("Mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public SpeakerCrMonitoringMode CrSpkMode
        {
            get { return this.crSpkMode; }
            set
            {
                this.crSpkMode = value;
                // Both PFL variants map to sel_pfl and every other speaker mode maps to sel; for
                // example, two_sel_pfl gives sel_pfl.
                this.Mode = (value == SpeakerCrMonitoringMode.two_sel_pfl || value == SpeakerCrMonitoringMode.one_sel_pfl) ? BusMonitoringMode.sel_pfl : BusMonitoringMode.sel;
                // Raised after both crSpkMode and Mode are updated, so listeners read a matching
                // pair.
                this.FireSelModeChangedEvent(this);
            }
        }

        public override void CopyFrom(BusMonitoring settingsBus, MonitoringController owner)
        {
            base.CopyFrom(settingsBus, owner);

            BusMonitoringControlRoomSpk other = settingsBus as BusMonitoringControlRoomSpk;
            // Assigning through the property recomputes Mode and raises the selection mode event
            // as well.
            if (other != null)
                this.CrSpkMode = other.CrSpkMode;
        }
    }
}
