/*
 * Runs two UDP communication objects against each other on loopback, one as the engine and one as
 * the bridge, and checks that each packet the bridge sends arrives in the engine's input queue for
 * its category. FreeUdpPort picks the ports, Packet builds one-value event packets tagged by
 * category, and Take polls a queue so the check does not depend on when receipt completes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using Xunit;

namespace Oxygen.Tests.Engine.Communication
{
    /// <summary>
    /// The engine's UDP link to the DSP bridge and surface: a datagram from the peer is sorted by
    /// category into the surface, GUI or audio queue.
    /// </summary>
    public class BridgeLinkTests
    {
        private static int FreeUdpPort()
        {
            // Binding to port 0 lets the operating system choose a free port. The probe is
            // disposed at once, so the port can be bound by the link.
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        private static OxygenPacket Packet(OxygenProtocolCategory category, int value)
        {
            // The single data value identifies each packet once it is taken from a queue.
            return new OxygenPacket
            {
                Command = OxygenProtocolCommand.event_,
                Category = category,
                Function = 1,
                PacketType = OxygenProtocolType.button,
                Data = new List<int> { value }
            };
        }

        private static OxygenPacket Take(System.Collections.Concurrent.ConcurrentQueue<OxygenPacket> queue)
        {
            OxygenPacket packet;
            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 5 ms for up to 5 seconds. On timeout packet stays null, so the ?. in the
            // caller yields null and Assert.Equal fails instead of throwing.
            while (!queue.TryDequeue(out packet) && sw.ElapsedMilliseconds < 5000)
                Thread.Sleep(5);
            return packet;
        }

        [Fact]
        public void DatagramsFromThePeerGoToTheQueueOfTheirCategory()
        {
            var enginePoint = new IPEndPoint(IPAddress.Loopback, FreeUdpPort());
            var bridgePoint = new IPEndPoint(IPAddress.Loopback, FreeUdpPort());
            // The two endpoint pairs are mirrors of each other, so each side sends to the port the
            // other is bound to.
            var engine = new OxygenUpdCommunication(bridgePoint, enginePoint);
            var bridge = new OxygenUpdCommunication(enginePoint, bridgePoint);
            try
            {
                engine.Start();
                bridge.Start();

                bridge.Send(Packet(OxygenProtocolCategory.surface_other, 1), false);
                bridge.Send(Packet(OxygenProtocolCategory.gui, 2), false);
                bridge.Send(Packet(OxygenProtocolCategory.audio_input, 3), false);

                Assert.Equal(1, Take(engine.SurfaceInputQueue)?.Data[0]);
                Assert.Equal(2, Take(engine.GuiInputQueue)?.Data[0]);
                Assert.Equal(3, Take(engine.AudioInputQueue)?.Data[0]);
            }
            finally
            {
                // Disposal in finally releases both sockets even when an assertion fails.
                engine.Dispose();
                bridge.Dispose();
            }
        }
    }
}
