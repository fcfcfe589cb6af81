/*
 * Defines an endpoint that names a Unix domain socket by a path and converts it to and from a
 * SocketAddress. Serialize writes the path as UTF-8 after the two-byte family header, followed by
 * a zero terminator. Create reads the path back up to the first zero byte, so the two round-trip
 * any path that holds no zero byte.
 */
using System;
using System.Text;
using System.Net;

using System.Net.Sockets;


namespace System.Net
{
    public class UnixEndPoint : EndPoint
    {
        private string filename;


        public UnixEndPoint(string filename)
        {
            if (filename == null) throw new ArgumentNullException("filename");
            // Create gets around this rule for an address with no path bytes by setting the field
            // directly after construction.
            if (filename == "") throw new ArgumentException("Cannot be empty.", "filename");
            this.filename = filename;
        }


        public string Filename { get { return filename; } set { filename = value; } }

        public override AddressFamily AddressFamily { get { return AddressFamily.Unix; } }

        public override EndPoint Create(SocketAddress socketAddress)
        {
            // A size of 2 holds only the family header, so the endpoint returned has an empty
            // Filename.
            if (socketAddress.Size == 2)
            {
                UnixEndPoint ep = new UnixEndPoint("a");
                ep.filename = "";
                return ep;
            }
            int size = socketAddress.Size - 2;
            byte[] bytes = new byte[size];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = socketAddress[i + 2];
                // Reading stops at the first zero byte. For a 7-byte address holding "/tmp" plus
                // its terminator, the loop sets size to 4 at index 4. If the first path byte is
                // zero, name is empty and the constructor throws.
                if (bytes[i] == 0)
                {
                    size = i;
                    break;
                }
            }

            string name = Encoding.UTF8.GetString(bytes, 0, size);
            return new UnixEndPoint(name);
        }

        public override SocketAddress Serialize()
        {
            byte[] bytes = Encoding.UTF8.GetBytes(filename);
            // Two header bytes, the path bytes and one terminator; for "/tmp" that is 2 + 4 + 1 =
            // 7.
            SocketAddress sa = new SocketAddress(AddressFamily, 2 + bytes.Length + 1);
            for (int i = 0; i < bytes.Length; i++) sa[2 + i] = bytes[i];
            sa[2 + bytes.Length] = 0;
            return sa;
        }

        public override string ToString() { return filename; }

        public override int GetHashCode() { return filename.GetHashCode(); }

        public override bool Equals(object o)
        {
            UnixEndPoint ep = o as UnixEndPoint;
            if (ep == null) return false;
            // Equality compares only the path text, and GetHashCode uses the same string, so equal
            // endpoints hash alike.
            return ep.filename == filename;
        }
    }


}
