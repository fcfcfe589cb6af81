/*
 * Handler for a connecting client; a handler may set e.Cancel, which the raiser can check
 * afterwards.
 */
using System.ComponentModel;
using System.Net;

namespace OxygenEngine.Plugins.Communication
{
    public delegate void ClientConnectingDelegate(EndPoint ep, int index, CancelEventArgs e);
}
