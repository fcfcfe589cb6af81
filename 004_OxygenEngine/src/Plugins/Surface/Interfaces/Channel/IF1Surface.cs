/*
 * Input surface that drives F button LEDs, addressed by channel ID and button index, and shows
 * fader channel state changes, each with its source.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Surface.Interfaces.Channel
{
    public interface IF1Surface : IInputSurface
    {
        void SetFButtonLed(int channelID, int buttonIndex, Source src, ButtonLedState enable, FModesButton buttonMode);
        void SetChannelStateChange(int channelID, Source src, FaderChannelState channelState);
    }
}
