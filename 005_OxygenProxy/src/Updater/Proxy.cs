namespace OxygenUpdater
{
    /// <summary>
    /// The object that ProxySingleton hands out; nothing reads a member of it yet.
    /// </summary>
    public class Proxy
    {
    }
}
