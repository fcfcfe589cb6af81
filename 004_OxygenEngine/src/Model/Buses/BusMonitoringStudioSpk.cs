/*
 * Studio speaker monitoring bus: its mode picks a selection mode (with or without PFL) or one of
 * the fixed inputs.
 */
using OxygenEngine.Model.Monitoring;
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    public class BusMonitoringStudioSpk : BusMonitoringStudio, IBusMonitoringSpk
    {
        /// <summary>
        /// Assigned directly, so SetMonitoringMode does not run until StudioSpksource is set.
        /// </summary>
        private StudioSpkMonitoringMode studioSpksource = StudioSpkMonitoringMode.sel;

        public BusMonitoringStudioSpk(string name) : base(name)
        {
        }

        [DisplayName("Mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StudioSpkMonitoringMode StudioSpksource
        {
            get { return this.studioSpksource; }
            set
            {
                this.studioSpksource = value;
                // Cast by number to StudioMonitoringMode, so StudioSpkMonitoringMode values must
                // line up with the studio modes.
                this.SetMonitoringMode((StudioMonitoringMode)value);
            }
        }

        public override void CopyFrom(BusMonitoring settingsBus, MonitoringController owner)
        {
            base.CopyFrom(settingsBus, owner);

            BusMonitoringStudioSpk other = settingsBus as BusMonitoringStudioSpk;
            // Other bus types skip this; the property assignment reapplies the mode.
            if (other != null)
                this.StudioSpksource = other.StudioSpksource;
        }
    }
}
