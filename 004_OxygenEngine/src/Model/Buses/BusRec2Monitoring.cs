/*
 * BusRecMonitoring variant whose Source is picked from BusRec2MonitoringInputMode. The value is
 * stored, then forwarded to the inherited RecMonitoringInputMode, which does the switching.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    public class BusRec2Monitoring : BusRecMonitoring
    {
        protected BusRec2MonitoringInputMode rec2MonitoringInputMode = BusRec2MonitoringInputMode.pgm;

        public BusRec2Monitoring(string name) : base(name)
        {

        }

        [JsonIgnore]
        [Browsable(false)]
        public override BusRecMonitoringInputMode RecMonitoringInputMode
        {
            get { return base.RecMonitoringInputMode; }
            set { base.RecMonitoringInputMode = value; }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Source")]
        public virtual BusRec2MonitoringInputMode Rec2MonitoringInputMode
        {
            get { return rec2MonitoringInputMode; }
            set
            {
                // An unchanged value is skipped only once AbstractEngine.InstanceStateLoaded is
                // true, so during loading the same value is still pushed through.
                if (rec2MonitoringInputMode == value && AbstractEngine.InstanceStateLoaded)
                    return;
                rec2MonitoringInputMode = value;
                // Both enums give each member the same number, so nMinusOne (4) lands on the base
                // mode 4.
                RecMonitoringInputMode = (BusRecMonitoringInputMode)rec2MonitoringInputMode;
            }
        }
    }
}
