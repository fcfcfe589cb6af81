/*
 * Surface that receives protocol packets together with the AbstractOxygenSurface that sent them.
 */
using OxygenEngine.Plugins.Communication;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IDebugModeCommandReceiverSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void CommandReceived(AbstractOxygenSurface sender, OxygenPacket packet);
    }
}
