/*
 * Network information of this machine.
 */
using System.Net.NetworkInformation;

namespace GalvoRo.Helpers
{
    /// <summary>
    /// Lists the TCP connections that the operating system reports for this machine at the moment
    /// of the call.
    /// </summary>
    public static class NetworkHelper
    {
        public static TcpConnectionInformation[] GetActiveTcpConnections()
        {
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections();
        }
    }
}
