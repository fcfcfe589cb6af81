/*
 * Declares calls that push a source's on-air state, stereo mode and Aux 1 and Aux 2 output modes
 * to a surface.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Surface.Interfaces.Sources
{
    public interface ISourceStatusSurface : IGainChangerSurface
    {
        void SetSourceOnairStatus(Source s, bool on);

        /// <summary>
        /// Takes no mode value, so the stereo state must come from the passed source.
        /// </summary>
        void SetSourceStereoModeStatus(Source s);

        void SetSourceAux1Mode(Source s, OutputMode mode);
        void SetSourceAux2Mode(Source s, OutputMode mode);
    }
}
