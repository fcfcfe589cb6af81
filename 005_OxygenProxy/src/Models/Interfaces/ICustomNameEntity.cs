namespace OxygenProxy.Models.Interfaces
{
    /// <summary>
    /// A mixer entity that the user may give a name of his own.
    /// </summary>
    public interface ICustomNameEntity
    {
        string CustomName { get; }

        string DisplayName { get; }
    }
}
