/*
 * Builds and parses the announcement packet a device multicasts, and compares two packets to tell
 * whether they come from the same device and whether its data changed. GetBytes lays out a start
 * byte, a two-byte length, a two-byte category, a field count and length-prefixed fields, then
 * appends a CRC8 of everything before it. ParseBytes checks those same parts before reading the
 * fields back in the same order. Subclasses can append and read further fields after the address
 * list through addExtraFields and parseExtraFields.
 */
using GalvoRo.Extensions;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaraTo
{
    /// <summary>
    /// A name/value pair filled only by a subclass's parseExtraFields; ToString prints each one as
    /// name=value.
    /// </summary>
    public class PulsarPacketExtraField
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class PulsarPacket
    {
        public PulsarPacket() : this(string.Empty)
        {
        }

        /// <summary>
        /// ip is the sender address text, which CompareMAC uses when the MAC is missing or all
        /// zeros. MAC starts as six zero bytes, so a packet that never receives a MAC field is
        /// matched by its sender address.
        /// </summary>
        public PulsarPacket(string ip)
        {
            Ip = ip;
            ProductName = string.Empty;
            ProductDescription = string.Empty;
            Category = ProductCategory.none;
            MAC = new byte[6];
            IPList = new List<byte[]>();
        }

        /// <summary>
        /// Group address that packets are sent to and received on; a unicast address (such as
        /// 127.0.0.1) sends them to that machine alone.
        /// </summary>
        public static string MultiCastAddress { get; set; } = "224.100.0.1";

        public static int Port
        {
            get
            {
                return 10777;
            }
        }

        public byte[] MAC { get; set; }
        public string Ip { get; set; }
        public string ProductName { get; set; }
        public string ProductDescription { get; set; }
        public List<byte[]> IPList { get; set; }
        public IEnumerable<PulsarPacketExtraField> ExtraFields { get; private set; }
        public ProductCategory Category { get; set; }

        public DateTime LastReceivedDate { get; set; }
        public List<string> IPListString
        {
            get
            {
                List <string> res = new List<string>();
                if (IPList == null) return res;
                foreach (byte[] ipBytes in IPList)
                {
                    if (ipBytes == null || ipBytes.Length < 4) continue;
                    string ip = string.Format("{0}.{1}.{2}.{3}", ipBytes[0], ipBytes[1], ipBytes[2], ipBytes[3]);
                    res.Add(ip);
                }
                return res;
            }
        }

        public override string ToString()
        {
            string ret = string.Empty;
            ret = string.Format("MAC={0} ip={1} category={2} name={3} description={4}", BitConverter.ToString(MAC), Ip, Category,  ProductName, ProductDescription);
            ret = ret + " IPs=";
            List<string> ips = IPListString;
            for (int i = 0; i < ips.Count; i++)
            {
                if (i > 0) ret = ret + ";";
                ret = ret + ips[i];
            }
            if (ExtraFields != null)
            {
                foreach (PulsarPacketExtraField f in ExtraFields)
                {
                    ret = ret + " " + f.Name + "=" + f.Value;
                }
            }

            return ret;
        }

        public byte[] GetBytes()
        {
            List<byte> sendBytes = new List<byte>();

            sendBytes.Add(0xff); //Start bytes
            // Both length bytes are placeholders, overwritten below once every field has been
            // added.
            sendBytes.Add(0x00); //Packet length 
            sendBytes.Add(0x00); //Packet length
            sendBytes.Add((byte)((int)Category >> 8)); // byte 3
            sendBytes.Add((byte)((int)Category & 0xff)); // byte 4
            // The field count starts at zero and each AddField call increments this byte, so the
            // four standard fields give 4, plus any extras.
            sendBytes.Add(0x00); //Number of fields
            AddField(ProductName, ref sendBytes);
            AddField(ProductDescription, ref sendBytes);
            AddField(MAC, ref sendBytes);
            List<byte> ipList = new List<byte>();
            // ParseBytes reads this field back in groups of four bytes, so only four-byte entries
            // come back intact.
            foreach (byte[] ip in IPList)
                ipList.AddRange(ip);
            AddField(ipList.ToArray(), ref sendBytes);
            addExtraFields(ref sendBytes);
            //Calculate packet length
            int packetLength = sendBytes.Count;
            //Trasform packet length into a byte array
            sendBytes[1] = (byte)((packetLength >> 8) & 0xff);
            sendBytes[2] = (byte)((packetLength) & 0xff);

            //Calculate the checksum
            byte checksum = sendBytes.CRC8(sendBytes.Count);

            //Append the checksum
            sendBytes.Add(checksum);

            return sendBytes.ToArray();
        }

        /// <summary>
        /// Called after the address list and before the length and checksum, so any bytes a
        /// subclass appends are counted in both. Appending through AddField also increments the
        /// field count.
        /// </summary>
        protected virtual void addExtraFields(ref List<byte>  sendBytes) { }

        /// <summary>
        /// Name, description and category are reset before validation, so a failed parse leaves
        /// them empty or none. MAC and IPList keep whatever they held before. Every rejection
        /// throws a plain Exception with a message.
        /// </summary>
        public void ParseBytes(byte[] packetBytes)
        {
            ProductDescription = string.Empty;
            ProductName = string.Empty;
            Category = ProductCategory.none;

            //Minimum packet length required is 6 bytes
            if (packetBytes.Length < 6)
                throw new Exception("Packet too short");

            //Verify start byte
            if (packetBytes[0] != 0xff)
                throw new Exception("Wrong start byte");

            //Verify packet length
            int packetLength = (packetBytes[1] << 8) + packetBytes[2];
            // For example, length bytes 0x00,0x28 require a 41-byte array.
            if (packetBytes.Length != packetLength + 1)
                throw new Exception("Wrong total length");

            //Verify checksum
            int packetChecksum = packetBytes[packetBytes.Length - 1];
            // Works on a copy, so removing the checksum byte leaves the caller's array untouched.
            List<byte> packetBytesWoChecksum = new List<byte>(packetBytes);
            packetBytesWoChecksum.RemoveAt(packetBytesWoChecksum.Count - 1);
            if (packetChecksum !=  packetBytesWoChecksum.CRC8(packetBytesWoChecksum.Count))
                throw new Exception("Wrong checksum");

            //Parse product category
            Category = (ProductCategory)((packetBytes[3] << 8) + packetBytes[4]);

            byte[] field = null;
            int fieldCount = packetBytes[5];

            // Fewer than two fields is rejected. With two or three fields only name and
            // description are read; a third field is ignored.
            if (fieldCount < 2)
                throw new Exception("Wrong field count");

            int currentPos = 6;

            field = readField(packetBytes, ref currentPos);
            ProductName = Encoding.ASCII.GetString(field);

            field = readField(packetBytes, ref currentPos);
            ProductDescription = Encoding.ASCII.GetString(field);

            if (fieldCount > 3)
            {
                field = readField(packetBytes, ref currentPos);
                // MAC is replaced only by a field of exactly six bytes; otherwise it keeps its
                // previous value, which is six zeros on a new packet.
                if (field.Length == 6)
                    MAC = field;

                field = readField(packetBytes, ref currentPos);
                int count = 0;
                byte[] ip = null;
                IPList.Clear();
                // Splits the field into four-byte addresses and ignores leftover bytes; a 10-byte
                // field gives two addresses and drops the last 2.
                while (count + 4 <= field.Length)
                {
                    ip = new byte[4];
                    Array.Copy(field, count, ip, 0, 4);
                    IPList.Add(ip);
                    count = count + 4;
                }

                List<PulsarPacketExtraField> packetExtraFields = null;
                // currentPos now points just past the address field, where extras begin. The base
                // method yields null, so ExtraFields is null unless a subclass overrides it.
                parseExtraFields(packetBytes, currentPos, out packetExtraFields);
                ExtraFields = packetExtraFields;
            }

        }

        /// <summary>
        /// Extra fields parsing (virtual method to be overrided by child class if needed)
        /// </summary>
        /// <param name="packetBytes"></param>
        /// <param name="currentPosition"></param>
        /// <param name="packetExtraFields"></param>
        protected virtual void parseExtraFields(byte[] packetBytes, int currentPosition, out List<PulsarPacketExtraField> packetExtraFields)
        {
            packetExtraFields = null;
        }

        /// <summary>
        /// Compares name, category, description and addresses in that order, but not MAC or Ip; the
        /// receiver uses it to decide whether a known device changed. The inner loop reads four
        /// bytes from every entry on both sides.
        /// </summary>
        public bool CompareData(PulsarPacket p)
        {
            if (!ProductName.Equals(p.ProductName)) return false;
            if (Category != p.Category) return false;
            if (!ProductDescription.Equals(p.ProductDescription)) return false;
            if (IPList.Count != p.IPList.Count) return false;
            for (int i = 0; i < IPList.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                    if (IPList[i][j] != p.IPList[i][j]) return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the length byte at currentPosition and then that many bytes, and moves
        /// currentPosition past both. For example, position 6 holding 5 returns bytes 7 to 11 and
        /// moves to 12.
        /// </summary>
        protected byte[] readField(byte[] packetBytes, ref int currentPosition)
        {
            int length;
            byte[] ret;
            int offset;

            if (currentPosition < 0 || currentPosition >= packetBytes.Length)
                throw new Exception("Wrong field position");

            length = packetBytes[currentPosition];
            offset = currentPosition + 1;

            if (length > packetBytes.Length - offset)
                throw new Exception("Wrong field length");

            ret = new byte[length];
            Array.Copy(packetBytes, offset, ret, 0, length);

            currentPosition = currentPosition + length + 1;

            return ret;
        }

        /// <summary>
        /// All three checks must match; CompareMAC falls back to the sender address when no usable
        /// MAC exists.
        /// </summary>
        public bool CompareId(PulsarPacket p)
        {
            return CompareCategory(p) && CompareMAC(p) && CompareName(p);
        }

        private bool CompareCategory(PulsarPacket p)
        {
            if (p == null) return false;
            return Category == p.Category;
        }

        private bool CompareName(PulsarPacket p)
        {
            if (p == null) return false;
            // Null and empty names count as equal to each other.
            if (String.IsNullOrEmpty(ProductName) && !String.IsNullOrEmpty(p.ProductName))
                return false;
            if (!String.IsNullOrEmpty(ProductName) && String.IsNullOrEmpty(p.ProductName))
                return false;
            if (String.IsNullOrEmpty(ProductName) && String.IsNullOrEmpty(p.ProductName))
                return true;
            return ProductName.Equals(p.ProductName);

        }

        private bool CompareIP(PulsarPacket p)
        {
            if (p == null) return false;
            if (String.IsNullOrEmpty(Ip) && !String.IsNullOrEmpty(p.Ip))
                return false;
            if (!String.IsNullOrEmpty(Ip) && String.IsNullOrEmpty(p.Ip))
                return false;
            if (String.IsNullOrEmpty(Ip) && String.IsNullOrEmpty(p.Ip))
                return true;
            return Ip.Equals(p.Ip);

        }

        private bool CompareMAC(PulsarPacket p)
        {
            if (p == null) return false;
            if (MAC == null && p.MAC != null)
                return false;
            if (MAC != null && p.MAC == null)
                return false;
            if (MAC == null && p.MAC == null)
                return CompareIP(p);
            // A MAC shorter than six bytes never matches.
            if (MAC.Length < 6 || p.MAC.Length < 6) return false;
            int sum_mac = 0;
            foreach (byte b in MAC) sum_mac += b;
            // An all-zero MAC on this side (sum 0) counts as absent, and identity falls back to
            // the sender address. Only this side's MAC is tested, so a zero MAC here against a
            // real one on the other side still compares by address.
            if (sum_mac > 0)
            {
                for (int i = 0; i < 6; i++)
                    if (MAC[i] != p.MAC[i]) return false;
            }
            else
            {
                if (!CompareIP(p)) return false;
            }
            return true;
        }

        /// <summary>
        /// Null or empty text becomes an empty field. Text is cut to 127 characters before ASCII
        /// encoding, which turns non-ASCII characters into '?'.
        /// </summary>
        protected void AddField(string field, ref List<byte> sendBytes)
        {
            string data = field;
            if (String.IsNullOrEmpty(field))
                data = String.Empty;
            if (data.Length > 127)
                data = data.Substring(0, 127);
            byte[] dataBytes = Encoding.ASCII.GetBytes(data);

            AddField(dataBytes, ref sendBytes);
        }

        protected void AddField(byte[] fieldBytes, ref List<byte> sendBytes)
        {
            // One length byte describes the field, keeping only the low 8 bits of its length.
            sendBytes.Add((byte)(fieldBytes.Length & 0xff));
            sendBytes.AddRange(fieldBytes);

            // Byte 5 is the field count in the header GetBytes writes; as a byte, it wraps from
            // 255 to 0.
            if (sendBytes.Count >= 5)
                sendBytes[5]++;

        }
    }
}
