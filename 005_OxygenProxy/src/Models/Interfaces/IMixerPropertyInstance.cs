using OxygenProxy.Common;

namespace OxygenProxy.Models.Interfaces
{
    /// <summary>
    /// The properties of a mixer that the web API reaches, by their API key (for example ".FaderChannels.1.Gain").
    /// </summary>
    public interface IMixerPropertyInstance
    {
        bool ContainsKey(string key);

        MixerPropertyInfo Get(string key);
    }
}
