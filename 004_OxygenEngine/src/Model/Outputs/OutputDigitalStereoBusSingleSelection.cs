/*
 * Stereo digital output fed by a single-selection bus.
 */
namespace OxygenEngine.Model.Outputs
{
    public class OutputDigitalStereoBusSingleSelection : OutputDigitalStereo
    {
        public OutputDigitalStereoBusSingleSelection(string name) : base(name)
        {
        }
    }
}
