/*
 * Client-side communication contract that exposes only a read-only ClientStats object.
 */
namespace OxygenEngine.Plugins.Communication
{
    public interface IOxygenClientCommunication
    {
        ClientStats Stats { get; }
    }
}
