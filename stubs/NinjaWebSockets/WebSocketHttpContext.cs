/*
 * Stand-in for Ninja.WebSockets.WebSocketHttpContext (the library is not served by the package
 * registry here): the HTTP request a client opened the connection with, and the client's token,
 * sent in the header named by GalvoRo.HttpHelper.TaltavioTokenKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalvoRo;

namespace Ninja.WebSockets
{
    public class WebSocketHttpContext
    {
        public WebSocketHttpContext(string httpHeader, Dictionary<string, string> headers, string path, Stream stream)
        {
            this.HttpHeader = httpHeader;
            this.Headers = headers;
            this.Path = path;
            this.Stream = stream;
        }

        /// <summary>
        /// The request line and headers as received.
        /// </summary>
        public string HttpHeader { get; private set; }

        /// <summary>
        /// Request headers by name (names compare without case).
        /// </summary>
        public Dictionary<string, string> Headers { get; private set; }

        public string Path { get; private set; }

        /// <summary>
        /// The connection's stream, positioned after the request.
        /// </summary>
        public Stream Stream { get; private set; }

        /// <summary>
        /// True when the request asks to upgrade the connection to a WebSocket.
        /// </summary>
        public bool IsWebSocketRequest
        {
            get
            {
                string upgrade;
                return this.Headers.TryGetValue("Upgrade", out upgrade) && upgrade.IndexOf("websocket", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// The client's token, or null when the request carries none.
        /// </summary>
        public string Token
        {
            get
            {
                string token;
                return this.Headers.TryGetValue(HttpHelper.TaltavioTokenKey, out token) ? token : null;
            }
        }
    }
}
