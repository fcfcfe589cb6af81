/*
 * Proxy command kinds: Get and Set, numbered 0 and 1.
 */
namespace OxygenProxy
{
    public enum ProxyCommand
    {
        Get,
        Set
    }
}
