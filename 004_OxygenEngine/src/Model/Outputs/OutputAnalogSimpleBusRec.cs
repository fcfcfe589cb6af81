/*
 * Mono analog output fed by a REC bus.
 */
namespace OxygenEngine.Model.Outputs
{
    public class OutputAnalogSimpleBusRec : OutputAnalogSimple
    {
        public OutputAnalogSimpleBusRec(string name) : base(name)
        {
        }
    }
}
