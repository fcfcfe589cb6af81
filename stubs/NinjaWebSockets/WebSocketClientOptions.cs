/*
 * Stand-in for Ninja.WebSockets.WebSocketClientOptions (the library is not served by the package
 * registry here): what the engine's WebSocket client sets before it connects.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;

namespace Ninja.WebSockets
{
    public class WebSocketClientOptions
    {
        /// <summary>
        /// Interval of the pings the client sends while the connection is idle; zero sends none.
        /// </summary>
        public TimeSpan KeepAliveInterval { get; set; } = WebSocket.DefaultKeepAliveInterval;

        /// <summary>
        /// Sends small frames at once (no Nagle delay).
        /// </summary>
        public bool NoDelay { get; set; }

        /// <summary>
        /// Headers added to the upgrade request, such as the client's token.
        /// </summary>
        public Dictionary<string, string> AdditionalHttpHeaders { get; } = new Dictionary<string, string>();
    }
}
