/*
 * Holds one decoded protocol packet: its header fields plus a list of integer data values.
 * ToString gives a one-line trace that shows each enum as both name and number.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace OxygenEngine.Plugins.Communication
{
    public class OxygenPacket
    {
        public OxygenPacket()
        {
            // Starting with an empty list keeps ToString's Data.Count from failing on a freshly
            // built packet.
            Data = new List<int>();
        }

        public uint PacketNumber { get; set; }
        public OxygenProtocolCommand Command { get; set; }
        public OxygenProtocolCategory Category { get; set; }
        public Int16 Index { get; set; }
        public Int16 Function { get; set; }
        public Int16 Subfunction { get; set; }
        public OxygenProtocolType PacketType { get; set; }
        public List<int> Data { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Cmd:").Append(Command).Append(string.Format("({0})", (int)Command));
            sb.Append(" Cat:").Append(Category).Append(string.Format("({0})", (int)Category));
            sb.Append(" Idx:").Append(Index);
            sb.Append(" Fun:").Append(Function);
            sb.Append(" Subfun:").Append(Subfunction);
            sb.Append(" Type:").Append(PacketType).Append(string.Format("({0})", (int)PacketType));
            sb.Append(" PackNum:").Append(PacketNumber);
            if (Data.Count > 0)
            {
                sb.Append(string.Format(" Data(count={0}):", Data.Count));
                // Values at or below -144000 are left out of the listing, but the count still
                // includes them, and indices print as two digits. Example: Data {5, -144000, 7}
                // prints "Data(count=3): 00=5 02=7".
                for (int i = 0; i < Data.Count; ++i)
                    if (Data[i] > -144000)
                        sb.Append(" " + i.ToString("00") + "=").Append(Data[i]);
            }


            return sb.ToString();
        }
    }
}
