/*
 * Basic surface that sets a fader level per channel index, naming the sender.
 */
namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IFaderBasicSurface : IBasicSurface
    {
        void SetFaderlevel(IGainChangerSurface sender, int channelIndex, double value);
    }
}
