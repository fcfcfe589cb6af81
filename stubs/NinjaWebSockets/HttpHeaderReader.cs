/*
 * Part of the stand-in for the Ninja.WebSockets library (not served by the package registry here):
 * reads an HTTP request or response head from a stream, byte by byte so that nothing after the
 * blank line is consumed, and splits it into its first line and headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ninja.WebSockets
{
    internal static class HttpHeaderReader
    {
        private const int MaxHeaderLength = 16 * 1024;

        private const string WebSocketGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

        public static async Task<string> ReadAsync(Stream stream, CancellationToken token)
        {
            byte[] one = new byte[1];
            List<byte> bytes = new List<byte>();
            while (bytes.Count < MaxHeaderLength)
            {
                int read = await stream.ReadAsync(one, 0, 1, token);
                if (read == 0)
                    throw new EndOfStreamException("Connection closed before the end of the HTTP header");

                bytes.Add(one[0]);
                int n = bytes.Count;
                if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
                    return Encoding.UTF8.GetString(bytes.ToArray());
            }

            throw new InvalidDataException("HTTP header longer than " + MaxHeaderLength + " bytes");
        }

        /// <summary>
        /// Splits a header into its first line and its headers.
        /// </summary>
        public static Dictionary<string, string> Parse(string header, out string firstLine)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] lines = header.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            firstLine = lines.Length > 0 ? lines[0] : string.Empty;
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon <= 0) continue;
                headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }

            return headers;
        }

        /// <summary>
        /// The Sec-WebSocket-Accept answer to a Sec-WebSocket-Key.
        /// </summary>
        public static string ComputeAccept(string key)
        {
            using (SHA1 sha1 = SHA1.Create())
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + WebSocketGuid)));
        }

        public static Task WriteAsync(Stream stream, string text, CancellationToken token)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return stream.WriteAsync(bytes, 0, bytes.Length, token);
        }
    }
}
