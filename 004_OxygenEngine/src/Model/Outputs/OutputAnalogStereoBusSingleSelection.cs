/*
 * Stereo analog output fed by a single-selection bus.
 */
namespace OxygenEngine.Model.Outputs
{
    public class OutputAnalogStereoBusSingleSelection : OutputAnalogStereo
    {
        public OutputAnalogStereoBusSingleSelection(string name) : base(name)
        {
        }
    }
}
