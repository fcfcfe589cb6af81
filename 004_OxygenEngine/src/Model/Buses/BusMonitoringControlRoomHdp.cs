/*
 * Control room headphone monitoring bus: its mode tells whether a PFL overrides the selection.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    public class BusMonitoringControlRoomHdp : BusMonitoringControlRoom, IBusMonitoringHdp
    {
        public BusMonitoringControlRoomHdp(string name) : base(name)
        {
        }

        [DisplayName("Mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public BusMonitoringMode ModeCrmHdp
        {
            get { return this.Mode; }
            set
            {
                this.Mode = value;
                this.FireSelModeChangedEvent(this);
            }
        }
    }
}
