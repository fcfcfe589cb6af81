/*
 * Handler for client activity, given an endpoint, an index and a CancelEventArgs.
 */
using System.ComponentModel;
using System.Net;

namespace OxygenEngine.Plugins.Communication
{
    public delegate void ClientActivityDelegate(EndPoint ep, int index, CancelEventArgs e);
}
