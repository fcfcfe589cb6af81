/*
 * Runs a WebSocket server on a TcpListener and accepts one TCP client per loop iteration, handling
 * each client in its own task. A client is accepted only with a non-negative integer token, and
 * the ClientConnecting event can still refuse it; accepted sockets are kept in openSockets keyed
 * by token, and a newer connection with the same token replaces the older one. Each client's read
 * loop collects complete messages, lets ClientPacketReceived end the session, parses them and
 * sorts them into the surface or audio queue. The dictionary itself is the lock object, taken with
 * a one-second timeout, for registration, removal and Send.
 */
using GalvoRo;
using Ninja.WebSockets;
using OxygenProxy.Logger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Communication
{
    public class OxygenWSServerCommunication : AbstractOxygenCommunication, IOxygenServerCommunication
    {
        /// <summary>
        /// Created by Start; Dispose closes it, which ends a pending accept.
        /// </summary>
        TcpListener listener;
        private readonly IWebSocketServerFactory webSocketServerFactory;
        /// <summary>
        /// Largest incoming message, in bytes, for each client.
        /// </summary>
        const int BUFFER_SIZE = 8192;

        /// <summary>
        /// One socket per token, guarded by locking on the dictionary itself.
        /// </summary>
        Dictionary<int, WebSocket> openSockets;

        public event ClientConnectingDelegate ClientConnecting;
        public event ClientStateChangeDelegate ClientConnected;
        public event ClientActivityDelegate ClientPacketReceived;

        public override ConcurrentQueue<OxygenPacket> AudioInputQueue { get; protected set; }

        public override ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; protected set; }

        private int port = 26000;
        private IPAddress address = IPAddress.Any;
        
        bool disposed = false;

        public override string EndPoint => listener?.LocalEndpoint?.ToString();

        /// <summary>
        /// -1 means Send goes to every client; another value is set only while ClientConnected runs
        /// for a new client.
        /// </summary>
        int currentWebSocketToken = -1;

        public int ConnectedClientsCount
        {
            get
            {
                // The count is read without taking the dictionary lock.
                if (openSockets == null) return 0;
                return openSockets.Count;
            }
        }

        public OxygenWSServerCommunication()
        {
            Interval = 1;
            ThreadName = "OxygenWSServerCommunication";

            webSocketServerFactory = new WebSocketServerFactory();
            openSockets = new Dictionary<int, WebSocket>();
        }

        /// <summary>
        /// Server that listens on the given address only (port 26000 unless another is given).
        /// </summary>
        public OxygenWSServerCommunication(IPAddress address, int port = 26000) : this()
        {
            this.address = address;
            this.port = port;
        }

        public override void Dispose()
        {
            // Repeated calls do nothing; the flag also stops new accepts and turns away new
            // clients.
            if (disposed) return;
            disposed = true;
            try
            {
                if (listener != null)
                {
                    if (listener.Server != null)
                    {
                        // Closing the listening socket makes a pending accept fail, and
                        // AcceptClient logs that failure.
                        listener.Server.Close();
                    }
                    listener.Stop();
                }
            }
            catch { }

            Stop();
        }

        public override bool Reinitialize()
        {
            // Does nothing and always reports success.
            return true;
        }

        public override void Start()
        {
            
            try
            {
                listener = new TcpListener(address, port);
                listener.Start();
            }
            catch (Exception e)
            {
                // If the port cannot be opened the loop is never started.
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, "Error starting web socket server: " + e.Message);
                return;
            }
            Start(null);
        }

        protected override async Task ExecuteDoWork()
        {
            if (disposed) return;
            // Waits for one client per iteration, so the loop rate follows incoming connections.
            await AcceptClient();
        }

        protected override void Send(byte[] data, bool log)
        {
            // Quick exit before taking the lock; the count is read again under the lock.
            if (openSockets.Count == 0) return;

            if(System.Threading.Monitor.TryEnter(openSockets, 1000))
            {
                try
                {
                    // Monitor locks are reentrant, so a ClientConnected handler that calls Send on
                    // the same thread sends only to the new client, while other threads wait for
                    // the lock.
                    if (currentWebSocketToken >= 0)
                    {
                        // The client may have disconnected in the meanwhile, so we need to try to get it
                        // and in the affirmative, send data
                        WebSocket webSocket = null;
                        if(openSockets.TryGetValue(currentWebSocketToken, out webSocket) && webSocket != null)
                        {
                            ArraySegment<Byte> buffer = new ArraySegment<Byte>(data);
                            // SendAsync is not awaited, and any exception thrown while starting a
                            // send is swallowed.
                            webSocket.SendAsync(buffer, WebSocketMessageType.Binary, true, default(CancellationToken));
                        }
                    }
                    else
                    {
                        foreach (WebSocket webSocket in openSockets.Values)
                        {
                            ArraySegment<Byte> buffer = new ArraySegment<Byte>(data);
                            webSocket.SendAsync(buffer, WebSocketMessageType.Binary, true, default(CancellationToken));
                        }
                    }
                }
                catch { }
                finally
                {
                    System.Threading.Monitor.Exit(openSockets);
                }
            }
        }      

        /// <summary>
        /// The accepted client is handed to a separate task so the loop can accept the next
        /// connection.
        /// </summary>
        private async Task AcceptClient()
        {
            if (listener == null) return;
            try
            {
                TcpClient tcpClient = await listener.AcceptTcpClientAsync();

                // Each client is processed in its own task
                Task.Run(() => ProcessTcpClientAsync(tcpClient));
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, "Error accepting incoming WebSocket connection: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the HTTP upgrade request, checks the token, registers the socket and runs the read
        /// loop until the client leaves; the finally block removes the registration and closes the
        /// TCP connection.
        /// </summary>
        private async Task ProcessTcpClientAsync(TcpClient tcpClient)
        {
            if (tcpClient == null) return;
            if(tcpClient.Client == null) return;

            CancellationTokenSource closeStream = new CancellationTokenSource();

            EndPoint ep = tcpClient.Client.RemoteEndPoint;
            int index = -1;
            WebSocket registeredSocket = null;
            bool accepted = false;
            try
            {
                if (disposed) return;

                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, "WebSocket connection opened from " + ep.ToString());

                #region Handshake
                Stream stream = tcpClient.GetStream();
                WebSocketHttpContext context = await webSocketServerFactory.ReadHttpHeaderFromStreamAsync(stream);
                if (context.IsWebSocketRequest)
                {
                    // A token such as "abc" or "-3" is refused, and the connection is closed in
                    // the finally block.
                    if (string.IsNullOrEmpty(context.Token) || !int.TryParse(context.Token, out index) || index < 0)
                    {
                        EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, string.Format("{0} connection refused: token is null or empty", ep));
                        return;
                    }
                    // A listener can refuse the connection via the ClientConnecting event
                    CancelEventArgs cancelArgs = new CancelEventArgs();
                    ClientConnecting?.Invoke(ep, index, cancelArgs);
                    if (cancelArgs.Cancel)
                    {
                        EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, string.Format("{0} connection refused: not logged", ep));
                        return;
                    }
                    // From here on the finally block may remove a registration and raise
                    // ClientConnected with false.
                    accepted = true;

                    WebSocketServerOptions options = new WebSocketServerOptions()
                    {
                        KeepAliveInterval = TimeSpan.FromSeconds(0),
                    };
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_VERBOSE, "Http header has requested an upgrade to Web Socket protocol. Negotiating Web Socket handshake");
                    WebSocket webSocket = await webSocketServerFactory.AcceptWebSocketAsync(context, options);
                    if (System.Threading.Monitor.TryEnter(openSockets, 1000))
                    {
                        try
                        {
                            // A repeated token replaces the older socket, whose own task later
                            // finds it no longer owns the entry.
                            if (!openSockets.ContainsKey(index))
                                openSockets.Add(index, webSocket);
                            else openSockets[index] = webSocket;
                            registeredSocket = webSocket;
                            // Narrows Send to the new client only while ClientConnected runs, and
                            // the finally block restores -1.
                            currentWebSocketToken = index;
                            ClientConnected?.Invoke(ep, index, true);
                        }
                        finally
                        {
                            currentWebSocketToken = -1;
                            System.Threading.Monitor.Exit(openSockets);
                        }
                    }
                    else
                    {
                        EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, string.Format("{0} connection dropped: socket table busy", ep));
                        // If the lock is not taken within one second the upgraded socket is
                        // abandoned and the connection is closed.
                        return;
                    }
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_VERBOSE, "Web Socket handshake response sent. Stream ready.");
                #endregion

                    await ManageWebSocketRequestAsync(webSocket, ep, index, closeStream.Token);
                }
                else
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_VERBOSE, "Http header contains no web socket upgrade request. Ignoring");
                }

                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, "WebSocket connection closed gracefully");
            }
            catch (ObjectDisposedException)
            {
                // Pass, nothing to do
            }
            catch (IOException)
            {
                // The remote client has closed the connection
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, "WebSocket connection closed forcefully");
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, ex.ToString());
            }
            finally
            {
                try
                {
                    if (System.Threading.Monitor.TryEnter(openSockets, 1000))
                    {
                        try
                        {
                            WebSocket current;
                            // The entry is removed only if it is missing or still holds this
                            // task's socket, so a replaced connection does not remove its
                            // successor or raise a disconnect for it. For example, if token 5
                            // reconnects, the old task sees the new socket under 5 and leaves it.
                            if (accepted && (!openSockets.TryGetValue(index, out current) || current == registeredSocket))
                            {
                                openSockets.Remove(index);
                                ClientConnected?.Invoke(ep, index, false);
                            }
                        }
                        finally
                        {
                            System.Threading.Monitor.Exit(openSockets);
                        }
                    }
                    // The TCP connection is closed even if the lock was not taken.
                    tcpClient.Client.Close();
                    tcpClient.Close();
                    // Abort the request processing
                    closeStream.Cancel();
                }
                catch (Exception ex)
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, string.Format("Failed to close TCP connection: {0}", ex));
                }
            }
        }

        /// <summary>
        /// Fills one 8 KB buffer across fragments, passing each receive only the space left, and
        /// handles a message once EndOfMessage arrives.
        /// </summary>
        private async Task ManageWebSocketRequestAsync(WebSocket webSocket, EndPoint ep, int index, CancellationToken token)
        {
            ArraySegment<byte> buffer = new ArraySegment<byte>(new Byte[BUFFER_SIZE]);
            int received = 0;

            while (true)
            {
                WebSocketReceiveResult result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer.Array, received, BUFFER_SIZE - received), token);

                if (result.MessageType == WebSocketMessageType.Close)
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, string.Format("Client initiated close. Status: {0} Description: {1}", result.CloseStatus, result.CloseStatusDescription));
                    break;
                }

                received += result.Count;
                // For example, fragments of 4000, 3000 and 1192 bytes without an end flag fill all
                // 8192 bytes, so the client is closed with MessageTooBig; a message of exactly
                // 8192 bytes that ends on its last fragment is still accepted.
                if (!result.EndOfMessage && received >= BUFFER_SIZE)
                {
                    await webSocket.CloseAsync(
                        WebSocketCloseStatus.MessageTooBig,
                        string.Format("Web socket frame cannot exceed buffer size of {0:#,##0} bytes. Send multiple frames instead.", BUFFER_SIZE),
                        token);
                    break;
                }

                if (!result.EndOfMessage) continue;

                CancelEventArgs e = new CancelEventArgs();
                // A listener can set Cancel to end the session before the message is parsed.
                ClientPacketReceived?.Invoke(ep, index, e);
                if (e.Cancel)
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, string.Format("Client websocket token expired. Client: {0} Token: {1}", ep, index));
                    break;
                }

                byte[] data = new byte[received];
                Array.Copy(buffer.Array, data, received);
                // Reset before parsing, so a bad message is skipped and the next one starts at the
                // buffer's start.
                received = 0;
                OxygenPacket packet;
                try
                {
                    packet = ParseReceivedData(data);
                }
                catch (Exception e2)
                {
                    EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, "OxygenWSServerCommunication error: " + e2.Message + ". Command: " + BitConverter.ToString(data));
                    continue;
                }

                // Categories from surface_button to surface_other, by enum order, go to the
                // surface queue, and all others go to the audio queue.
                if(packet.Category >= OxygenProtocolCategory.surface_button && packet.Category <= OxygenProtocolCategory.surface_other)
                    SurfaceInputQueue.Enqueue(packet);
                else AudioInputQueue.Enqueue(packet);
            }
        }
        
    }
}
