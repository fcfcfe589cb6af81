/*
 * Stand-in for Ninja.WebSockets.IWebSocketServerFactory (the library is not served by the package
 * registry here): what the engine's WebSocket server calls to read a request and accept a client.
 */
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ninja.WebSockets
{
    public interface IWebSocketServerFactory
    {
        Task<WebSocketHttpContext> ReadHttpHeaderFromStreamAsync(Stream stream, CancellationToken token = default(CancellationToken));

        Task<WebSocket> AcceptWebSocketAsync(WebSocketHttpContext context, WebSocketServerOptions options, CancellationToken token = default(CancellationToken));
    }
}
