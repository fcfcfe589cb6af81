/*
 * HTTP names shared by the clients and servers of the project.
 */
namespace GalvoRo
{
    public static class HttpHelper
    {
        /// <summary>
        /// Name of the HTTP header that carries a client's token when it opens a WebSocket.
        /// </summary>
        public const string TaltavioTokenKey = "Taltavio-Token";
    }
}
