/*
 * Observer for channel gain knobs: turns come as index-only overloads or with sender and a source
 * selection flag; presses and direct gain values take a channel index.
 */
namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IKnobChannelSurfaceObserver
    {
        void KnobChannelGainLeft(int index);
        void KnobChannelGainRight(int index);
        void KnobChannelGainPress(int chIndex);
        void KnobChannelGainLeft(ISurface sender, int index, bool sourceSelction);
        void KnobChannelGainRight(ISurface sender, int index, bool sourceSelction);
        void KnobChannelGainChange(int chIndex, double gain);
    }
}
