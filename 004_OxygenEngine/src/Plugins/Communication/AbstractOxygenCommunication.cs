namespace OxygenEngine.Plugins.Communication
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using GalvoRo;

    using OxygenEngine.Model;

    using OxygenProxy.Logger;

    /// <inheritdoc cref="IOxygenCommunication" />
    public abstract class AbstractOxygenCommunication : TaskManagerAsync,
                                                        IOxygenCommunication
    {
        /// <summary>
        /// The command received counter.
        /// </summary>
        private uint commandReceivedCounter;

        /// <inheritdoc />
        public uint SurfaceInputQueueAdded { get; set; }

        /// <inheritdoc />
        public abstract ConcurrentQueue<OxygenPacket> AudioInputQueue { get; protected set; }

        /// <inheritdoc />
        public abstract ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; protected set; }

        /// <inheritdoc />
        public virtual SocketStatus Status { get; }

        /// <summary>
        /// Gets or sets a value indicating whether StressTestRunning.
        /// </summary>
        public bool StressTestRunning { get; set; }

        /// <inheritdoc />
        public abstract string EndPoint { get; }

        /// <inheritdoc />
        public AbstractOxygenCommunication()
        {
            this.AudioInputQueue = new ConcurrentQueue<OxygenPacket>();
            this.SurfaceInputQueue = new ConcurrentQueue<OxygenPacket>();
        }

        /// <inheritdoc />
        public virtual void Send(OxygenPacket packet, bool log)
        {
            uint checksum = this.CalcChecksum(packet);

            byte[] data = new byte[]
                              {
                                  0xAA, // sync
                                  0xF0,
                                  (byte)(checksum & 0xff),
                                  (byte)((checksum >> 8) & 0xff),
                                  (byte)((checksum >> 16) & 0xff),
                                  (byte)((checksum >> 24) & 0xff),
                                  (byte)packet.Command,
                                  (byte)packet.Category,
                                  (byte)(packet.Index & 0xff),
                                  (byte)((packet.Index >> 8) & 0xff),
                                  (byte)(packet.Function & 0xff),
                                  (byte)((packet.Function >> 8) & 0xff),
                                  (byte)(packet.Subfunction & 0xff),
                                  (byte)((packet.Subfunction >> 8) & 0xff),
                                  (byte)packet.Data.Count,
                                  (byte)packet.PacketType
                              };

            byte[] message = new byte[data.Length + (packet.Data.Count * 4)];
            Array.Copy(data, message, 16);

            for (int i = 0; i < packet.Data.Count; i++)
            {
                byte[] b = BitConverter.GetBytes(packet.Data[i]);
                Array.Copy(b, 0, message, data.Length + (i * 4), 4);
            }

            this.Send(message, log);

            if (EngineHelper.SentPacketCounter != null)
            {
                EngineHelper.PacketSent();

                if (!EngineHelper.SentPacketCounter.ContainsKey(packet.Category))
                {
                    EngineHelper.SentPacketCounter.Add(packet.Category, 1);
                }
                else if (EngineHelper.SentPacketCounter[packet.Category] >= int.MaxValue)
                {
                    EngineHelper.SentPacketCounter[packet.Category] = 1;
                }
                else
                {
                    EngineHelper.SentPacketCounter[packet.Category]++;
                }
            }
        }

        /// <summary>
        /// Parses one or more packets from the received data.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="len">
        /// The len.
        /// </param>
        /// <returns>
        /// The parsed packets.
        /// </returns>
        protected List<OxygenPacket> ParseReceivedData(byte[] data, int len)
        {
            if ((data == null) || (data.Length < 16)) throw new Exception("wrong length");
            List<OxygenPacket> ret = new List<OxygenPacket>();

            int startOffset = 0;
            while (startOffset < len)
            {
                OxygenPacket packet = new OxygenPacket();

                packet.Command = (OxygenProtocolCommand)data[6 + startOffset];
                packet.Category = (OxygenProtocolCategory)data[7 + startOffset];
                packet.Index = BitConverter.ToInt16(data, 8 + startOffset);
                packet.Function = BitConverter.ToInt16(data, 10 + startOffset);
                packet.Subfunction = BitConverter.ToInt16(data, 12 + startOffset);

                int dataLen = data[14 + startOffset];
                packet.PacketType = (OxygenProtocolType)data[15 + startOffset];

                for (int i = 0; i < dataLen; i++)
                {
                    if (16 + startOffset + (i * 4) + 4 > data.Length)
                    {
                        break;
                    }

                    int val = BitConverter.ToInt32(data, 16 + startOffset + (i * 4));
                    packet.Data.Add(val);
                }

                uint crc = BitConverter.ToUInt32(data, 2 + startOffset);

                if (crc != this.CalcChecksum(packet))
                {
                    throw new Exception("wrong checksum");
                }

                if (this.commandReceivedCounter == uint.MaxValue) this.commandReceivedCounter = 0;
                this.commandReceivedCounter++;
                packet.PacketNumber = this.commandReceivedCounter;

                startOffset += (dataLen * 4) + 16;

                ret.Add(packet);
            }

            return ret;
        }

        /// <summary>
        /// The parse received data.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <returns>
        /// The <see cref="OxygenPacket"/>.
        /// </returns>
        protected OxygenPacket ParseReceivedData(byte[] data)
        {
            if ((data == null) || (data.Length < 16)) throw new Exception("wrong length");
            OxygenPacket packet = new OxygenPacket();

            packet.Command = (OxygenProtocolCommand)data[6];
            packet.Category = (OxygenProtocolCategory)data[7];
            packet.Index = BitConverter.ToInt16(data, 8);
            packet.Function = BitConverter.ToInt16(data, 10);
            packet.Subfunction = BitConverter.ToInt16(data, 12);

            int len = data[14];
            packet.PacketType = (OxygenProtocolType)data[15];

            for (int i = 0; i < len; i++)
            {
                if (16 + (i * 4) + 4 > data.Length)
                {
                    break;
                }

                int val = BitConverter.ToInt32(data, 16 + (i * 4));
                packet.Data.Add(val);
            }

            uint crc = BitConverter.ToUInt32(data, 2);

            if (crc != this.CalcChecksum(packet))
            {
                throw new Exception("wrong checksum");
            }

            if (this.commandReceivedCounter == uint.MaxValue) this.commandReceivedCounter = 0;
            this.commandReceivedCounter++;
            packet.PacketNumber = this.commandReceivedCounter;

            return packet;
        }

        /// <summary>
        /// Calculates the packet checksum.
        /// </summary>
        /// <param name="packet">
        /// The packet.
        /// </param>
        /// <returns>
        /// The checksum.
        /// </returns>
        protected uint CalcChecksum(OxygenPacket packet)
        {
            uint csum = 0;

            csum ^= (uint)packet.Command;
            csum ^= (uint)packet.Category;
            csum ^= (uint)packet.Index;
            csum ^= (uint)packet.Function;
            csum ^= (uint)packet.Subfunction;
            csum ^= (uint)packet.Data.Count;
            csum ^= (uint)packet.PacketType;

            foreach (int d in packet.Data) csum ^= (uint)d;

            return csum;
        }

        /// <summary>
        /// Reinitializes the communication.
        /// </summary>
        /// <returns>The result.</returns>
        public abstract bool Reinitialize();

        /// <summary>
        /// Starts the communication.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Sends raw data.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        protected abstract void Send(byte[] data, bool log);
    }

    /// <summary>
    /// The client stats.
    /// </summary>
    public class ClientStats
    {
        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the total recv bytes per second.
        /// </summary>
        public long TotalRecvBytesPerSecond { get; set; }

        /// <summary>
        /// Gets or sets the total packet per second.
        /// </summary>
        public long TotalPacketPerSecond { get; set; }

        /// <summary>
        /// Gets or sets the total task msec elapsed per second.
        /// </summary>
        public long TotalTaskMsecElapsedPerSecond { get; set; }

        /// <summary>
        /// Gets or sets the total task iterations per second.
        /// </summary>
        public long TotalTaskIterationsPerSecond { get; set; }

        /// <summary>
        /// Gets or sets the avg task msec elapsed per second.
        /// </summary>
        public long AvgTaskMsecElapsedPerSecond { get; set; }

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            return this.TimeStamp.ToLongTimeString() + " > " + this.TotalPacketPerSecond + " > "
                   + this.TotalRecvBytesPerSecond;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientStats"/> class.
        /// </summary>
        public ClientStats()
        {
            this.TimeStamp = DateTime.Now;
        }
    }
}
