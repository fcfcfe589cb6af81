/*
 * Server-side contract that raises events as clients connect and send packets, and reports how
 * many clients are connected.
 */
using OxygenEngine.Plugins;

namespace OxygenEngine.Plugins.Communication
{
    public interface IOxygenServerCommunication
    {
        event ClientConnectingDelegate ClientConnecting;
        event ClientStateChangeDelegate ClientConnected;
        event ClientActivityDelegate ClientPacketReceived;

        int ConnectedClientsCount { get; }

    }
}
