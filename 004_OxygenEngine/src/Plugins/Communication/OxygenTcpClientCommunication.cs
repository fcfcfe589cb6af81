/*
 * Runs the client side of the Oxygen TCP link on the base class's worker loop. Each iteration
 * either connects and performs the token handshake, or reads one chunk from the server. Received
 * bytes go to the base ParseReceivedData, and each resulting packet is routed by category into the
 * surface queue or the audio queue. Byte and packet counts are folded into Stats about once a
 * second. Send writes synchronously to the same socket, and Dispose stops the loop before
 * releasing the socket.
 */
using OxygenProxy.Logger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Communication
{
    public class OxygenTcpClientCommunication : AbstractOxygenCommunication, IOxygenClientCommunication
    {
        private const int BUFFER_SIZE = 8192;

        /// <summary>
        /// Sent to the server as the handshake token.
        /// </summary>
        private int index = -1;
        private int port = 26001;
        private string ip = string.Empty;
        OxygenTcpClient socket = null;
        private long nPackets = 0;
        private long totalCount = 0;
        /// <summary>
        /// OLE Automation date, in days, of the last Stats snapshot. Starting at 0 makes the first
        /// read take a snapshot.
        /// </summary>
        private double utcPackets = 0.0;
        /// <summary>
        /// Set when a connect attempt leaves no usable socket. Status then reports Closed until
        /// Start clears the flag.
        /// </summary>
        bool failedToConnect = false;

        public OxygenTcpClientCommunication(string serverIp, int token, int serverPort = 26001)
            : base()
        {
            index = token;
            port = serverPort;
            Interval = 1;
            UseDiagnostics = true;
            ThreadName = "OxygenTcpClientCommunication";
            ip = serverIp;
        }

        public override void Start()
        {
            failedToConnect = false;
            Start(null);
        }

        public override bool Reinitialize()
        {
            Dispose();
            Start();
            if (socket == null) return false;
            return true;
        }

        public override void Dispose()
        {
            Stop();
            Stats = null;

            // The loop may still drop a failed socket meanwhile: close the one taken here.
            OxygenTcpClient closing = socket;
            socket = null;
            if (closing != null)
            {
                closing.Close();
                closing.Dispose();
            }
        }

        public override ConcurrentQueue<OxygenPacket> AudioInputQueue { get; protected set; }
        public override ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; protected set; }

        public override string EndPoint
        {
            get { return ip?.ToString(); }
        }

        public override SocketStatus Status
        {
            get
            {
                // The failure flag takes priority over socket state, and after it a missing socket
                // reads as Idle.
                if (failedToConnect) return SocketStatus.Closed;
                if (socket == null) return SocketStatus.Idle;
                if (socket.Connected) return SocketStatus.Open;
                return SocketStatus.Closed;
            }
        }
        public ClientStats Stats { get; private set; }

        protected override async Task ExecuteDoWork()
        {
            if (socket == null)
            {
                // While there is no socket, every loop iteration tries to connect again. A failed
                // attempt returns before any read.
                await Connect();
                if (socket == null || (socket != null && !socket.Connected))
                {
                    failedToConnect = true;
                    return;
                }
            }

            await ReceiveData();
        }
        protected override void Send(byte[] data, bool log)
        {
            if (socket == null) return;
            if (!socket.Connected) return;

            try
            {
                var stream = socket.GetStream();
                // The write runs synchronously on the caller's thread. Errors are logged and the
                // data is dropped.
                if (stream != null) stream.Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"OxygenTcpClientCommunication sent command exception: {ex.Message}");
                return;
            }

            if (log) EngineLogger.AddLog(GalvoRo.ENUM_LogType.TRACE, $"OxygenTcpClientCommunication sent command: {BitConverter.ToString(data)}");
        }

        private async Task Connect()
        {
            if (string.IsNullOrEmpty(ip)) return;

            EngineLogger.AddLog(GalvoRo.ENUM_LogType.MESSAGE, $"Connecting to {ip}");

            try
            {
                var options = new OxygenTcpOptions(index);
                // This is 5000 ms. Through the stream's read timeout it also bounds how long
                // OxygenTcpClient waits for the handshake echo.
                options.ReceiveTimeout = (int)TimeSpan.FromSeconds(5).TotalMilliseconds;
                options.SendTimeout = (int)TimeSpan.FromSeconds(5).TotalMilliseconds;
                options.NoDelay = true;
                // The constructor connects synchronously. A refused connection throws and is
                // logged below, and socket stays null.
                socket = new OxygenTcpClient(ip, port);
                // The returned TcpClient is ignored. A failed handshake nulls the wrapper's inner
                // client, so socket.Connected is false and the check below drops the wrapper.
                await socket.ConnectAsync(options);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"Connection to {ip} exception: {ex.Message}");
            }


            if (socket != null && !socket.Connected)
            {
                socket.Dispose();
                socket = null;
            }

            // A fresh Stats object is created on every attempt, whether or not it succeeded.
            Stats = new ClientStats();

            if (socket == null) EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"Connection to {ip} failed");
            else EngineLogger.AddLog(GalvoRo.ENUM_LogType.MESSAGE, $"Connection to {ip} succeeded");
        }

        private async Task ReceiveData()
        {
            if (socket == null) return;
            if (!socket.Connected) return;

            Byte[] buffer = new Byte[BUFFER_SIZE];
            Int32 len = 0;

            try
            {
                var stream = socket.GetStream();
                // Each loop iteration does one read of at most 8192 bytes, and len is the count
                // passed to ParseReceivedData.
                len = await stream.ReadAsync(buffer, 0, BUFFER_SIZE);
                // Zero bytes means the server closed the stream, so the socket is closed.
                if (len <= 0)
                {
                    socket.Close();
                    return;
                }

                if (len > BUFFER_SIZE)
                {
                    socket.Close();
                    return;
                }

                totalCount += len;
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"OxygenTcpClientCommunication error: {e.Message}");
                return;
            }

            Byte[] data = buffer;

            List<OxygenPacket> packets = null;
            try
            {
                packets = ParseReceivedData(data, len);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, $"OxygenTcpClientCommunication error: {ex.Message}. Command: {BitConverter.ToString(data)}");
                return;
            }

            nPackets += packets != null ? packets.Count : 0;

            // 1/86400 of a day is one second. The check runs only when data arrives, so a snapshot
            // can span more than a second. Example: with a snapshot at 0 s and reads at 0.5 s and
            // 1.4 s, the 1.4 s read triggers a snapshot that holds both reads' bytes.
            if ((DateTime.UtcNow.ToOADate() - utcPackets) > 1.0 / 86400.0)
            {
                utcPackets = DateTime.UtcNow.ToOADate();
                if (Stats == null) Stats = new ClientStats();
                Stats.TimeStamp = DateTime.Now;
                Stats.TotalPacketPerSecond = nPackets;
                Stats.TotalRecvBytesPerSecond = totalCount;
                // The stopWatch counters are reset together with the local counters, so each
                // snapshot covers the same period.
                Stats.TotalTaskMsecElapsedPerSecond = stopWatch.TotalMillesecondElapsed;
                Stats.AvgTaskMsecElapsedPerSecond = stopWatch.AverageMillisecondElapsed;
                Stats.TotalTaskIterationsPerSecond = stopWatch.TotalIterations;
                stopWatch.ResetCounters();
                nPackets = 0;
                totalCount = 0;
            }

            if (packets == null) return;

            // Categories from SurfaceVolume through Solenoid, both ends included, go to the
            // surface queue; every other category goes to the audio queue.
            foreach (var packet in packets)
                if ((int)packet.Category >= (int)OxygenProtocolCategory.SurfaceVolume && (int)packet.Category <= ((int)OxygenProtocolCategory.Solenoid))
                    SurfaceInputQueue.Enqueue(packet);
                else
                    AudioInputQueue.Enqueue(packet);
        }
    }
}
