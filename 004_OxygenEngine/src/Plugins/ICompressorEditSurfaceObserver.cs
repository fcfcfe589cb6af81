/*
 * Observer told when a compressor's enable control is pressed.
 */
using OxygenEngine.Model.Compressor;

namespace OxygenEngine.Plugins
{
    public interface ICompressorEditSurfaceObserver : ISurfaceObserver
    {
        void CompressorEnablePress(CompressorSettings comp);
    }
}
