/*
 * Handler given a client's endpoint, its index and a connect flag.
 */
using System.Net;

namespace OxygenEngine.Plugins.Communication
{
    public delegate void ClientStateChangeDelegate(EndPoint ep, int index, bool connect);
}
