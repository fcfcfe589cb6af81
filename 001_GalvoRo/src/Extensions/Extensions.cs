/*
 * Extension methods used across the library: hex text of a byte array, the CRC-8 checksum of
 * the Pulsar packets, emptying of a folder and the dictionary test used by the engine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

namespace GalvoRo.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Bytes as upper-case hex pairs separated by ':' (a MAC address gives "00:1A:2B:3C:4D:5E").
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                if (i > 0)
                    sb.Append(':');
                sb.Append(bytes[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// CRC-8 (polynomial 0x07, initial value 0) of the first count bytes.
        /// </summary>
        public static byte CRC8(this List<byte> bytes, int count)
        {
            byte crc = 0;
            for (int i = 0; i < count && i < bytes.Count; i++)
            {
                crc ^= bytes[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x80) != 0)
                        crc = (byte)((crc << 1) ^ 0x07);
                    else
                        crc = (byte)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Deletes every file and subfolder of the folder, and the folder itself when deleteFolder is true.
        /// </summary>
        public static void EmptyFolder(this DirectoryInfo directory, bool deleteFolder)
        {
            if (directory == null || !directory.Exists)
                return;

            foreach (FileInfo file in directory.GetFiles())
                file.Delete();
            foreach (DirectoryInfo folder in directory.GetDirectories())
                folder.Delete(true);

            if (deleteFolder)
                directory.Delete(true);
        }

        /// <summary>
        /// True when the object is a dictionary (plain or generic).
        /// </summary>
        public static bool IsDictionary(this object value)
        {
            return value is IDictionary || (value != null && value.GetType().GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)));
        }
    }
}
