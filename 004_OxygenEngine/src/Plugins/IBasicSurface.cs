/*
 * Output side of a channel surface. Callers set each channel's on/start, fader and PFL LEDs from
 * channel state and source, and set button or fader LED colours from a Color. Every call addresses
 * its channel by index.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;
using System.Drawing;

namespace OxygenEngine.Plugins
{
    public interface IBasicSurface : IInputSurface, ISurface, IGainChangerSurface
    {
        void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue);
        void SetOnStartButtonLed(int channelIndex, Color color, ButtonLedState value);
        void SetFaderLed(int channelIndex, Source src, FaderChannelState value);
        void SetFaderLedColor(int channelIndex, Color color);
        void SetPflLed(int channelIndex, FaderChannelState value);
    }
}
