/*
 * Extends Bus with a list of sources and optional in/out streaming settings. ApplyInOutStreaming
 * passes the bus to a streaming-capable engine and attaches it to its output. When streaming is
 * enabled, it also builds an OutputInOutStreaming from the settings. The status property forwards
 * changes to the surface manager, and CopyFrom sets a flag so that the next status assignment is
 * forwarded even if the value did not change.
 */
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Model.Streaming;
using OxygenProxy;
using System.Collections.Generic;

namespace OxygenEngine.Model {
  public class BusNMinusOne : Bus, IInOutStreamableMixerEntity {

    public BusNMinusOne() {
      SourcesMinus = new List<Source>();
    }

    public BusNMinusOne(string name) : base(name) {
      SourcesMinus = new List<Source>();
    }

    /// <summary>
    /// Only this constructor creates InOutStreamingSettings. With the other constructors it stays
    /// null, so ApplyInOutStreaming returns at once and CopyFrom and CompareTo skip the streaming
    /// part.
    /// </summary>
    public BusNMinusOne(string name, Output nMinusOneOutput) : base(name) {
      SourcesMinus = new List<Source>();
      InOutStreamingSettings = new InOutStreaming(this);
      InOutStreamingSettings.Name = name;
      this.nMinusOneOutput = nMinusOneOutput;
    }

    [JsonIgnore]
    public List<Source> SourcesMinus { get; set; } = null;

    public InOutStreaming InOutStreamingSettings { get; set; } = null;

    StreamingStatus inOutStreamingStatus;
    bool inOutInitializing;
    public StreamingStatus InOutStreamingStatus {
      get {
        return inOutStreamingStatus;
      }
      set {
        // A set is skipped only when the value is unchanged and no CopyFrom has run since. The
        // first assignment after a copy always notifies the surface and clears the flag.
        if(inOutStreamingStatus == value && inOutInitializing == false)
          return;
        inOutInitializing = false;
        inOutStreamingStatus = value;

        SurfaceManager.Instance.InvokeMethod("SetInOutStreamingStatus", inOutStreamingStatus);
      }
    }

    Outputs.Output nMinusOneOutput = null;
    public void ApplyInOutStreaming() {

      if(InOutStreamingSettings == null)
        return;

      if(AbstractEngine.Instance == null)
        return;

      // Engines that don't implement IStreamingEngine skip this call, but the output is still
      // wired below.
      if (AbstractEngine.Instance is IStreamingEngine)
        (AbstractEngine.Instance as IStreamingEngine).ApplyInOutStreaming(this);

      if (InOutStreamingSettings.Enable) {
        // A null output, or one that is already an OutputInOutStreaming, is replaced on every call
        // by a new one built from the current RemotePc and OutputPort. An output of any other type
        // is kept.
        if(nMinusOneOutput == null || nMinusOneOutput is OutputInOutStreaming) {
          nMinusOneOutput = new OutputInOutStreaming("IN/OUT STREAMING") { Name = this.Name };
          (nMinusOneOutput as OutputInOutStreaming).RemoteURL = InOutStreamingSettings.RemotePc;
          (nMinusOneOutput as OutputInOutStreaming).RemotePort = InOutStreamingSettings.OutputPort;
        }
        nMinusOneOutput.SelectedBus = this;
      }
      else {
        // With streaming disabled, an existing output is still pointed at this bus.
        if(nMinusOneOutput != null)
          nMinusOneOutput.SelectedBus = this;
      }
    }


    public override void CopyFrom(Bus bus) {
      base.CopyFrom(bus);

      // The flag is set even when there are no settings or the source isn't a BusNMinusOne, so the
      // next status set always notifies.
      inOutInitializing = true;
      if(InOutStreamingSettings != null) {
        if(bus is BusNMinusOne)
          InOutStreamingSettings.CopyFrom((bus as BusNMinusOne).InOutStreamingSettings);
      }

    }

    public override bool CompareTo(Bus bus) {

      if(!base.CompareTo(bus)) 
        return false;

      // Compares the streaming settings only when this bus has them and the other bus is a
      // BusNMinusOne; otherwise the base result stands.
      if(InOutStreamingSettings != null) {
        if (bus is BusNMinusOne) 
          return InOutStreamingSettings.CompareTo((bus as BusNMinusOne).InOutStreamingSettings);
      }

      return true;
    }
  }

}
