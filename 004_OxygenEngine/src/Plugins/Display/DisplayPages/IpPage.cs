namespace OxygenEngine.Plugins.Display.DisplayPages
{
    /// <summary>
    /// A page of the network settings: while a network reboot is pending, MenuDisplay still lets these pages show.
    /// </summary>
    public interface IpPage : IDisplayPage
    {
    }
}
