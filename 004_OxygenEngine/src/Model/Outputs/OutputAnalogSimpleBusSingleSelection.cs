/*
 * Mono analog output fed by a single-selection bus.
 */
namespace OxygenEngine.Model.Outputs
{
    public class OutputAnalogSimpleBusSingleSelection : OutputAnalogSimple
    {
        public OutputAnalogSimpleBusSingleSelection(string name) : base(name)
        {
        }
    }
}
