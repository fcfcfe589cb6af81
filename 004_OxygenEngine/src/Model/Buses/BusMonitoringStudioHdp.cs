/*
 * Studio headphone monitoring bus: its mode picks a selection mode (with or without PFL) or one of
 * the fixed inputs.
 */
using OxygenEngine.Model.Monitoring;
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    /// <summary>
    /// Headphone variant of the studio bus; its mode list includes the selection modes with PFL,
    /// and the default is SEL+PFL.
    /// </summary>
    public class BusMonitoringStudioHdp : BusMonitoringStudio, IBusMonitoringHdp
    {
        /// <summary>
        /// The setter casts these values by number to StudioMonitoringMode, so each member must
        /// carry the same number as the studio mode it stands for, e.g. pgm = 5 becomes
        /// StudioMonitoringMode 5.
        /// </summary>
        public enum StudioHdpMonitoringMode : long
        {
            [Description("2SEL+PFL")]
            two_sel_pfl = 1,
            [Description("2SEL")]
            two_sel = 2,
            [Description("SEL+PFL")]
            sel_pfl = 3,
            [Description("SEL")]
            sel = 4,
            [Description("PGM")]
            pgm = 5,
            [Description("SUB")]
            sub = 6,
            [Description("AUX1")]
            aux1 = 7,
            [Description("AUX2")]
            aux2 = 8,
            [Description("EXT")]
            ext = 9
        }

        /// <summary>
        /// Assigned directly, so SetMonitoringMode is not run at construction and the base Mode
        /// keeps its own default until StudioHdpsource is set.
        /// </summary>
        private StudioHdpMonitoringMode studioHdpsource = StudioHdpMonitoringMode.sel_pfl;

        public BusMonitoringStudioHdp(string name) : base(name)
        {
        }

        [DisplayName("Mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StudioHdpMonitoringMode StudioHdpsource
        {
            get { return this.studioHdpsource; }
            set
            {
                this.studioHdpsource = value;
                // Every assignment reruns SetMonitoringMode, even with the current value, and so
                // fires the sel-mode event again.
                this.SetMonitoringMode((StudioMonitoringMode)value);
            }
        }

        public override void CopyFrom(BusMonitoring settingsBus, MonitoringController owner)
        {
            base.CopyFrom(settingsBus, owner);

            BusMonitoringStudioHdp other = settingsBus as BusMonitoringStudioHdp;
            // Only another headphone bus supplies a mode; going through the property reapplies it
            // to Mode and DefaultSource.
            if (other != null)
                this.StudioHdpsource = other.StudioHdpsource;
        }
    }
}
