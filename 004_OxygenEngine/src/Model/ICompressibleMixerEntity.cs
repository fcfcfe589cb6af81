/*
 * Mixer entity with compressor settings, plus calls to apply the compressor or expander, toggle
 * dynamics and refresh the compressor graph.
 */
using OxygenProxy;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Model.Compressor;

namespace OxygenEngine.Model
{
    public interface ICompressibleMixerEntity : IMixerEntity
    {
        ICompressorSettings Compressor { get; set; }
        void ApplyCompressor();
        void ApplyExpander();
        void EnableDynComp(bool enable);
        void RefreshCompressorGraph();
    }
}
