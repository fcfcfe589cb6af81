/*
 * Contract for a disposable communication channel, covering connection state, starting and
 * stopping reception, settings and verbose logging.
 */
using System;

namespace GalvoRo.ByteCommunication
{
    public interface IChannel : IDisposable
    {
        bool IsConnected();
        bool StartReceiving();
        bool StopReceiving();
        IChannelSettings Settings { get; set; }
        bool LogVerbose { get; set; }
    }
}
