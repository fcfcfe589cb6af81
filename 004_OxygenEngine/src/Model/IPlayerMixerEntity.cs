/*
 * Mixer entity that takes a TrackState for the track at a given index.
 */
using OxygenProxy;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Model
{
    public interface IPlayerMixerEntity : IMixerEntity
    {
        void SetTrackState(int index, TrackState state);
    }
}
