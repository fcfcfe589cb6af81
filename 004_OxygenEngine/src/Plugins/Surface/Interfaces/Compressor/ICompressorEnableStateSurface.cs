/*
 * Base of the compressor edit surfaces: sets the enable state from the settings together with the
 * owning compressible entity.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;

namespace OxygenEngine.Plugins.Surface.Interfaces.Compressor
{
    public interface ICompressorEnableStateSurface : IInputSurface
    {
        void SetCompressorEnable(ICompressorSettings settings, ICompressibleMixerEntity parent);
    }
}
