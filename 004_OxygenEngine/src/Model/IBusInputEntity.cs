/*
 * Mixer entity that can feed a bus, with a settable gain; it is read from JSON through
 * JsonDeserializerHelper.
 */
using OxygenProxy;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Plugins;
using Newtonsoft.Json;

namespace OxygenEngine.Model
{
    [JsonConverter(typeof(JsonDeserializerHelper))]
    public interface IBusInputEntity : IMixerEntity
    {
        double GainValue { get; set; }
    }
}
