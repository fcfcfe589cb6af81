/*
 * Base of the external (MIDI) control surfaces. Such a surface has a few channel strips that stand
 * for a window of the mixer's channels: surface channel n is mixer channel n + ChannelIdOffset.
 * When a mixer channel goes away, or the leds are reset, the matching strips are reset.
 */
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins.Surface
{
    public abstract class AbstractExternalSurface : IExternalSurface
    {
        /// <summary>
        /// Number of channel strips of the surface
        /// </summary>
        protected int surfaceChannelCount;

        /// <summary>
        /// Mixer channel shown by the first strip, minus one
        /// </summary>
        public int ChannelIdOffset { get; set; }

        public int GetEngineChannelIdFromSurfaceId(int surfaceChannelId)
        {
            return surfaceChannelId + this.ChannelIdOffset;
        }

        /// <summary>
        /// Strip showing a mixer channel; false when the channel is outside the surface's window
        /// </summary>
        public bool TryGetSurfaceChannelIdFromEngineId(int engineChannelId, out int surfaceChannelId)
        {
            surfaceChannelId = engineChannelId - this.ChannelIdOffset;
            return surfaceChannelId >= 1 && surfaceChannelId <= this.surfaceChannelCount;
        }

        protected abstract void ResetChannel(int surfaceChannelId);

        public virtual void ChannelRemove(int channelId)
        {
            int surfaceChannelId;
            if (this.TryGetSurfaceChannelIdFromEngineId(channelId, out surfaceChannelId))
                this.ResetChannel(surfaceChannelId);
        }

        public virtual void ResetLeds()
        {
            for (int i = 1; i <= this.surfaceChannelCount; i++)
                this.ResetChannel(i);
        }

        public abstract void ResetTimes();

        public abstract void Dispose();
    }
}
