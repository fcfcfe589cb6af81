/*
 * Builds a fresh, fully wired mixer for each model test, with a recording engine double, three
 * sources, three simple buses, a talkback bus, the monitoring buses of both rooms and two fader
 * channels. Test classes derive from it, and xUnit creates a new instance per test and calls
 * Dispose afterwards, so no mixer state carries over between tests. The constructor registers
 * sources and buses first, then assigns and initialises monitoring, and adds the fader channels
 * last. Snapshots are written to a temporary folder unique to the instance, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Sources;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    /// <summary>
    /// The engine instance and the surface registry are process-wide, so the model tests run one
    /// at a time.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class EngineModelCollection
    {
        /// <summary>
        /// Every model test class names this collection in its Collection attribute, so the string
        /// must match exactly for them to run one at a time.
        /// </summary>
        public const string Name = "Engine model";
    }

    /// <summary>
    /// A mixer wired as the engine start wires it: sources and buses handed over by the engine,
    /// fader channels added, monitoring buses of both rooms in place.
    /// </summary>
    public class ModelSetup : IDisposable
    {
        public RecordingEngine Engine { get; } = new RecordingEngine();
        public Mixer Mixer { get; } = new Mixer();
        public SourceEmpty Empty { get; } = new SourceEmpty("EMPTY");
        public Source Mic1 { get; } = new Source("MIC1");
        public Source Mic2 { get; } = new Source("MIC2");
        public BusSimple Pgm { get; } = new BusSimple("PGM");
        public BusSimple Sub { get; } = new BusSimple("SUB");
        public BusSimple Pfl { get; } = new BusSimple("PFL");
        public BusSingleSelection TalkBack { get; } = new BusSingleSelection("TB");
        public BusMonitoringControlRoomSpk CrSpeaker { get; } = new BusMonitoringControlRoomSpk("SPK CRM");
        public BusMonitoringControlRoomHdp CrHeadPhones { get; } = new BusMonitoringControlRoomHdp("HDP CRM");
        /// <summary>
        /// A new GUID per instance gives each test its own snapshot directory, so a file saved by
        /// one test cannot be read back by another.
        /// </summary>
        public string SnapshotFolder { get; } = Path.Combine(Path.GetTempPath(), "snapshots-" + Guid.NewGuid().ToString("N"));

        public ModelSetup()
        {
            // The engine double is told which bus is its PFL bus, and the same object is added to
            // the mixer's buses below, so gains recorded for PFL can be looked up with this.Pfl.
            this.Engine.UsePflBus(this.Pfl);
            this.Mixer.Snapshots.SnapshotRootPath = this.SnapshotFolder;
            // The empty source is registered like any other source, and tests assign it to clear a
            // channel's input.
            this.Mixer.UpdateSources(new List<Source> { this.Empty, this.Mic1, this.Mic2 });
            foreach (BusSimple bus in new[] { this.Pgm, this.Sub, this.Pfl })
                this.Mixer.Buses.Add(bus.Guid, bus);

            // Both control-room buses get the same four selectable sources with PGM as the
            // default, which MonitoringTests relies on when it expects PGM to be selected while no
            // override is set.
            foreach (BusMonitoring bus in new BusMonitoring[] { this.CrSpeaker, this.CrHeadPhones })
            {
                bus.AddSelectableSource(this.Pgm);
                bus.AddSelectableSource(this.Sub);
                bus.AddSelectableSource(this.Pfl);
                bus.AddSelectableSource(this.TalkBack);
                bus.DefaultSource = this.Pgm;
            }
            // The studio buses are created inline and not exposed as properties; InitMonitoring
            // runs only once all four room buses are assigned.
            this.Mixer.MonitoringControlRoom.CrSpeaker = this.CrSpeaker;
            this.Mixer.MonitoringControlRoom.CrHeadPhones = this.CrHeadPhones;
            this.Mixer.MonitoringStudio.StSpeaker = new BusMonitoringStudioSpk("SPK STD");
            this.Mixer.MonitoringStudio.StHeadPhones = new BusMonitoringStudioHdp("HDP STD");
            this.Mixer.InitMonitoring();

            // Creates channels 1 and 2, which Channel(id) then returns from the FaderChannels
            // dictionary.
            this.Mixer.AddFaderChannel(1, false);
            this.Mixer.AddFaderChannel(2, false);
        }

        public FaderChannel Channel(int id)
        {
            return this.Mixer.FaderChannels[id];
        }

        /// <summary>
        /// The mixer is disposed before its snapshot folder is deleted recursively, and only if
        /// that folder was ever created.
        /// </summary>
        public void Dispose()
        {
            this.Mixer.Dispose();
            if (Directory.Exists(this.SnapshotFolder))
                Directory.Delete(this.SnapshotFolder, true);
        }
    }
}
