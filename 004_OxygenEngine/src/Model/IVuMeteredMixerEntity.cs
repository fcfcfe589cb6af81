using OxygenProxy;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Plugins;
using Newtonsoft.Json;

namespace OxygenEngine.Model
{
    public interface IMultifunctionVuMeterMixerEntity : IMixerEntity
    {
        VuMeter VuMeterPostGain { get; } // must be implementet for every single VuMEter if any.
    }

    [JsonConverter(typeof(JsonDeserializerHelper))]
    public interface IVuMeteredMixerEntity : IMixerEntity
    {
        VuMeter VuMeterPostGain { get; } // must be implementet for every single VuMEter if any.
        VuMeter VuMeterPreGain { get; } // May be implemented (null if not)
    }
}
