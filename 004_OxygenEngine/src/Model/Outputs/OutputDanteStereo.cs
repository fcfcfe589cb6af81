/*
 * Stereo Dante output.
 */
namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Adds only the IOutputDante marker to OutputStereoMode.
    /// </summary>
    public class OutputDanteStereo : OutputStereoMode, IOutputDante
    {
        public OutputDanteStereo(string name) : base(name)
        {
        }
    }
}
