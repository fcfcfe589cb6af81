/*
 * Test helpers that speak the engine's bridge packet format over UDP. WirePacket decodes the fixed
 * header and data ints by byte offset, and encodes them back with the marker bytes and an XOR
 * checksum. BridgePeer runs a background receive loop that records every datagram as a WirePacket.
 * It answers three kinds of read request with values a test can change through its properties.
 * RecordingObserver keeps part of what the engine reports to its observer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Model.Status;
using OxygenEngine.Model.Streaming;
using OxygenEngine.Plugins.Engine.Interfaces;

namespace Oxygen.Tests.Engine.Dsp
{
    /// <summary>
    /// A packet as it travels on the bridge socket (16-byte header, then little-endian ints).
    /// </summary>
    public class WirePacket
    {
        public byte Command;
        public byte Category;
        public short Index;
        public short Function;
        public short Subfunction;
        public byte Type;
        public List<int> Data = new List<int>();

        /// <summary>
        /// Bytes 0 to 5 hold the marker and checksum and are not checked here; byte 14 is the data
        /// count. The loop also stops when the buffer holds no further whole int, so a truncated
        /// packet yields fewer data values.
        /// </summary>
        public static WirePacket Parse(byte[] b)
        {
            var p = new WirePacket
            {
                Command = b[6],
                Category = b[7],
                Index = BitConverter.ToInt16(b, 8),
                Function = BitConverter.ToInt16(b, 10),
                Subfunction = BitConverter.ToInt16(b, 12),
                Type = b[15]
            };
            for (int i = 0; i < b[14] && 16 + i * 4 + 4 <= b.Length; i++)
                p.Data.Add(BitConverter.ToInt32(b, 16 + i * 4));
            return p;
        }

        public byte[] ToBytes()
        {
            // Every header field and data int is XORed into one uint, and a short is sign-extended
            // first, so a Subfunction of -2 contributes 0xFFFFFFFE. For example, the status reply
            // from the loop (Command 4, Category 1, Function 6, eight ints with a 1 at index 5)
            // sums to 10 when WorkStatus is 0.
            uint sum = (uint)Command ^ Category ^ (uint)Index ^ (uint)Function ^ (uint)Subfunction ^ (uint)Data.Count ^ Type;
            foreach (int d in Data)
                sum ^= (uint)d;
            // The layout matches Parse: 2 marker bytes, 4 checksum bytes, command, category, three
            // 2-byte fields, count and type, then 4 bytes per int.
            var b = new List<byte> { 0xAA, 0xF0 };
            b.AddRange(BitConverter.GetBytes(sum));
            b.AddRange(new[] { Command, Category });
            b.AddRange(BitConverter.GetBytes(Index));
            b.AddRange(BitConverter.GetBytes(Function));
            b.AddRange(BitConverter.GetBytes(Subfunction));
            b.Add((byte)Data.Count);
            b.Add(Type);
            foreach (int d in Data)
                b.AddRange(BitConverter.GetBytes(d));
            return b.ToArray();
        }
    }

    /// <summary>
    /// Loopback stand-in of the bridge: answers the general-status, version and VU reads, and keeps
    /// every packet the engine sends.
    /// </summary>
    public class BridgePeer : IDisposable
    {
        /// <summary>
        /// Read requests are answered with Response; the category, function and type select which
        /// reply the loop builds.
        /// </summary>
        private const byte Read = 1, Write = 2, Response = 4, Info = 0x01, MultiData = 0x14, Signals = 0x08, SpecialValues = 0x09;

        private readonly UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly Thread thread;
        /// <summary>
        /// Volatile, so the loop thread sees Dispose clearing it.
        /// </summary>
        private volatile bool running = true;

        public BridgePeer(int workStatus, List<int> version, List<int> levels)
        {
            WorkStatus = workStatus;
            Version = version;
            Levels = levels;
            // The 200 ms timeout wakes the loop regularly, so it checks running even when nothing
            // arrives.
            socket.Client.ReceiveTimeout = 200;
            // A background thread, so it does not keep the test process alive if Dispose is never
            // called.
            thread = new Thread(Loop) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// Read on the loop thread each time a reply is built, so a test can change them while the
        /// peer runs. Version and Levels are sent as the list objects themselves.
        /// </summary>
        public int WorkStatus { get; set; }
        public List<int> Version { get; set; }
        public List<int> Levels { get; set; }
        public IPEndPoint EndPoint => (IPEndPoint)socket.Client.LocalEndPoint;
        public ConcurrentQueue<WirePacket> Received { get; } = new ConcurrentQueue<WirePacket>();

        /// <summary>
        /// Returns a loopback endpoint whose port was free when probed; the probe socket is closed
        /// on return.
        /// </summary>
        public static IPEndPoint FreeLoopbackEndPoint()
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return (IPEndPoint)probe.Client.LocalEndPoint;
        }

        /// <summary>
        /// Scans the whole Received queue on each pass, since packets are never removed, so a match
        /// that arrived before the call is found too. Returns null after the timeout, 3 s by
        /// default.
        /// </summary>
        public WirePacket WaitFor(Func<WirePacket, bool> match, int timeoutMs = 3000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                WirePacket p = Received.FirstOrDefault(match);
                if (p != null)
                    return p;
                Thread.Sleep(10);
            }
            return null;
        }

        private void Loop()
        {
            while (running)
            {
                IPEndPoint from = null;
                byte[] data;
                try
                {
                    data = socket.Receive(ref from);
                }
                catch (SocketException)
                {
                    // A receive timeout raises SocketException and only restarts the loop.
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    // Closing the socket in Dispose ends the loop here.
                    return;
                }

                WirePacket p = WirePacket.Parse(data);
                Received.Enqueue(p);
                // Every packet is recorded, but only reads get an answer.
                if (p.Command != Read)
                    continue;

                WirePacket reply = null;
                // WorkStatus sits at index 4 of the eight-int status reply. The level read is
                // answered only when its type is Signals.
                if (p.Category == Info && p.Function == 6)
                    reply = new WirePacket { Category = Info, Function = 6, Data = new List<int> { 0, 0, 0, 0, WorkStatus, 1, 0, 0 } };
                else if (p.Category == MultiData && p.Function == 15)
                    reply = new WirePacket { Category = MultiData, Function = 15, Type = SpecialValues, Data = Version };
                else if (p.Category == MultiData && p.Function == 2 && p.Type == Signals)
                    reply = new WirePacket { Category = MultiData, Function = 2, Type = Signals, Data = Levels };

                if (reply == null)
                    continue;
                reply.Command = Response;
                byte[] bytes = reply.ToBytes();
                // The reply goes back to the endpoint the request came from.
                socket.Send(bytes, bytes.Length, from);
            }
        }

        public void Dispose()
        {
            // Cleared before the socket is closed, so the loop exits on its next check or on the
            // exception from the closed socket; Join waits at most 1 s.
            running = false;
            socket.Close();
            thread.Join(1000);
        }
    }

    /// <summary>
    /// Records what the engine reports to its observer.
    /// </summary>
    public class RecordingObserver : IEngineObserver
    {
        public List<Source> Sources { get; private set; }
        public List<Output> Outputs { get; private set; }
        /// <summary>
        /// Holds the latest left post-gain level per entity. Each call overwrites the previous
        /// value, and the right channel is dropped.
        /// </summary>
        public ConcurrentDictionary<IVuMeteredMixerEntity, double> PostGainLevelsL { get; } = new ConcurrentDictionary<IVuMeteredMixerEntity, double>();

        public void VUmeterLevelChangePostGain(IVuMeteredMixerEntity entity, double valueL, double valueR) => PostGainLevelsL[entity] = valueL;
        public void VUmeterLevelChange(IVuMeteredMixerEntity entity, double valueL, double valueR, bool forceRefresh) { }
        public void VUmeterLevelChangePreGain(IVuMeteredMixerEntity entity, double valueL, double valueR) { }
        public void StreamingWebStatusUpdate(IWebStreamableMixerEntity entity, StreamingStatus status) { }
        public void StreamingInOutStatusUpdate(IInOutStreamableMixerEntity entity, StreamingStatus status) { }
        /// <summary>
        /// Keeps only the most recent list.
        /// </summary>
        public void SourcesListUpdate(List<Source> sources) => Sources = sources;
        public void OutputsListUpdate(List<Output> outputs) => Outputs = outputs;
        public void GPIStatusUpdate(List<bool> statusList) { }
        public void VoltageStatusUpdate(VoltageStatus voltageStatus) { }
    }
}
