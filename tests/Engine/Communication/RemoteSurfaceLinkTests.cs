/*
 * Shared connection tests for the remote-surface links, run once per transport. The abstract base
 * holds the tests, and the two subclasses supply a TCP or WebSocket server and client on the same
 * probed port. Each test starts the server and then the client, and polls with WaitFor until the
 * asynchronous state it expects appears. It then disposes the client before the server in a
 * finally block. Server events are observed through IOxygenServerCommunication, whose index
 * argument is checked against the client's token. The WebSocket subclass adds a test that writes
 * one packet's bytes as two frames from a raw client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using GalvoRo;
using Ninja.WebSockets;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using Xunit;

namespace Oxygen.Tests.Engine.Communication
{
    /// <summary>
    /// The remote-surface links on loopback: a client with a token connects to the engine's server
    /// (TCP with a 4-byte token, WebSocket with the token header; on a free port instead of
    /// 26001/26000), packets go both ways into the right queue, a refused token gives no connection,
    /// and a client that closes is dropped.
    /// </summary>
    public abstract class RemoteSurfaceLinkTests
    {
        /// <summary>
        /// Probed once per instance. xUnit builds a new instance for every test, so each test gets
        /// its own probed port.
        /// </summary>
        protected readonly int port = FreePort();

        protected abstract AbstractOxygenCommunication CreateServer();

        protected abstract AbstractOxygenCommunication CreateClient(int token);

        /// <summary>
        /// Binds port 0 so the system picks a free loopback port, reads that port back, and
        /// releases it for the server to take.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Polls the condition every 10 ms and gives up after 10 seconds. It then returns false, so
        /// the caller's Assert.True fails instead of hanging.
        /// </summary>
        protected static bool WaitFor(Func<bool> condition)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > 10000) return false;
                Thread.Sleep(10);
            }

            return true;
        }

        /// <summary>
        /// Builds a one-value event packet; its category decides which input queue it lands in on
        /// the receiving side.
        /// </summary>
        protected static OxygenPacket Packet(OxygenProtocolCategory category, int value)
        {
            return new OxygenPacket
            {
                Command = OxygenProtocolCommand.event_,
                Category = category,
                Index = 3,
                Function = (short)OxygenProtocolChannelFunction.fader,
                PacketType = OxygenProtocolType.slider,
                Data = new List<int> { value }
            };
        }

        [Fact]
        public void ClientWithTokenExchangesPacketsWithServer()
        {
            AbstractOxygenCommunication server = this.CreateServer();
            AbstractOxygenCommunication client = this.CreateClient(4711);
            var connected = new ConcurrentQueue<int>();
            var server2 = (IOxygenServerCommunication)server;
            // Only connect events are recorded; the index passed here is later checked to equal
            // the client's token 4711.
            server2.ClientConnected += (ep, index, connect) => { if (connect) connected.Enqueue(index); };
            try
            {
                server.Start();
                client.Start();
                // Both the server's connect event and the client's open status are awaited before
                // any packet is sent, since either side may lag the other.
                Assert.True(WaitFor(() => connected.Count == 1 && client.Status == SocketStatus.Open));
                int token;
                Assert.True(connected.TryPeek(out token));
                Assert.Equal(4711, token);
                Assert.Equal(1, server2.ConnectedClientsCount);

                OxygenPacket packet;
                client.Send(Packet(OxygenProtocolCategory.surface_channel, 2500), false);
                // The condition dequeues on every poll, so packets with other values are discarded
                // until one carrying 2500 arrives.
                Assert.True(WaitFor(() => server.SurfaceInputQueue.TryDequeue(out packet) && packet.Data[0] == 2500));

                server.Send(Packet(OxygenProtocolCategory.audio_input, -7), false);
                // An audio_input packet from the server must reach the client's audio queue, and
                // the next assert shows it did not also land in the surface queue.
                Assert.True(WaitFor(() => client.AudioInputQueue.TryDequeue(out packet) && packet.Data[0] == -7));
                Assert.True(client.SurfaceInputQueue.IsEmpty);
            }
            finally
            {
                client.Dispose();
                server.Dispose();
            }
        }

        [Fact]
        public void RefusedTokenGivesNoConnection()
        {
            AbstractOxygenCommunication server = this.CreateServer();
            AbstractOxygenCommunication client = this.CreateClient(99);
            // The connecting handler records the token it was asked about and sets Cancel,
            // refusing every client.
            var asked = new ConcurrentQueue<int>();
            var connected = 0;
            ((IOxygenServerCommunication)server).ClientConnecting += (ep, index, e) => { asked.Enqueue(index); e.Cancel = true; };
            ((IOxygenServerCommunication)server).ClientConnected += (ep, index, connect) => { if (connect) Interlocked.Increment(ref connected); };
            try
            {
                server.Start();
                client.Start();
                // Waiting for the connecting event shows the client reached the server. The 300 ms
                // sleep then leaves time for a connect event that must not come.
                Assert.True(WaitFor(() => asked.Count > 0));
                Thread.Sleep(300);
                Assert.Equal(0, connected);
                Assert.NotEqual(SocketStatus.Open, client.Status);
            }
            finally
            {
                client.Dispose();
                server.Dispose();
            }
        }

        [Fact]
        public void ClientThatClosesIsDropped()
        {
            AbstractOxygenCommunication server = this.CreateServer();
            AbstractOxygenCommunication client = this.CreateClient(4711);
            var server2 = (IOxygenServerCommunication)server;
            var disconnected = new ConcurrentQueue<int>();
            // Only disconnect events are kept, with their index, which the assert below compares
            // with the token.
            server2.ClientConnected += (ep, index, connect) => { if (!connect) disconnected.Enqueue(index); };
            try
            {
                server.Start();
                client.Start();
                Assert.True(WaitFor(() => server2.ConnectedClientsCount == 1 && client.Status == SocketStatus.Open));

                // Closing the client side must make the server raise a disconnect for token 4711
                // and drop its client count to 0.
                client.Dispose();
                Assert.True(WaitFor(() => disconnected.Contains(4711) && server2.ConnectedClientsCount == 0));
            }
            finally
            {
                // The client is disposed a second time here; the test passes only if that repeated
                // call does not throw.
                client.Dispose();
                server.Dispose();
            }
        }
    }

    public class TcpRemoteSurfaceLinkTests : RemoteSurfaceLinkTests
    {
        protected override AbstractOxygenCommunication CreateServer() => new OxygenTcpServerCommunication(IPAddress.Loopback, this.port);

        protected override AbstractOxygenCommunication CreateClient(int token) => new OxygenTcpClientCommunication("127.0.0.1", token, this.port);
    }

    /// <summary>
    /// Runs the base tests over WebSocket and adds a test for a packet split across frames.
    /// </summary>
    public class WebSocketRemoteSurfaceLinkTests : RemoteSurfaceLinkTests
    {
        protected override AbstractOxygenCommunication CreateServer() => new OxygenWSServerCommunication(IPAddress.Loopback, this.port);

        protected override AbstractOxygenCommunication CreateClient(int token) => new OxygenWSClientCommunication("127.0.0.1", token, this.port);

        /// <summary>
        /// Encoder only: Send keeps the last encoded byte array, so a test can write it through a
        /// raw socket.
        /// </summary>
        private class PacketBytes : AbstractOxygenCommunication
        {
            public byte[] Data { get; private set; }
            public override ConcurrentQueue<OxygenPacket> AudioInputQueue { get; protected set; }
            public override ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; protected set; }
            public override string EndPoint => "bytes";
            public override bool Reinitialize() => true;
            public override void Start() { }
            protected override void Send(byte[] data, bool log) => this.Data = data;
        }

        [Fact]
        public void PacketSentInTwoFramesArrivesWhole()
        {
            var bytes = new PacketBytes();
            bytes.Send(Packet(OxygenProtocolCategory.surface_channel, 2500), false);
            AbstractOxygenCommunication server = this.CreateServer();
            // The raw client passes token 4711 in the header named by HttpHelper.TaltavioTokenKey
            // on its connection request.
            var options = new WebSocketClientOptions();
            options.AdditionalHttpHeaders.Add(HttpHelper.TaltavioTokenKey, "4711");
            try
            {
                server.Start();
                using (WebSocket socket = new WebSocketClientFactory().ConnectAsync(new Uri("ws://127.0.0.1:" + this.port + "/"), options).Result)
                {
                    // The first frame is sent with endOfMessage false and holds only 10 of the 16
                    // header bytes. The server must therefore join it with the final frame before
                    // it can parse the packet.
                    socket.SendAsync(new ArraySegment<byte>(bytes.Data, 0, 10), WebSocketMessageType.Binary, false, CancellationToken.None).Wait();
                    socket.SendAsync(new ArraySegment<byte>(bytes.Data, 10, bytes.Data.Length - 10), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();

                    OxygenPacket packet;
                    // The full packet, with its value 2500, appearing in the surface queue shows
                    // the two frames were joined.
                    Assert.True(WaitFor(() => server.SurfaceInputQueue.TryDequeue(out packet) && packet.Data[0] == 2500));
                }
            }
            finally
            {
                server.Dispose();
            }
        }
    }
}
