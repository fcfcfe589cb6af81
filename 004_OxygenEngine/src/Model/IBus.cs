/*
 * A bus of the mixer: a mixer entity with a gain.
 */
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Model
{
    public interface IBus : IMixerEntity
    {
        double GainValue { get; set; }
    }
}
