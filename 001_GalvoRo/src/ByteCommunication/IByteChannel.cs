/*
 * Extends IChannel into a byte transport. The transport is initialized with a List<byte> input
 * queue and an optional ByteLogger, and sends raw bytes or ICommand objects.
 */
using System;
using System.Collections.Generic;

namespace GalvoRo.ByteCommunication
{
    public interface IByteChannel: IChannel
    {
        System.DateTime LastReceivedByteDate { get; }
        bool Initialize(List<byte> inputQueue);
        bool Initialize(List<byte> inputQueue, ByteLogger byteLogger);
        bool Send(ICommand command);
        bool Send(byte[] command);
    }
}
