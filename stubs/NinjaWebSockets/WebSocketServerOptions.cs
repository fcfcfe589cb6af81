/*
 * Stand-in for Ninja.WebSockets.WebSocketServerOptions (the library is not served by the package
 * registry here): what the engine's WebSocket server sets when it accepts a client.
 */
using System;

namespace Ninja.WebSockets
{
    public class WebSocketServerOptions
    {
        /// <summary>
        /// Interval of the pings the server sends while the connection is idle; zero sends none.
        /// </summary>
        public TimeSpan KeepAliveInterval { get; set; } = TimeSpan.Zero;
    }
}
