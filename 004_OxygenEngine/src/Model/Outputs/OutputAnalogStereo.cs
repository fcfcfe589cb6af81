/*
 * Stereo analog output.
 */
namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Adds only the IOutputAnalog marker to the OutputStereoMode behaviour.
    /// </summary>
    public class OutputAnalogStereo : OutputStereoMode, IOutputAnalog
    {
        public OutputAnalogStereo(string name) : base(name)
        {
        }
    }
}
