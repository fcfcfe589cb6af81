/*
 * Text form of IChannel that fills a List<string> input queue and sends string commands. The file
 * also declares VDCPCommandHandler, which receives a channel and a byte message.
 */
using System.Collections.Generic;

namespace GalvoRo.ByteCommunication
{
    public interface IStringChannel : IChannel
    {
        bool Initialize(List<string> inputQueue);
        bool Send(string command);
    }
    public delegate void VDCPCommandHandler(IChannel vdcpWrapper, byte[] message);
}
