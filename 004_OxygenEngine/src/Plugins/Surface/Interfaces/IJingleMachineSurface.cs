/*
 * Input surface that shows a jingle track's state and the jingle play mode.
 */
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IJingleMachineSurface : IInputSurface
    {
        void SetJingleState(AudioTrack jingle);
        void SetJinglePlayMode(JingleMachinePlayMode mode);
    }
}
