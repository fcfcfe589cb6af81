/*
 * Receives an EQ button press for one channel index.
 */
namespace OxygenEngine.Plugins
{
    public interface IEqChannelSurfaceObserver
    {
        void ChannelEqButtonPress(int channelIndex);
    }
}
