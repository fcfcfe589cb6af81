/*
 * Connection state reported by IOxygenCommunication.Status, where Idle is the zero default.
 */
namespace OxygenEngine.Plugins.Communication
{
    public enum SocketStatus
    {
        Idle,
        Open,
        Closed
    }
}
