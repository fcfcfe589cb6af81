namespace OxygenProxy.Models.Interfaces
{
    /// <summary>
    /// An entity of the mixer model (source, output, bus, setting) known by its name and guid.
    /// </summary>
    public interface IMixerEntity
    {
        string Name { get; }

        string Guid { get; }

        bool Enabled { get; }
    }
}
