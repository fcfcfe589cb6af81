namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    /// <summary>
    /// A page that MenuDisplay shows without asking for the access code.
    /// </summary>
    public interface ICodeBypassablePage
    {
    }
}
