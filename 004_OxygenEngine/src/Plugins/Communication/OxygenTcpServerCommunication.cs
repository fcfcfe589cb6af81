/*
 * Runs a TCP server on the base class's worker loop, and each iteration awaits one incoming
 * connection and hands it to its own task. That task reads a four-byte token, lets
 * ClientConnecting veto it, echoes the token back and stores the stream in openSockets under that
 * token. It then reads data until the peer closes or ClientPacketReceived cancels, routing parsed
 * packets by category into the surface or audio queue. Send writes to every stored stream, except
 * inside a ClientConnected handler, where it writes only to the connecting client.
 */
using OxygenProxy;
using OxygenProxy.Logger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Communication
{

    public class OxygenTcpServerCommunication : AbstractOxygenCommunication, IOxygenServerCommunication
    {
        public event ClientConnectingDelegate ClientConnecting;
        public event ClientStateChangeDelegate ClientConnected;
        public event ClientActivityDelegate ClientPacketReceived;

        private int port = 26001;
        private IPAddress address = IPAddress.Any;
        TcpListener listener;

        private const int BUFFER_SIZE = 8192;

        private bool disposed = false;

        /// <summary>
        /// Maps each client token to its stream and is changed only under a Monitor lock on this
        /// dictionary. A repeated token replaces the older stream.
        /// </summary>
        Dictionary<int, NetworkStream> openSockets;
        /// <summary>
        /// Above 0 only while ClientConnected runs for a new client, and during that time Send
        /// writes to that client alone.
        /// </summary>
        int currentWebSocketToken = -1;

        public OxygenTcpServerCommunication() : base()
        {
            Interval = 1;
            ThreadName = "OxygenTcpServerCommunication";
            openSockets = new Dictionary<int, NetworkStream>();
        }

        /// <summary>
        /// Server that listens on the given address only (port 26001 unless another is given).
        /// </summary>
        public OxygenTcpServerCommunication(IPAddress address, int port = 26001) : this()
        {
            this.address = address;
            this.port = port;
        }

        public override bool Reinitialize()
        {
            return true;
        }

        public override void Start()
        {
            try
            {
                // Create listener.
                listener = new TcpListener(address, port);
                // If the listener fails to start, the method returns before Start(null), so the
                // accept loop never runs.
                listener.Start();
            }
            catch (System.Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"Error starting tcp socket server: {ex.Message}");
                return;
            }


            Start(null);
        }

        public int ConnectedClientsCount { get { if (openSockets == null) return 0; return openSockets.Count; } }

        public override void Dispose()
        {
            if (disposed) return;
            // The flag makes repeated calls do nothing, and it stops new work in ExecuteDoWork and
            // ProcessTcpClientAsync.
            disposed = true;

            try
            {
                if (listener != null)
                {
                    if (listener.Server != null)
                    {
                        listener.Server.Close();
                    }
                    listener.Stop();
                }
            }
            catch { }

            Stop();
        }

        public override ConcurrentQueue<OxygenPacket> AudioInputQueue { get; protected set; }
        public override ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; protected set; }

        public override string EndPoint
        {
            get { return listener?.LocalEndpoint?.ToString(); }
        }

        protected override async Task ExecuteDoWork()
        {
            if (disposed) return;

            await AcceptClient();
        }

        protected override void Send(byte[] data, bool log)
        {
            // With no clients nothing is written; the count is read without taking the lock.
            if (openSockets.Count == 0) return;

            // If the lock is not taken within 1000 ms, the data is dropped without a log entry.
            // Monitor is re-entrant, so a ClientConnected handler that calls Send on the same
            // thread gets in at once.
            if (Monitor.TryEnter(openSockets, 1000))
            {
                try
                {
                    try
                    {
                        // A token of 0 or below falls through to writing to every stream. A write
                        // error leaves the loop, so streams after the failing one get nothing.
                        if (currentWebSocketToken > 0)
                        {
                            NetworkStream stream = null;
                            if (openSockets.TryGetValue(currentWebSocketToken, out stream) && stream != null) stream.Write(data, 0, data.Length);
                        }
                        else
                        {
                            foreach (var stream in openSockets.Values)
                                if (stream != null) stream.Write(data, 0, data.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"Error sending tcp data: {ex.Message}");
                    }
                }
                finally { Monitor.Exit(openSockets); }
            }

        }

        private async Task AcceptClient()
        {
            if (listener == null) return;

            try
            {
                TcpClient tcpClient = await listener.AcceptTcpClientAsync();
                // The connection is handled on its own task without awaiting, so the loop returns
                // to accepting at once. Errors inside that task are logged there.
                _ = Task.Run(() => ProcessTcpClientAsync(tcpClient));
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"Error accepting incoming WebSocket connection: {ex.Message}");
            }
        }
        private async Task ProcessTcpClientAsync(TcpClient tcpClient)
        {
            if (tcpClient == null) return;
            if (tcpClient.Client == null) return;

            CancellationTokenSource cancellationSource = new CancellationTokenSource();

            EndPoint ep = tcpClient.Client.RemoteEndPoint;
            // Stays 1 if the first read is not exactly four bytes, in which case the connection is
            // refused before the value is used.
            int index = 1;
            NetworkStream registeredStream = null;
            bool accepted = false;

            try
            {
                if (disposed) return;



                EngineLogger.AddLog(GalvoRo.ENUM_LogType.MESSAGE, $"Tcp connection opened from {ep.ToString()}");

                NetworkStream stream = tcpClient.GetStream();

                var bytes = new Byte[512];
                // The token must arrive alone in the first read. Exactly 4 bytes are accepted;
                // anything else, such as 8 bytes from two merged writes, refuses the connection.
                int bytesRead = await stream.ReadAsync(bytes, 0, bytes.Length);
                if (bytesRead == sizeof(int))
                {
                    index = BitConverter.ToInt32(bytes, 0);

                    CancelEventArgs e = new CancelEventArgs();

                    // Handlers set e.Cancel to refuse the client; with no handler attached, the
                    // connection is accepted.
                    ClientConnecting?.Invoke(ep, index, e);

                    if (e.Cancel)
                    {
                        EngineLogger.AddLog(GalvoRo.ENUM_LogType.MESSAGE, $"{ep} connection refused: not logged");
                        return;
                    }
                    // Tells the finally block that this connection may own a table entry to
                    // remove.
                    accepted = true;


                    // lets echo the client token as response as an affirmation
                    bytes = BitConverter.GetBytes(index);
                    // Echoing the token completes the handshake that OxygenTcpClient.ConnectAsync
                    // waits for.
                    await stream.WriteAsync(bytes, 0, bytes.Length);
                }
                else
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.MESSAGE, $"{ep} connection refused: token is null or empty");
                    return;
                }

                // Registering under the lock keeps Send from iterating the table while it changes.
                // If the lock is not taken within 1000 ms, the client is dropped and closed in
                // finally.
                if (Monitor.TryEnter(openSockets, 1000))
                {
                    try
                    {
                        if (!openSockets.ContainsKey(index)) openSockets.Add(index, stream);
                        else openSockets[index] = stream;
                        registeredStream = stream;
                        // The handler runs while the lock is held, with this token set so Send
                        // addresses only the new client; finally resets it to -1.
                        currentWebSocketToken = index;
                        ClientConnected?.Invoke(ep, index, true);
                    }
                    finally
                    {
                        currentWebSocketToken = -1;
                        Monitor.Exit(openSockets);
                    }
                }
                else
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"{ep} connection dropped: socket table busy");
                    return;
                }


                EngineLogger.AddLog(GalvoRo.ENUM_LogType.TRACE, $"Tcp response sent. Stream ready.");


                // Returns when the peer closes or ClientPacketReceived cancels; read errors
                // propagate to the catches below.
                await ManageSocketRequests(tcpClient, ep, index, cancellationSource.Token);



                EngineLogger.AddLog(GalvoRo.ENUM_LogType.MESSAGE, $"Tcp connection closed gracefully");
            }
            catch (ObjectDisposedException) { }
            catch (IOException)
            {
                // A read failing with IOException means the peer dropped the connection.
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.MESSAGE, $"Tcp connection closed forcefully");
            }
            catch (System.Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, ex.ToString());
            }
            finally
            {
                try
                {
                    if (accepted && Monitor.TryEnter(openSockets, 1000))
                    {
                        try
                        {
                            NetworkStream current;
                            // The entry is removed only if it is missing or still holds this
                            // connection's stream. A newer connection with the same token keeps
                            // its entry and gets no disconnect event. Example: token 7 connects
                            // twice, and when the first connection closes, the second one's stream
                            // remains.
                            if (!openSockets.TryGetValue(index, out current) || current == registeredStream)
                            {
                                openSockets.Remove(index);
                                ClientConnected?.Invoke(ep, index, false);
                            }
                        }
                        finally
                        {
                            Monitor.Exit(openSockets);
                        }
                    }

                    tcpClient.Client.Close();
                    tcpClient.Close();
                    cancellationSource.Cancel();
                }
                catch (System.Exception ex)
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"Failed to close TCP connection: {ex}");
                }
            }
        }

        private async Task ManageSocketRequests(TcpClient client, EndPoint ep, int index, CancellationToken token)
        {
            Byte[] buffer = new Byte[BUFFER_SIZE];

            while (true)
            {
                if (client == null) break;
                if (!client.Connected) break;

                // The 1 ms delay keeps the polling loop from spinning.
                await Task.Delay(1);

                if (client.Available == 0)
                {
                    // A read-mode Poll that is true while nothing is available means the peer has
                    // closed, which ends the loop; otherwise the loop waits again.
                    if (client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0) break;
                    continue;
                }

                var stream = client.GetStream();
                int len = await stream.ReadAsync(buffer, 0, BUFFER_SIZE);
                // A zero-byte read does not end the loop; the Poll check on the next pass does.
                if (len <= 0) continue;

                if (len > BUFFER_SIZE)
                {
                    client.Close();
                    break;
                }

                CancelEventArgs e = new CancelEventArgs();
                // Raised once per chunk read, before parsing. A cancel closes the connection
                // without parsing the chunk.
                if (ClientPacketReceived != null) ClientPacketReceived(ep, index, e);

                if (e.Cancel)
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.MESSAGE, $"Client tcp token expired. Client: {ep} Token: {index}");
                    break;
                }



                Byte[] data = buffer;
                List<OxygenPacket> packets = null;
                try
                {
                    // A parse error drops only this chunk, and the connection keeps reading.
                    packets = ParseReceivedData(data, len);
                }
                catch (Exception ex)
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"OxygenTcpServerCommunication error: {ex.Message}. Command: {BitConverter.ToString(data)}");
                    continue;
                }

                if (packets == null) continue;

                // Uses the same category split as the client: SurfaceVolume through Solenoid go to
                // the surface queue and the rest to audio.
                foreach (var packet in packets)
                    if ((int)packet.Category >= (int)OxygenProtocolCategory.SurfaceVolume && (int)packet.Category <= ((int)OxygenProtocolCategory.Solenoid))
                        SurfaceInputQueue.Enqueue(packet);
                    else
                        AudioInputQueue.Enqueue(packet);

            }
        }

    }
}
