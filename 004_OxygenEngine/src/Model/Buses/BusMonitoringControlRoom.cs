/*
 * Control room monitoring bus; TalkBack tells whether talkback overrides its source.
 */
using OxygenEngine.Model.Monitoring;
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    /// <summary>
    /// Only the shared monitoring settings come from the base class; TalkBack is the one setting
    /// this class adds.
    /// </summary>
    public class BusMonitoringControlRoom : BusMonitoring, IBusMonitoring, IBusMonitoringControlRoom
    {
        public BusMonitoringControlRoom(string name) : base(name)
        {
        }

        [DisplayName("Talk back")]
        [TypeConverter(typeof(EnumDescConverter))]
        public CrTalkBackMode TalkBack { get; set; }

        public override void CopyFrom(BusMonitoring settingsBus, MonitoringController owner)
        {
            base.CopyFrom(settingsBus, owner);

            // The as-cast yields null for any other bus type, so copying from one of those keeps
            // the current TalkBack instead of throwing.
            BusMonitoringControlRoom other = settingsBus as BusMonitoringControlRoom;
            if (other != null)
                this.TalkBack = other.TalkBack;
        }
    }
}
