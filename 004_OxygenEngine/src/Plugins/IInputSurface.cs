/*
 * Surface that receives its ISurfaceObserver through Initialize.
 */
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IInputSurface : ISurface, IGainChangerSurface
    {
        void Initialize(ISurfaceObserver observer);
    }
}
