/*
 * Contract for an object that holds a stereo mode and two function modes, both typed
 * F1ModesDefault.
 */
namespace OxygenEngine.Model.Sources
{
    public interface ISourceStereo
    {
        SourceStereoModeValue StereoMode { get; set; }
        F1ModesDefault F1Mode { get; set; } 
        F1ModesDefault F2Mode { get; set; } 
    }
}
