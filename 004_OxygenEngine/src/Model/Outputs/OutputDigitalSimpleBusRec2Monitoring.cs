/*
 * Digital output fed by REC2, whose input (a bus or a monitoring bus) is chosen here.
 */
using OxygenEngine.Model.Buses;
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// InputMode lives on the REC2 bus held as GainEntity, not on the output. CopyFrom and
    /// CompareTo therefore neither copy nor compare it.
    /// </summary>
    public class OutputDigitalSimpleBusRec2Monitoring : OutputDigitalSimple
    {
        public OutputDigitalSimpleBusRec2Monitoring(string name) : base(name)
        {
        }

        [DisplayName("Source")]
        [TypeConverter(typeof(EnumDescConverter))]
        public BusRec2MonitoringInputMode InputMode
        {
            get
            {
                BusRec2Monitoring rec = this.GainEntity as BusRec2Monitoring;
                // Without a BusRec2Monitoring as GainEntity, reads report pgm and writes are
                // ignored.
                return rec != null ? rec.Rec2MonitoringInputMode : BusRec2MonitoringInputMode.pgm;
            }
            set
            {
                BusRec2Monitoring rec = this.GainEntity as BusRec2Monitoring;
                if (rec != null)
                    rec.Rec2MonitoringInputMode = value;
            }
        }
    }
}
