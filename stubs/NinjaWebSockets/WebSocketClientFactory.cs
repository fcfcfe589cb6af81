/*
 * Stand-in for Ninja.WebSockets.WebSocketClientFactory (the library is not served by the package
 * registry here): opens a TCP connection, sends the RFC 6455 upgrade request with the extra headers
 * of the options, checks the server's answer and hands the stream to
 * System.Net.WebSockets.WebSocketProtocol for the frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ninja.WebSockets
{
    public class WebSocketClientFactory
    {
        public async Task<WebSocket> ConnectAsync(Uri uri, WebSocketClientOptions options, CancellationToken token = default(CancellationToken))
        {
            TcpClient client = new TcpClient();
            client.NoDelay = options.NoDelay;
            try
            {
                // In this stub the connection is always plain TCP to uri.Host and uri.Port, so a
                // wss address gets no TLS, unlike Ninja.WebSockets, which wraps the stream in an
                // SslStream for wss.
                await client.ConnectAsync(uri.Host, uri.Port);
                Stream stream = client.GetStream();

                byte[] nonce = new byte[16];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    rng.GetBytes(nonce);
                string key = Convert.ToBase64String(nonce);

                StringBuilder request = new StringBuilder();
                request.Append("GET ").Append(uri.PathAndQuery).Append(" HTTP/1.1\r\n");
                request.Append("Host: ").Append(uri.Host).Append(':').Append(uri.Port).Append("\r\n");
                request.Append("Upgrade: websocket\r\n");
                request.Append("Connection: Upgrade\r\n");
                request.Append("Sec-WebSocket-Key: ").Append(key).Append("\r\n");
                request.Append("Sec-WebSocket-Version: 13\r\n");
                foreach (KeyValuePair<string, string> header in options.AdditionalHttpHeaders)
                    request.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
                request.Append("\r\n");
                await HttpHeaderReader.WriteAsync(stream, request.ToString(), token);

                string statusLine;
                Dictionary<string, string> headers = HttpHeaderReader.Parse(await HttpHeaderReader.ReadAsync(stream, token), out statusLine);
                string accept;
                if (!statusLine.Contains(" 101 ") || !headers.TryGetValue("Sec-WebSocket-Accept", out accept) || accept != HttpHeaderReader.ComputeAccept(key))
                    throw new WebSocketException("Server refused the WebSocket upgrade: " + statusLine);

                return WebSocketProtocol.CreateFromStream(stream, false, null, options.KeepAliveInterval);
            }
            catch
            {
                client.Dispose();
                throw;
            }
        }
    }
}
