/*
 * Mixer entity that also exposes a read-write AutoMixEnabled flag.
 */
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Model.Sources
{
    public interface ISourceAutoMixInput : IMixerEntity
    {
        bool AutoMixEnabled { get; set; }
    }
}
