/*
 * Stereo digital output.
 */
namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Adds only the IOutputDigital marker to OutputStereoMode.
    /// </summary>
    public class OutputDigitalStereo : OutputStereoMode, IOutputDigital
    {
        public OutputDigitalStereo(string name) : base(name)
        {
        }
    }
}
