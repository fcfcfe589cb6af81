namespace OxygenProxy.Models
{
    /// <summary>
    /// A web API data object that reads itself back from its JSON text.
    /// </summary>
    public interface IData
    {
        IData Parse(string reply);
    }
}
