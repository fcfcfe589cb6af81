/*
 * Round-trip tests for the packet codec. A test subclass captures the bytes that the public
 * Send(OxygenPacket, bool) produces and feeds them back through the protected ParseReceivedData
 * overloads. One test checks the size and first byte of an encoded packet, then checks that single
 * and concatenated buffers decode to equal packets with consecutive packet numbers. The other
 * flips one data bit and expects every parse path to throw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using Xunit;

namespace Oxygen.Tests.Engine.Communication
{
    /// <summary>
    /// The 16-byte header + data codec of AbstractOxygenCommunication: what Send writes is what the
    /// receiving side parses, and a corrupted packet is refused by the XOR checksum.
    /// </summary>
    public class PacketCodecTests
    {
        /// <summary>
        /// Overrides the byte-level Send to record each encoded packet instead of transmitting it,
        /// and makes both parse overloads callable from the tests.
        /// </summary>
        private class CapturingCommunication : AbstractOxygenCommunication
        {
            public List<byte[]> Sent { get; } = new List<byte[]>();
            public override ConcurrentQueue<OxygenPacket> AudioInputQueue { get; protected set; }
            public override ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; protected set; }
            public override string EndPoint => "capture";
            public override bool Reinitialize() => true;
            public override void Start() { }
            protected override void Send(byte[] data, bool log) => this.Sent.Add(data);
            public List<OxygenPacket> Parse(byte[] data, int len) => this.ParseReceivedData(data, len);
            public OxygenPacket Parse(byte[] data) => this.ParseReceivedData(data);
        }

        /// <summary>
        /// Builds a write packet with an Index above 255 and a negative Subfunction, so the round
        /// trip covers both bytes and the sign of the 16-bit header fields.
        /// </summary>
        private static OxygenPacket Packet(short function, params int[] data)
        {
            return new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_channel,
                Index = 300,
                Function = function,
                Subfunction = -2,
                PacketType = OxygenProtocolType.slider,
                Data = new List<int>(data)
            };
        }

        private static void AssertSame(OxygenPacket expected, OxygenPacket actual)
        {
            Assert.Equal(expected.Command, actual.Command);
            Assert.Equal(expected.Category, actual.Category);
            Assert.Equal(expected.Index, actual.Index);
            Assert.Equal(expected.Function, actual.Function);
            Assert.Equal(expected.Subfunction, actual.Subfunction);
            Assert.Equal(expected.PacketType, actual.PacketType);
            Assert.Equal(expected.Data, actual.Data);
        }

        [Fact]
        public void SentPacketsParseBackOneByOneAndBackToBack()
        {
            var comm = new CapturingCommunication();
            // The data holds a negative, a zero and int.MaxValue, so each 4-byte int must survive
            // encoding whole.
            OxygenPacket first = Packet((short)OxygenProtocolChannelFunction.fader, -144000, 0, int.MaxValue);
            OxygenPacket second = Packet(0xA4);
            comm.Send(first, false);
            comm.Send(second, false);

            byte[] a = comm.Sent[0];
            // 16 header bytes plus 4 per data int: three ints give 28 bytes.
            Assert.Equal(16 + (3 * 4), a.Length);
            Assert.Equal(0xAA, a[0]);
            AssertSame(first, comm.Parse(a));

            // Two packets read at once from a stream are split at their data length.
            byte[] both = new byte[a.Length + comm.Sent[1].Length];
            Array.Copy(a, both, a.Length);
            Array.Copy(comm.Sent[1], 0, both, a.Length, comm.Sent[1].Length);
            // The second packet has no data ints, so the buffer is the 28 bytes of the first
            // packet followed by nothing but the second packet's header.
            List<OxygenPacket> parsed = comm.Parse(both, both.Length);
            Assert.Equal(2, parsed.Count);
            AssertSame(first, parsed[0]);
            AssertSame(second, parsed[1]);
            // Send numbers packets in order, so the two parsed packet numbers differ by one.
            Assert.Equal(parsed[0].PacketNumber + 1, parsed[1].PacketNumber);
        }

        [Fact]
        public void CorruptedPacketFailsTheChecksum()
        {
            var comm = new CapturingCommunication();
            comm.Send(Packet(12, 1000), false);
            byte[] data = comm.Sent[0];
            // Byte 16 is the lowest byte of the first data int. Flipping its low bit turns 1000
            // into 1001 while the stored checksum stays as it was.
            data[16] ^= 0x01;

            Exception e = Assert.Throws<Exception>(() => comm.Parse(data));
            Assert.Equal("wrong checksum", e.Message);
            Assert.Throws<Exception>(() => comm.Parse(data, data.Length));
            // An 8-byte buffer, shorter than one header, is refused as well.
            Assert.Throws<Exception>(() => comm.Parse(new byte[8]));
        }
    }
}
