/*
 * Stand-in for Ninja.WebSockets.WebSocketServerFactory (the library is not served by the package
 * registry here): reads the client's HTTP upgrade request, answers it with the RFC 6455 handshake
 * and hands the stream to System.Net.WebSockets.WebSocketProtocol for the frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ninja.WebSockets
{
    public class WebSocketServerFactory : IWebSocketServerFactory
    {
        public async Task<WebSocketHttpContext> ReadHttpHeaderFromStreamAsync(Stream stream, CancellationToken token = default(CancellationToken))
        {
            string header = await HttpHeaderReader.ReadAsync(stream, token);
            string requestLine;
            Dictionary<string, string> headers = HttpHeaderReader.Parse(header, out requestLine);

            // "GET /path HTTP/1.1"
            string[] parts = requestLine.Split(' ');
            string path = parts.Length > 1 ? parts[1] : "/";

            return new WebSocketHttpContext(header, headers, path, stream);
        }

        public async Task<WebSocket> AcceptWebSocketAsync(WebSocketHttpContext context, WebSocketServerOptions options, CancellationToken token = default(CancellationToken))
        {
            // This stub never checks Sec-WebSocket-Version and so accepts any version, unlike
            // Ninja.WebSockets, which rejects a request whose version is below 13.
            string key;
            if (!context.Headers.TryGetValue("Sec-WebSocket-Key", out key) || string.IsNullOrEmpty(key))
            {
                await HttpHeaderReader.WriteAsync(context.Stream, "HTTP/1.1 400 Bad Request\r\nConnection: close\r\n\r\n", token);
                throw new InvalidOperationException("The upgrade request has no Sec-WebSocket-Key header");
            }

            string response = "HTTP/1.1 101 Switching Protocols\r\n"
                + "Upgrade: websocket\r\n"
                + "Connection: Upgrade\r\n"
                + "Sec-WebSocket-Accept: " + HttpHeaderReader.ComputeAccept(key) + "\r\n\r\n";
            await HttpHeaderReader.WriteAsync(context.Stream, response, token);

            return WebSocketProtocol.CreateFromStream(context.Stream, true, null, options.KeepAliveInterval);
        }
    }
}
