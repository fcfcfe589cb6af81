/*
 * Surface receiving presses and left or right turns of a channel knob chosen by index.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Channel
{
    public interface IChannelKnobActionSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void ChannelKnobPress(int index);
        void ChannelKnobLeft(int index);
        void ChannelKnobRight(int index);
    }
}
