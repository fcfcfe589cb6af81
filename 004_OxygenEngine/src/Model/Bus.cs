/*
 * Models a mixer bus whose settings go through a custom JSON converter, while its sub-bus list and
 * two VU meters are kept out of JSON and marked WcfIgnore. The named constructor builds the list
 * and both meters. CopyFrom and CompareTo handle only the name and the post-gain meter's enable
 * flag, and subclasses extend them by calling the base first.
 */
using Newtonsoft.Json;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenEngine.Model {
  [JsonConverter(typeof(JsonDeserializerHelper))]
  public class Bus : AbstractMixerEntity,
    IVuMeteredMixerEntity, IBusInputEntity, IBus, IMultifunctionVuMeterMixerEntity {

    /// <summary>
    /// Sets no fields, so NMinusOneBuses and both VU meters stay null when this constructor is
    /// used.
    /// </summary>
    public Bus() {
    }

    /// <summary>
    /// Constructor to be use ONLY during Engine initialization
    /// </summary>
    /// <param name="name"></param>
    public Bus(string name) {
      this.name = name;
      // The guid is set to the name, so the name also serves as this bus's identity.
      this.guid = name;

      NMinusOneBuses = new List<BusNMinusOne>();
      // The post-gain meter starts enabled and the pre-gain meter disabled, and both carry the bus
      // name.
      VuMeterPostGain = new VuMeter { Enable = true, Name = this.name };
      VuMeterPreGain = new VuMeter { Enable = false, Name = this.name };
    }

    /// <summary>
    /// A null source is ignored. Otherwise it copies the name, and copies the post-gain Enable flag
    /// only when the source has a post-gain meter.
    /// </summary>
    public virtual void CopyFrom(Bus bus) {
      if(bus == null) return;
      this.Name = bus.name;
      if(bus.VuMeterPostGain != null)
        this.VuMeterPostGain.Enable = bus.VuMeterPostGain.Enable;
    }

    /// <summary>
    /// Returns true only when the names match and the post-gain Enable flags match. Through the
    /// null-conditional, two missing meters compare equal, while a missing meter and a present one
    /// compare unequal.
    /// </summary>
    public virtual bool CompareTo(Bus bus) {
      if(bus == null) return false;
      else if(this.Name != bus.Name) return false;
      else if(this.VuMeterPostGain?.Enable != bus.VuMeterPostGain?.Enable) return false;
      return true;
    }

    [Browsable(false)]
    public double GainValue { get; set; }

    [JsonIgnore]
    [Browsable(false)]
    public OutputMode FaderOutputMode { get; set; }

    [JsonIgnore]
    [WcfIgnore]
    public List<BusNMinusOne> NMinusOneBuses { get;  private set; }

    [JsonIgnore]
    [WcfIgnore]
    public VuMeter VuMeterPostGain { get;  private set; }

    [JsonIgnore]
    [WcfIgnore]
    public VuMeter VuMeterPreGain { get;  private set; }
  }
}
