/*
 * Mono digital output fed by a single-selection bus.
 */
namespace OxygenEngine.Model.Outputs
{
    public class OutputDigitalSimpleBusSingleSelection : OutputDigitalSimple
    {
        public OutputDigitalSimpleBusSingleSelection(string name) : base(name)
        {
        }
    }
}
