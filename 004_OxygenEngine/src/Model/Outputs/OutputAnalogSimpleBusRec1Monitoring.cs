/*
 * Analog output fed by REC1, whose input (a bus or a monitoring bus) is chosen here.
 */
using OxygenEngine.Model.Buses;
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// InputMode lives on the REC bus held as GainEntity, not on the output itself. CopyFrom and
    /// CompareTo therefore neither copy nor compare it.
    /// </summary>
    public class OutputAnalogSimpleBusRec1Monitoring : OutputAnalogSimpleBusRec
    {
        public OutputAnalogSimpleBusRec1Monitoring(string name) : base(name)
        {
        }

        [DisplayName("Source")]
        [TypeConverter(typeof(EnumDescConverter))]
        public BusRecMonitoringInputMode InputMode
        {
            get
            {
                BusRecMonitoring rec = this.GainEntity as BusRecMonitoring;
                // Without a BusRecMonitoring as GainEntity, reads report pgm and writes are
                // ignored.
                return rec != null ? rec.RecMonitoringInputMode : BusRecMonitoringInputMode.pgm;
            }
            set
            {
                BusRecMonitoring rec = this.GainEntity as BusRecMonitoring;
                if (rec != null)
                    rec.RecMonitoringInputMode = value;
            }
        }
    }
}
