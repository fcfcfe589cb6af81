/*
 * Transport contract: received audio and surface packets are placed in ConcurrentQueue instances,
 * so threads can share them without locks, while Send, Start, Reinitialize and Dispose drive the
 * connection.
 */
using System.Collections.Concurrent;

namespace OxygenEngine.Plugins.Communication
{
    public interface IOxygenCommunication
    {
        ConcurrentQueue<OxygenPacket> AudioInputQueue { get; }
        uint SurfaceInputQueueAdded { get; set; }
        ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; }

        string EndPoint { get; }
        SocketStatus Status { get; }
        bool StressTestRunning { get; set; }

        void Dispose();
        bool Reinitialize();
        void Send(OxygenPacket packet, bool log);
        void Start();
    }
}
