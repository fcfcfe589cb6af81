/*
 * Stands in for the engine's peers in tests: three UDP sockets on free loopback ports play the
 * bridge and the LCD and HDMI renderers, each served by its own background thread. Settings gives
 * the engine these endpoints and picks the engine's own endpoint, which every packet from this
 * peer goes to, so it must run before Press, SendEvent or any answer. All traffic from the engine
 * is queued in Received or DisplayMessages. Tests poll those queues with WaitFor and
 * WaitForDisplay, and empty them with Clear between steps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Oxygen.Tests.Engine.Dsp;
using OxygenEngine;

namespace Oxygen.Tests.Engine.Start
{
    /// <summary>
    /// Loopback peer of a started engine: the bridge (status and version answers for a product family,
    /// the surface events a test sends) and the two display renderers (layout ready and display active answers). Config 1 reports
    /// the Dante variant (1000D/2000D Dante, 3000+ Digital with its Dante modules), 0 the USB / XLR one.
    /// </summary>
    public class StartPeer : IDisposable
    {
        private const byte Read = 1, Response = 4, Info = 0x01, MultiData = 0x14, SpecialValues = 0x09, Gui = 0xF0;

        /// <summary>
        /// Port 0 lets the OS pick a free port, and Settings reads the chosen one back from
        /// LocalEndPoint. Renderer answers also leave through this socket, so the engine sees them
        /// coming from the bridge.
        /// </summary>
        private readonly UdpClient bridge = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly UdpClient lcd = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly UdpClient hdmi = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly List<Thread> threads = new List<Thread>();
        private readonly int targetId;
        private readonly int boards;
        private readonly int config;
        private volatile bool running = true;
        private IPEndPoint engine;

        public StartPeer(string family, int config = 0)
        {
            this.config = config;
            // Only "3000D" and "3000+" are mapped explicitly, so every other family string,
            // "1000D" and "2000D" included, gets target id 2. For boards, "3000+" gives 4, "2000D"
            // gives 2 and anything else gives 1.
            this.targetId = family == "3000D" ? 1 : family == "3000+" ? 3 : 2;
            this.boards = family == "3000+" ? 4 : family == "2000D" ? 2 : 1;
            foreach (UdpClient socket in new[] { this.bridge, this.lcd, this.hdmi })
                socket.Client.ReceiveTimeout = 200;

            this.Start(this.BridgeLoop);
            this.Start(() => this.RendererLoop(this.lcd, 160));
            this.Start(() => this.RendererLoop(this.hdmi, 161));
        }

        /// <summary>
        /// Holds every packet parsed on the bridge socket, reads and non-reads alike, in arrival
        /// order. Only Clear removes them.
        /// </summary>
        public ConcurrentQueue<WirePacket> Received { get; } = new ConcurrentQueue<WirePacket>();

        public ConcurrentQueue<string> DisplayMessages { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Words of the GPIO/telephone/Bluetooth status (multi_data fn 5) the bridge answers; unanswered while null
        /// </summary>
        public int[] GpioWords { get; set; }

        /// <summary>
        /// Settings of an engine that talks to this peer, with its folders under root
        /// </summary>
        public ProgramSettings Settings(string family, string root)
        {
            // The engine endpoint is chosen here rather than in the constructor, so each call
            // picks a new one and later sends go to the latest.
            this.engine = BridgePeer.FreeLoopbackEndPoint();
            return new ProgramSettings()
            {
                Family = family,
                Bridge = (IPEndPoint)this.bridge.Client.LocalEndPoint,
                Local = this.engine,
                LcdRenderer = (IPEndPoint)this.lcd.Client.LocalEndPoint,
                HdmiRenderer = (IPEndPoint)this.hdmi.Client.LocalEndPoint,
                Easy = false,
                RemoteWsPort = FreeTcpPort(),
                RemoteTcpPort = FreeTcpPort(),
                SettingsFolder = Path.Combine(root, "settings"),
                SnapshotsFolder = Path.Combine(root, "snapshots"),
                TemplatesFolder = Path.Combine(root, "templates"),
                LogsFolder = Path.Combine(root, "logs")
            };
        }

        private static int FreeTcpPort()
        {
            // Binding port 0 and stopping at once yields a port the OS has just handed out,
            // released again so the engine can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// A surface button pressed and released, as the hardware sends it
        /// </summary>
        public void Press(byte category, int index, int function)
        {
            this.SendEvent(category, index, function, 1, 1);
            this.SendEvent(category, index, function, 1, 2);
        }

        public void SendEvent(byte category, int index, int function, byte type, int value)
        {
            this.Send(new WirePacket { Command = 0, Category = category, Index = (short)index, Function = (short)function, Type = type, Data = new List<int> { value } });
        }

        public WirePacket WaitFor(Func<WirePacket, bool> match, int timeoutMs = 3000)
        {
            // Polls without dequeuing, so a packet matched once still matches later calls until
            // Clear runs. Returns null after the timeout.
            return WaitUntil(() => this.Received.FirstOrDefault(match), timeoutMs);
        }

        public string WaitForDisplay(Func<string, bool> match, int timeoutMs = 3000)
        {
            return WaitUntil(() => this.DisplayMessages.FirstOrDefault(match), timeoutMs);
        }

        public void Clear()
        {
            WirePacket p;
            while (this.Received.TryDequeue(out p)) { }
            string s;
            while (this.DisplayMessages.TryDequeue(out s)) { }
        }

        /// <summary>
        /// The class constraint lets null mean "not yet". The probe runs at least once, then every
        /// 20 ms until it yields non-null or timeoutMs passes, and the last result, possibly null,
        /// is returned.
        /// </summary>
        public static T WaitUntil<T>(Func<T> probe, int timeoutMs = 5000) where T : class
        {
            Stopwatch sw = Stopwatch.StartNew();
            T value;
            while ((value = probe()) == null && sw.ElapsedMilliseconds < timeoutMs)
                Thread.Sleep(20);
            return value;
        }

        private void Start(ThreadStart loop)
        {
            Thread t = new Thread(loop) { IsBackground = true };
            this.threads.Add(t);
            t.Start();
        }

        private void Send(WirePacket p)
        {
            byte[] bytes = p.ToBytes();
            this.bridge.Send(bytes, bytes.Length, this.engine);
        }

        private void BridgeLoop()
        {
            while (this.running)
            {
                byte[] data = this.Receive(this.bridge);
                if (data == null)
                    continue;

                WirePacket p = WirePacket.Parse(data);
                this.Received.Enqueue(p);
                if (p.Command != Read)
                    continue;

                // The Info fn 6 answer carries eight values, with the target id first and the
                // board count fourth.
                if (p.Category == Info && p.Function == 6)
                    this.Send(new WirePacket { Command = Response, Category = Info, Function = 6, Data = new List<int> { this.targetId, 1, 0, this.boards, 1, 1, 0, 0 } });
                else if (p.Category == MultiData && p.Function == 15)
                {
                    // Packs one word with 2 in the top byte, 1 in the next, the target id in bits
                    // 8 to 15, the board count shifted left by 2 and config in the low bits. For
                    // "3000+" with config 1 this is 0x02000000 | 0x10000 | 0x300 | 0x10 | 1 =
                    // 0x02010311. Sixteen words of 1 << 24 follow, then the flags word, 18 words
                    // in all.
                    List<int> words = new List<int> { (2 << 24) | (1 << 16) | (this.targetId << 8) | (this.boards << 2) | this.config };
                    words.AddRange(Enumerable.Repeat(1 << 24, 16));
                    // 0x01 | 0x02 | 0x1E0 gives 0x1E3, and config 1 adds 0x0C to make 0x1EF.
                    words.Add(0x01 | 0x02 | (0x0F << 5) | (this.config == 1 ? 0x04 | 0x08 : 0));
                    this.Send(new WirePacket { Command = Response, Category = MultiData, Function = 15, Type = SpecialValues, Data = words });
                }
                else if (p.Category == MultiData && p.Function == 5 && this.GpioWords != null)
                    this.Send(new WirePacket { Command = Response, Category = MultiData, Function = 5, Type = SpecialValues, Data = this.GpioWords.ToList() });
            }
        }

        /// <summary>
        /// Queues each datagram as text. For any datagram containing SCREEN_LAYOUT, it answers over
        /// the bridge socket with two Gui packets tagged with this renderer's subfunction (160 for
        /// LCD, 161 for HDMI): function 0x11 with no data, then 0x10 carrying 1.
        /// </summary>
        private void RendererLoop(UdpClient socket, short subfunction)
        {
            while (this.running)
            {
                byte[] data = this.Receive(socket);
                if (data == null)
                    continue;

                string json = Encoding.UTF8.GetString(data);
                this.DisplayMessages.Enqueue(json);
                if (json.Contains("SCREEN_LAYOUT"))
                {
                    this.Send(new WirePacket { Command = Response, Category = Gui, Function = 0x11, Subfunction = subfunction });
                    this.Send(new WirePacket { Command = Response, Category = Gui, Function = 0x10, Subfunction = subfunction, Data = new List<int> { 1 } });
                }
            }
        }

        /// <summary>
        /// Returns null on a receive timeout or socket error, and after Dispose has closed the
        /// socket. The loops treat all three as "nothing arrived" and go back to checking running.
        /// </summary>
        private byte[] Receive(UdpClient socket)
        {
            try
            {
                IPEndPoint from = null;
                return socket.Receive(ref from);
            }
            catch (SocketException)
            {
                return null;
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            // Running is cleared before the sockets close, so a loop woken by the close leaves
            // instead of receiving again. Each thread then gets up to a second to finish.
            this.running = false;
            foreach (UdpClient socket in new[] { this.bridge, this.lcd, this.hdmi })
                socket.Close();
            foreach (Thread t in this.threads)
                t.Join(1000);
        }
    }
}
