/*
 * Surface that toggles fader input, restores channel boards and reports a channel's gain level.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IOxygenSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetFaderInputEnable(bool enable);
        void RestoreChannelBoards();
        double GetChannelGainLevel(int channel);
    }
}
