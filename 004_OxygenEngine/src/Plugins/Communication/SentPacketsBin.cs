/*
 * A plain settable pair of a first-packet time and a packet count.
 */
using System;

namespace OxygenEngine.Plugins.Communication
{
    internal class SentPacketsBin
    {
        public DateTime FirstPacketDate { get; set; }
        public uint PacketCount { get; set; }
    }
}
