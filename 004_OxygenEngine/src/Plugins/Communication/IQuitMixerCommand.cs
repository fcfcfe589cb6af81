namespace OxygenEngine.Plugins.Communication
{
    /// <summary>
    /// Marks an Easy command that ends the client's session: the Easy client closes the
    /// connection after answering it.
    /// </summary>
    public interface IQuitMixerCommand
    {
    }
}
