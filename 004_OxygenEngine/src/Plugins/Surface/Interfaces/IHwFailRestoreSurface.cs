/*
 * Surface that receives the channel hardware fail restore speed setting.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IHwFailRestoreSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetChannelHwFailRestoreSpeed(ChannelHwFailRestoreSpeed speed);
    }
}
