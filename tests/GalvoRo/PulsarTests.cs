/*
 * Exercises the Pulsar discovery packet. A sender and a receiver swap a packet over UDP on
 * loopback, and the receiver's NewPulsarArrived event should give back the decoded product fields.
 * A packet with one bit flipped should be refused with a "Wrong checksum" exception, both by
 * PulsarPacket.ParseBytes and by the product factory.
 */
using System;
using System.Threading;
using GalvoRo.TaltavioPulsar;
using QuaraTo;
using Xunit;

namespace Oxygen.Tests.GalvoRo
{
    /// <summary>
    /// Test classes in one named collection run one after another, so the tests that bind this UDP
    /// port don't clash.
    /// </summary>
    [Collection("Pulsar UDP 10777")]
    public class PulsarTests
    {
        [Fact]
        public void PacketSentIsReceivedAndDecodedOnLoopback()
        {
            // MultiCastAddress is static, so setting it to loopback changes where every packet in
            // the process goes, not only this sender's.
            PulsarPacket.MultiCastAddress = "127.0.0.1";
            PulsarPacket received = null;
            PulsarReceiver receiver = new PulsarReceiver();
            // The handler can run on the receiver's thread; the test reads the captured packet
            // only after the wait or the timeout.
            receiver.NewPulsarArrived += p => received = p;
            PulsarSender sender = new PulsarSender();
            try
            {
                receiver.Start(null);
                sender.OutputPulsar.ProductName = "Oxygen test";
                sender.OutputPulsar.ProductDescription = "loopback";
                sender.OutputPulsar.Category = ProductCategory.oxygen3000;
                sender.OutputPulsar.MAC = new byte[] { 0, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };
                sender.OutputPulsar.IPList.Add(new byte[] { 127, 0, 0, 1 });
                sender.StartSend(1, false);

                // SpinUntil gives up after 5 seconds without throwing; a packet that never arrives
                // then fails the NotNull check below.
                SpinWait.SpinUntil(() => received != null, 5000);
            }
            finally
            {
                // Stopping in finally frees the socket even when the wait failed, so the next test
                // in the collection can bind it.
                sender.StopSend();
                receiver.Stop();
            }

            Assert.NotNull(received);
            Assert.Equal("Oxygen test", received.ProductName);
            Assert.Equal("loopback", received.ProductDescription);
            Assert.Equal(ProductCategory.oxygen3000, received.Category);
            // The raw IP bytes are expected back as dotted strings.
            Assert.Equal(new[] { "127.0.0.1" }, received.IPListString);
        }

        [Fact]
        public void DamagedPacketIsRejected()
        {
            PulsarPacket packet = new PulsarPacket { ProductName = "Oxygen", ProductDescription = "desk" };
            byte[] bytes = packet.GetBytes();
            // Flipping the low bit of byte 7 changes the content but not the length, so only the
            // checksum can catch it.
            bytes[7] ^= 0x01;

            // Assert.Throws matches the exact type, so the parser must throw a plain Exception,
            // not a subclass.
            Exception e = Assert.Throws<Exception>(() => new PulsarPacket().ParseBytes(bytes));
            Assert.Equal("Wrong checksum", e.Message);
            Exception f = Assert.Throws<Exception>(() => PulsarProductFactory.Instance.GetPacketFromBytes(bytes));
            Assert.Equal("Wrong checksum", f.Message);
        }
    }
}
