namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    /// <summary>
    /// A home page: MenuDisplay shows the current home page in its place.
    /// </summary>
    public interface IHomePage
    {
    }
}
