using GalvoRo;
using Ninja.WebSockets;
using OxygenProxy.Logger;
using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Communication
{
    public class OxygenWSClientCommunication : AbstractOxygenCommunication, IOxygenClientCommunication
    {
        /// <summary>
        /// Largest message accepted; anything larger ends the current read.
        /// </summary>
        const int BUFFER_SIZE = 1024 * 1024;  // 1MB
        /// <summary>
        /// Token sent to the server in the connection header.
        /// </summary>
        int index = -1;
        int port = 26000;
        Uri uri = null;

        WebSocket socket = null;

        public override string EndPoint => uri?.ToString();
        /// <summary>
        /// A missing socket or one in state None reads as Idle, Open as Open, and every other state
        /// as Closed.
        /// </summary>
        public override SocketStatus Status
        {
            get
            {
                if (socket == null) return SocketStatus.Idle;
                if (socket.State == WebSocketState.None) return SocketStatus.Idle;
                if (socket.State == WebSocketState.Open) return SocketStatus.Open;
                return SocketStatus.Closed;
            }
        }

        public ClientStats Stats { get; private set; }

        public override ConcurrentQueue<OxygenPacket> AudioInputQueue { get; protected set; }

        public override ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; protected set; }

        public OxygenWSClientCommunication(string serverIp, int token, int serverPort = 26000)
        {
            index = token;
            port = serverPort;

            Interval = 1;
            UseDiagnostics = true;
            ThreadName = "OxygenWebSocketClientCommunication";
            uri = new Uri(string.Format("ws://{0}:{1}/", serverIp, port));
        }

        public override void Start()
        {
            Start(null);
        }

        /// <summary>
        /// Start only restarts the loop, while the socket is created later in ExecuteDoWork, so the
        /// result reflects whether a socket exists at the moment of the check.
        /// </summary>
        public override bool Reinitialize()
        {
            Dispose();
            Start();
            if(socket == null) return false;
            return true;
        }

        public override void Dispose()
        {
            // The loop is stopped before the socket is closed.
            Stop();

             
            if(socket != null)
            {
                var closeTask = socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "CLOSE", default(System.Threading.CancellationToken));
                var startWait = MonotonicClock.UtcNow;
                // Polls every 100 ms and gives up once more than two seconds have passed, then
                // disposes the socket whether the close finished or not.
                while(true)
                {
                    SystemHelper.Sleep(100);
                    if(closeTask.IsCompleted)
                        break;
                    var elapsedTime = MonotonicClock.UtcNow - startWait;
                    if(elapsedTime.TotalSeconds > 2) // 2S Elapsed then break
                        break;
                }
                Stats = null;
                socket.Dispose();
                socket = null;
            }
        }

        /// <summary>
        /// Any connection exception is swallowed, leaving socket null; a socket that is not Open
        /// after connecting is disposed as well, so afterwards socket is either null or Open.
        /// </summary>
        private async Task Connect()
        {
            if (uri == null) return;
            WebSocketClientFactory factory = new WebSocketClientFactory();

            EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, string.Format("Connecting to {0}", uri));
            try
            {
                // Keep-alive every five seconds, with Nagle batching turned off.
                WebSocketClientOptions options = new WebSocketClientOptions() {
                    KeepAliveInterval = TimeSpan.FromSeconds(5),
                    NoDelay = true
                };
                // The token is sent as a decimal string under the header name given by
                // HttpHelper.TaltavioTokenKey.
                options.AdditionalHttpHeaders.Add(HttpHelper.TaltavioTokenKey, index.ToString());

                socket = await factory.ConnectAsync(uri, options);

                Stats = new ClientStats();
            }
            catch
            {

            }
            if (socket != null && socket.State != WebSocketState.Open)
            {
                Stats = null;
                socket.Dispose();
                socket = null;
            }

            if (socket == null)
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, string.Format("Connection to {0} failed", uri));
            else EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_INFO, string.Format("Connection to {0} succeeded", uri));
        }

        long nPackets = 0;
        long totalCount = 0;
        double utcPackets = 0;
        /// <summary>
        /// One call handles at most one message; on connect failure it sleeps five seconds so
        /// retries run roughly every five seconds.
        /// </summary>
        protected override async Task ExecuteDoWork()
        {
            if (socket == null)
            {
                await Connect();

                if (socket == null || (socket != null && socket.State != WebSocketState.Open))
                {
                    SystemHelper.Sleep(5000);
                    return;
                }
            }

            if (socket == null || socket.State != WebSocketState.Open) return;

            // Frames are read through a 64 KB buffer and copied into a growing array that holds
            // the full message.
            var buffer = WebSocket.CreateClientBuffer(64 * 1024, 64 * 1024);
            byte[] received = new byte[buffer.Array.Length];
            int receivedCount = 0;
            try
            {
                WebSocketReceiveResult result;
                while (true)
                {
                    result = await socket.ReceiveAsync(buffer, default(System.Threading.CancellationToken));
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, string.Format("Client initiated close. Status: {0} Description: {1}", result.CloseStatus, result.CloseStatusDescription));
                        return;
                    }
                    // Reaching more than 1 MB ends the read for this call and the partial message
                    // is dropped.
                    if (receivedCount + result.Count > BUFFER_SIZE)
                    {
                        EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, string.Format("Web socket frame cannot exceed buffer size of {0:#,##0} bytes. Send multiple frames instead.", BUFFER_SIZE));
                        return;
                    }
                    // Growth doubles the array, but never beyond 1 MB and never below what is
                    // needed; for example, a 64 KB array holding 60 KB plus a 10 KB frame becomes
                    // min(max(128 KB, 70 KB), 1 MB) = 128 KB.
                    if (receivedCount + result.Count > received.Length)
                        Array.Resize(ref received, Math.Min(Math.Max(received.Length * 2, receivedCount + result.Count), BUFFER_SIZE));
                    Array.Copy(buffer.Array, buffer.Offset, received, receivedCount, result.Count);
                    receivedCount += result.Count;
                    if (result.EndOfMessage)
                        break;
                }
                // Byte total since the last statistics snapshot.
                totalCount += receivedCount;
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, "OxygenWebSocketClientCommunication error: " + e.Message);
                return;
            }

            byte[] data = received;
            OxygenPacket packet;
            try {
                packet = ParseReceivedData(data);
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, "OxygenWebSocketClientCommunication error: " + e.Message + ". Command: " + BitConverter.ToString(data));
                return;
            }


            nPackets++;
            // OLE Automation dates count days, and 0.0000115740... is 1/86400 of a day, so the
            // snapshot is taken once more than one second has passed.
            if (DateTime.UtcNow.ToOADate() - utcPackets > 0.00001157407407407407d * 1)
            {
                utcPackets = DateTime.UtcNow.ToOADate();
                // Connect sets Stats, but Dispose clears it, so it is created again if missing.
                if(Stats == null) Stats = new ClientStats();
                Stats.TimeStamp = DateTime.Now;
                Stats.TotalPacketPerSecond = nPackets;
                Stats.TotalRecvBytesPerSecond = totalCount;
                Stats.TotalTaskMsecElapsedPerSecond = stopWatch.TotalMillesecondElapsed;
                Stats.AvgTaskMsecElapsedPerSecond = stopWatch.AverageMillisecondElapsed;
                Stats.TotalTaskIterationsPerSecond = stopWatch.TotalIterations;
                // Counters restart so every snapshot covers only the time since the previous one.
                stopWatch.ResetCounters();
                nPackets = 0;
                totalCount = 0;
            }
            
            

            // Categories from surface_button to surface_other, by enum order, go to the surface
            // queue, and everything else goes to the audio queue.
            if(packet.Category >= OxygenProtocolCategory.surface_button && packet.Category <= OxygenProtocolCategory.surface_other)
                SurfaceInputQueue.Enqueue(packet);
            else AudioInputQueue.Enqueue(packet);
             
        }

        readonly object sendLock = new object();

        /// <summary>
        /// Nothing is sent unless the socket is Open; failures are logged, and logging of the data
        /// happens even after a failed send.
        /// </summary>
        protected override void Send(byte[] data, bool log)
        {
            if (socket == null) return;
            if (socket.State != WebSocketState.Open) return;
             
            
            try
            {
                ArraySegment<Byte> buffer = new ArraySegment<Byte>(data);
                // The lock lets only one send run on the socket at a time, and the caller blocks
                // until that send finishes.
                lock (sendLock)
                {
                    socket.SendAsync(buffer, WebSocketMessageType.Binary, true, default(System.Threading.CancellationToken)).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_ERROR, "OxygenWebSocketClientCommunication sent command exception: " + e.Message);
            }
            if (log)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.L_VERBOSE, "OxygenWebSocketClientCommunication sent command: " + BitConverter.ToString(data));
            }
        }
    }
}
