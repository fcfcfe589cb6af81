/*
 * Adds to Bus an override source that can replace the bus input, chosen by InputMode: bus mode
 * clears the override and tone mode uses the Tone entity. Setting OverrideSource asks the engine
 * to mute the old source on this bus, raises OverrideSourceChanged, then sets the new source at
 * level 0.0. CopyFrom and CompareTo add InputMode to the base checks.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;
using System;
using System.ComponentModel;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Model {
  [JsonConverter(typeof(JsonDeserializerHelper))]
  public class BusOverridable : Bus {

    private Source overrideSource = null;
    /// <summary>
    /// Starts in bus mode, so there is no override until the mode changes.
    /// </summary>
    private BusInputMode inputMode = BusInputMode.bus;

    public BusOverridable() {
    }

    /// <summary>
    /// Constructor to be use ONLY during Engine initialization
    /// </summary>
    /// <param name="name"></param>
    public BusOverridable(string name): base(name) {
    }

    public delegate void OverrideSourceChangeDelegate(BusOverridable b);
    public event OverrideSourceChangeDelegate OverrideSourceChanged;

    [JsonIgnore]
    [WcfIgnore]
    public Source OverrideSource {
      get { return overrideSource; }
      set {
        // An unchanged value is skipped only once the engine state is loaded. Before that,
        // assigning the same source reruns the mute, event and apply steps.
        if (overrideSource == value && AbstractEngine.InstanceStateLoaded)
          return;
        
        // The old source is muted at MutedBLevel before the field changes, so it no longer feeds
        // this bus.
        if(overrideSource != null && AbstractEngine.Instance != null)
          AbstractEngine.Instance.SetBusSource(this, overrideSource, EngineHelper.MutedBLevel);

        overrideSource = value;
       
        // Raised after the field is updated, so handlers read the new source.
        if (OverrideSourceChanged != null)
          OverrideSourceChanged(this);

        if(overrideSource != null && AbstractEngine.Instance != null)
          AbstractEngine.Instance.SetBusSource(this, overrideSource, 0.0f);
        }
    }

    [TypeConverter(typeof(BusOverridableInputModeConverter))]
    [DisplayName("Input")]
    public BusInputMode InputMode {
      get {
        return inputMode;
      }
      set {
        // Setting the same mode returns early, so OverrideSource is not reassigned.
        if(inputMode == value) return;
        inputMode = value;

        if(inputMode == BusInputMode.bus)
          OverrideSource = null;
        else if(inputMode == BusInputMode.tone)
          OverrideSource = (Source)Tone;
      }
    }

    [JsonIgnore]
    [WcfIgnore]
    [Browsable(false)]
    public IBusInputEntity Tone { get; set; }

    public override void CopyFrom(Bus bus) {
      base.CopyFrom(bus);

      if (bus == null)
        return;
      BusOverridable bo = bus as BusOverridable;
      if (bo == null)
        return;

      // Assigned through the property, so copying a different mode also switches the override
      // source.
      this.InputMode = bo.InputMode;
    }

    public override bool CompareTo(Bus bus) {
      if (!base.CompareTo(bus))
        return false;
      if (bus == null)
        return false;
      BusOverridable bo = bus as BusOverridable;
      // A bus that isn't a BusOverridable compares unequal even when the base fields match.
      if (bo == null)
        return false;
      if(this.InputMode != bo.InputMode)
          return false;

      return true;
    }
  }
}
