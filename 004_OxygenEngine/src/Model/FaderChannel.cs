/*
 * One channel strip of the console: two selectable sources (A/B, ChB picks B), a fader gain, an
 * on/start switch and the buses the channel is routed to. Every change that alters what a bus
 * receives raises EngineGainChange with the gain this channel sends its active source to that bus:
 * the fader gain while the channel is on and the bus is enabled, 0 dB on the PFL bus (pre-fader
 * listen) while PFL is enabled, muted otherwise; on AUX1/AUX2 the active source's PRE FADER mode sends
 * 0 dB while the channel is on, PRE FADER ALWAYS ON 0 dB. The Mixer sums the channels and drives the engine.
 * The active source's gain and EQ switch are handed to the surfaces that show them per channel.
 * Snapshot values arriving while the channel is on are kept pending and applied when it goes off.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model
{
    public class FaderChannel : AbstractMixerEntity
    {
        #region delegates

        /// <summary>
        /// The gain is the level this channel sends the given source to the given bus.
        /// EngineHelper.MutedBLevel means muted.
        /// </summary>
        public delegate void EngineGainChangeDelegate(FaderChannel sender, Bus bus, Source source, double gain);
        public delegate void FaderGainChangedDelegate(FaderChannel sender, double faderGain, bool on);
        public delegate void FaderChannelSourceDelegate(FaderChannel sender, Source source);
        public delegate void FaderChannelDelegate(FaderChannel sender);
        /// <summary>
        /// The channel has no bus list of its own apart from its enabled buses. The Pfl setter
        /// looks up the PFL bus through this request, and with no subscriber, setting Pfl does
        /// nothing.
        /// </summary>
        public delegate Bus GetBusByIdDelegate(FaderChannel sender, string busId);

        #endregion

        #region events

        public event EngineGainChangeDelegate EngineGainChange;
        public event FaderGainChangedDelegate FaderGainChanged;
        public event FaderChannelSourceDelegate ActiveSourceRemoved;
        public event FaderChannelDelegate SourceRefresh;
        public event FaderChannelDelegate ButtonColorEdit;
        public event FaderChannelDelegate FaderColorEdit;
        public event GetBusByIdDelegate GetBusByIdRequest;

        #endregion

        #region members

        /// <summary>
        /// Compared against Bus.Guid, and in IsBusEnable(string) also against Bus.Name.
        /// </summary>
        private const string PflBusGuid = "PFL";

        private Source selectedSourceA;
        private Source selectedSourceB;
        /// <summary>
        /// These strings keep a selection that could not be resolved to a Source yet, so the guid
        /// getters can still return it for saving.
        /// </summary>
        private string selectedSourceA_guid = string.Empty;
        private string selectedSourceB_guid = string.Empty;
        private bool chB;
        private bool start;
        private bool isPrivate;
        private bool activeSourceF1;
        /// <summary>
        /// The fader starts at the muted level, so a newly made channel sends nothing post-fader.
        /// </summary>
        private double gain = EngineHelper.MutedBLevel;
        /// <summary>
        /// Holds the saved form of the routing. SetBusEnable keeps it in step with EnabledBuses.
        /// Its setter replaces only the names, and EnabledBuses is filled by SetBusEnable.
        /// </summary>
        private List<string> enabledBuses_guids = new List<string>();

        /// <summary>
        /// Snapshot state: a null slot or a null chBSnapshot means "leave unchanged". snapshotBuses
        /// keeps the last wish per bus until ApplySnapshot runs and clears them all.
        /// </summary>
        private bool snapshotPending;
        private Source snapshotSourceA;
        private Source snapshotSourceB;
        private bool? chBSnapshot;
        private Dictionary<Bus, bool> snapshotBuses = new Dictionary<Bus, bool>();

        #endregion

        #region constructors

        /// <summary>
        /// The name and guid are both "CH" plus the id; for example, id 3 gives "CH3".
        /// </summary>
        public FaderChannel(int id)
        {
            this.ID = id;
            this.name = "CH" + id;
            this.guid = "CH" + id;
            this.EnabledBuses = new List<Bus>();
            // Keyed by bus/source pair. A muted former source keeps its entry, holding the muted
            // level, until ClearCache.
            this.GainCache = new Dictionary<KeyValuePair<Bus, Source>, double>();
        }

        #endregion

        #region properties

        public int ID { get; private set; }

        public bool IsVirtual { get; set; }

        [Browsable(false)]
        public bool IsVjPro { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public List<Source> Sources { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public AudioSettings AudioSettings { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public SurfaceSettings SurfaceSettings { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public NMinusOneController NMinusOneController { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public bool SetPageShowing { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public bool EqPageShowing { get; set; }

        /// <summary>
        /// Last gain sent for each bus / source pair
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public Dictionary<KeyValuePair<Bus, Source>, double> GainCache { get; private set; }

        [JsonIgnore]
        [Browsable(false)]
        public List<Bus> EnabledBuses { get; private set; }

        [Browsable(false)]
        public List<string> EnabledBuses_guids
        {
            get { return this.enabledBuses_guids; }
            set { this.enabledBuses_guids = value ?? new List<string>(); }
        }

        [JsonIgnore]
        [Browsable(false)]
        public Source SelectedSourceA
        {
            get { return this.selectedSourceA; }
            set { this.SetSource(false, value); }
        }

        [JsonIgnore]
        [Browsable(false)]
        public Source SelectedSourceB
        {
            get { return this.selectedSourceB; }
            set { this.SetSource(true, value); }
        }

        [TypeConverter(typeof(FaderChannelSourceConverter))]
        public string SelectedSourceA_guid
        {
            // The resolved source's Guid wins. Without a resolved source, the stored string is
            // returned unchanged.
            get { return this.selectedSourceA != null ? this.selectedSourceA.Guid : this.selectedSourceA_guid; }
            set
            {
                this.selectedSourceA_guid = value;
                // If Sources is not set yet or holds no source with that guid, only the string is
                // stored and the current source stays selected.
                Source s = this.FindSource(value);
                if (s != null)
                    this.SelectedSourceA = s;
            }
        }

        [TypeConverter(typeof(FaderChannelSourceConverter))]
        public string SelectedSourceB_guid
        {
            get { return this.selectedSourceB != null ? this.selectedSourceB.Guid : this.selectedSourceB_guid; }
            set
            {
                this.selectedSourceB_guid = value;
                Source s = this.FindSource(value);
                if (s != null)
                    this.SelectedSourceB = s;
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public Source ActiveSource
        {
            get { return this.chB ? this.selectedSourceB : this.selectedSourceA; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public string DisplayName
        {
            // Falls back to the channel's own name when the active slot is empty.
            get { return this.ActiveSource != null ? this.ActiveSource.DisplayName : this.Name; }
        }

        public bool ChB
        {
            get { return this.chB; }
            set
            {
                if (this.chB == value)
                    return;

                // The old active source is muted on every enabled bus before the flip. Once it is
                // no longer active, nothing else would send it a new gain. ActiveSourceChanged
                // then moves the handlers and sends the new source's gains.
                Source old = this.ActiveSource;
                this.MuteSource(old);
                this.chB = value;
                this.ActiveSourceChanged(old);
            }
        }

        public double Gain
        {
            get { return this.gain; }
            set
            {
                // The comparison is exact on the double, so only a real change re-sends the bus
                // gains.
                if (this.gain == value)
                    return;

                this.gain = value;
                // The fader listeners get the on state along with the gain. All enabled buses are
                // then re-sent, because post-fader sends follow the fader.
                this.FaderGainChanged?.Invoke(this, this.gain, this.start);
                this.SendAllBusGains();
            }
        }

        public bool Start
        {
            get { return this.start; }
            set
            {
                if (this.start == value)
                    return;

                this.start = value;
                // Going on or off re-sends every bus. Post-fader and PRE FADER sends switch
                // between their level and muted. PFL and PRE FADER ALWAYS ON stay at 0 dB either
                // way.
                this.SendAllBusGains();

                // A snapshot held back while the channel was on is applied once it goes off, after
                // the gains for the new state have been sent.
                if (!this.start && this.snapshotPending)
                    this.ApplySnapshot();

                this.RefreshState(null);
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public bool Private
        {
            get { return this.isPrivate; }
            set
            {
                if (this.isPrivate == value)
                    return;

                this.isPrivate = value;
                this.RefreshState(null);
            }
        }

        /// <summary>
        /// True while the F1 button of the active source is lit
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public bool ActiveSourceF1
        {
            get { return this.activeSourceF1; }
            private set
            {
                if (this.activeSourceF1 == value)
                    return;

                this.activeSourceF1 = value;
                NotifyPropertyChanged();
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public bool Pfl
        {
            get { return this.IsBusEnable(PflBusGuid); }
            set
            {
                Bus pfl = this.GetBusByIdRequest?.Invoke(this, PflBusGuid);
                if (pfl != null)
                    this.SetBusEnable(pfl, value);
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public FaderChannelState State
        {
            get
            {
                // The order gives precedence. For example, a channel that is on, private and has a
                // pending snapshot reports snapshot_ready. An off channel always reports off.
                if (!this.start)
                    return FaderChannelState.off;
                if (this.snapshotPending)
                    return FaderChannelState.snapshot_ready;
                return this.isPrivate ? FaderChannelState.priv : FaderChannelState.on;
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public Source SnapShotSourceA
        {
            get { return this.snapshotSourceA; }
            set
            {
                this.snapshotSourceA = value;
                // Each snapshot setter queues at once. If the channel is off, the value is applied
                // immediately; otherwise the leds switch to snapshot_ready.
                this.QueueSnapshot();
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public Source SnapShotSourceB
        {
            get { return this.snapshotSourceB; }
            set
            {
                this.snapshotSourceB = value;
                this.QueueSnapshot();
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public bool ChBSnapshot
        {
            // With no snapshot value set, this reports the current ChB.
            get { return this.chBSnapshot ?? this.chB; }
            set
            {
                this.chBSnapshot = value;
                this.QueueSnapshot();
            }
        }

        #endregion

        #region methods

        public bool IsBusEnable(Bus bus)
        {
            return bus != null && this.EnabledBuses.Contains(bus);
        }

        public bool IsBusEnable(string busName)
        {
            return this.EnabledBuses.Any(b => b.Guid == busName || b.Name == busName);
        }

        public void SetBusEnable(Bus bus, bool enable)
        {
            this.SetBusEnable(bus, enable, true);
        }

        /// <summary>
        /// Route the channel to a bus (or remove it) and send the resulting gain
        /// </summary>
        /// <param name="refresh">Refresh the bus leds of the surfaces</param>
        public void SetBusEnable(Bus bus, bool enable, bool refresh)
        {
            // A null bus or an unchanged routing returns early. That prevents duplicate list
            // entries and repeated gain messages.
            if (bus == null || this.IsBusEnable(bus) == enable)
                return;

            if (enable)
            {
                this.EnabledBuses.Add(bus);
                this.enabledBuses_guids.Add(bus.Guid);
            }
            else
            {
                this.EnabledBuses.Remove(bus);
                this.enabledBuses_guids.Remove(bus.Guid);
            }

            // This is sent after the list update so GetBusGain sees the new routing. For example,
            // removing a bus makes IsBusEnable false, and the muted level is sent for the active
            // source.
            this.SendBusGain(bus, this.ActiveSource);
            this.NMinusOneController?.EvaluateStateAsync();

            // ApplySnapshot passes false here. When it is reached through Start, the following
            // RefreshState redraws the leds of the enabled buses.
            if (refresh)
                SurfaceManager.Instance.InvokeMethod("SetBusLed", this.ID, bus, this.ActiveSource, this.GetBusLedState(bus));

            // the PFL key has its own led on the surfaces (their bus leds know PGM, SUB, AUX1, AUX2 only)
            if (bus.Guid == PflBusGuid)
                SurfaceManager.Instance.InvokeMethod("SetPflLed", this.ID, this.Pfl ? this.State | FaderChannelState.on : FaderChannelState.off);
        }

        /// <summary>
        /// Bus assignment coming from a snapshot: applied now when the channel is off, else when it goes off
        /// </summary>
        public void SetBusEnableSnaphot(Bus bus, bool enable)
        {
            if (bus == null)
                return;

            // Repeated calls for one bus overwrite each other, so only the last wish is applied.
            this.snapshotBuses[bus] = enable;
            this.QueueSnapshot();
        }

        /// <summary>
        /// True when the source of the active slot may be changed (not while the channel is on)
        /// </summary>
        public bool CheckSourceAssignPermission()
        {
            return !this.start;
        }

        public bool SelectedSourceASet(Source source, bool force)
        {
            // The permission check applies only when the target slot is the active one. The
            // inactive slot can always be changed, and force skips the check.
            if (!force && !this.chB && !this.CheckSourceAssignPermission())
                return false;

            this.SelectedSourceA = source;
            return true;
        }

        public bool SelectedSourceBSet(Source source, bool force)
        {
            if (!force && this.chB && !this.CheckSourceAssignPermission())
                return false;

            this.SelectedSourceB = source;
            return true;
        }

        public void ClearCache()
        {
            this.GainCache.Clear();
        }

        public void Refresh(ISurface surface)
        {
            // State and source are read once so every message in this refresh describes the same
            // moment.
            FaderChannelState state = this.State;
            Source src = this.ActiveSource;

            SurfaceManager.Instance.InvokeMethod(surface, "SetChannelActiveSource", this.ID, src);
            SurfaceManager.Instance.InvokeMethod(surface, "SetChannelSourceA", this.ID, this.selectedSourceA);
            SurfaceManager.Instance.InvokeMethod(surface, "SetChannelSourceB", this.ID, this.selectedSourceB);
            SurfaceManager.Instance.InvokeMethod(surface, "SetOnStartLed", this.ID, src, state, state);
            SurfaceManager.Instance.InvokeMethod(surface, "SetFaderLed", this.ID, src, state);
            SurfaceManager.Instance.InvokeMethod(surface, "SetPflLed", this.ID, this.Pfl ? state | FaderChannelState.on : FaderChannelState.off);
            SurfaceManager.Instance.InvokeMethod(surface, "SetChBLed", this.ID, src, this.chB ? ButtonLedState.on : ButtonLedState.off);
            if (src != null)
            {
                SurfaceManager.Instance.InvokeMethod(surface, "SetChannelSourceGain", this.ID, src.GainValue);
                if (src.Eq != null)
                    SurfaceManager.Instance.InvokeMethod(surface, "SetEqButtonLed", this.ID, src, src.Eq.Enable, this.EqPageShowing);
            }

            // Leds are sent for every available bus, not only the routed ones, so unrouted buses
            // are drawn off here.
            if (AbstractEngine.Instance != null)
            {
                foreach (Bus bus in AbstractEngine.Instance.AvailableBuses)
                    SurfaceManager.Instance.InvokeMethod(surface, "SetBusLed", this.ID, bus, src, this.GetBusLedState(bus));
            }

            SurfaceManager.Instance.InvokeMethod(surface, "SetChannelStateChange", this.ID, src, state);
            this.RefreshButtonColors(surface);
        }

        public void RefreshButtonColors(ISurface surface)
        {
            if (this.ActiveSource != null)
                this.ActiveSource.RefreshButtonColors(surface);
        }

        public void RefreshFaderColor(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetFaderLed", this.ID, this.ActiveSource, this.State);
        }

        /// <summary>
        /// Led state of a bus button: off when not routed, warm when routed with the channel off
        /// </summary>
        private FaderChannelState GetBusLedState(Bus bus)
        {
            if (!this.IsBusEnable(bus))
                return FaderChannelState.off;
            // A routed bus shows the channel state while on, and warm_under while off.
            return this.start ? this.State : FaderChannelState.warm_under;
        }

        private void RefreshState(ISurface surface)
        {
            FaderChannelState state = this.State;
            SurfaceManager.Instance.InvokeMethod(surface, "SetOnStartLed", this.ID, this.ActiveSource, state, state);
            SurfaceManager.Instance.InvokeMethod(surface, "SetChannelStateChange", this.ID, this.ActiveSource, state);
            // Only enabled buses are redrawn. The copy lets the loop finish even if the list
            // changes during a call.
            foreach (Bus bus in this.EnabledBuses.ToList())
                SurfaceManager.Instance.InvokeMethod(surface, "SetBusLed", this.ID, bus, this.ActiveSource, this.GetBusLedState(bus));
        }

        private Source FindSource(string guid)
        {
            // An empty or null guid, or a missing source list, gives null and leaves the selection
            // unchanged.
            if (string.IsNullOrEmpty(guid) || this.Sources == null)
                return null;

            return this.Sources.FirstOrDefault(s => s.Guid == guid);
        }

        private void SetSource(bool slotB, Source value)
        {
            Source current = slotB ? this.selectedSourceB : this.selectedSourceA;
            if (current == value)
                return;

            // A slot is active when it matches chB: slot B with ChB set, or slot A with ChB clear.
            bool active = slotB == this.chB;
            if (active)
                this.MuteSource(current);

            if (slotB)
            {
                this.selectedSourceB = value;
                this.selectedSourceB_guid = value != null ? value.Guid : string.Empty;
            }
            else
            {
                this.selectedSourceA = value;
                this.selectedSourceA_guid = value != null ? value.Guid : string.Empty;
            }

            // Changing the inactive slot sends no gains. The engine only hears about the active
            // source, so listeners are just told to refresh.
            if (active)
                this.ActiveSourceChanged(current);
            else
                this.SourceRefresh?.Invoke(this);
        }

        private void ActiveSourceChanged(Source old)
        {
            if (old != null)
            {
                // The handlers are removed before being added to the new source. If A and B hold
                // the same source and ChB flips, the source is unhooked and hooked again, and
                // ActiveSourceRemoved is not raised.
                old.OnStartChangeRequestReceived -= this.ActiveSource_OnStartChangeRequestReceived;
                old.OnStartToggleRequestReceived -= this.ActiveSource_OnStartToggleRequestReceived;
                old.ButtonColorEdit -= this.ActiveSource_ButtonColorEdit;
                old.FaderColorEdit -= this.ActiveSource_FaderColorEdit;
                old.FButtonStatusChange -= this.ActiveSource_FButtonStatusChange;
                old.BalPanValueChange -= this.ActiveSource_BalPanValueChange;
                old.AUXModeChanged -= this.ActiveSource_AUXModeChanged;
                old.GainValueChange -= this.ActiveSource_GainValueChange;
                old.EqEvent -= this.ActiveSource_EqEvent;
                if (old != this.ActiveSource)
                    this.ActiveSourceRemoved?.Invoke(this, old);
            }

            Source src = this.ActiveSource;
            if (src != null)
            {
                src.OnStartChangeRequestReceived += this.ActiveSource_OnStartChangeRequestReceived;
                src.OnStartToggleRequestReceived += this.ActiveSource_OnStartToggleRequestReceived;
                src.ButtonColorEdit += this.ActiveSource_ButtonColorEdit;
                src.FaderColorEdit += this.ActiveSource_FaderColorEdit;
                src.FButtonStatusChange += this.ActiveSource_FButtonStatusChange;
                src.BalPanValueChange += this.ActiveSource_BalPanValueChange;
                src.AUXModeChanged += this.ActiveSource_AUXModeChanged;
                src.GainValueChange += this.ActiveSource_GainValueChange;
                src.EqEvent += this.ActiveSource_EqEvent;
            }

            // The new source's F1 state is unknown until its next FButtonStatusChange, so it is
            // cleared here.
            this.ActiveSourceF1 = false;

            this.SendAllBusGains();
            this.SourceRefresh?.Invoke(this);
        }

        /// <summary>
        /// GPI and surface requests are treated alike, since sentByGPI is not used.
        /// </summary>
        private void ActiveSource_OnStartChangeRequestReceived(bool on, bool sentByGPI)
        {
            this.Start = on;
        }

        private void ActiveSource_OnStartToggleRequestReceived()
        {
            this.Start = !this.start;
        }

        private void ActiveSource_FButtonStatusChange(int buttonIndex, ButtonLedState state, FModesButton buttonMode)
        {
            // Only button 1 is tracked, and any state other than off counts as lit.
            if (buttonIndex == 1)
                this.ActiveSourceF1 = state != ButtonLedState.off;
        }

        /// <summary>
        /// The engine applies the balance with the bus gains: send them again
        /// </summary>
        private void ActiveSource_BalPanValueChange(double balPanValue)
        {
            this.SendAllBusGains();
        }

        /// <summary>
        /// The AUX buses take the source's PRE/POST FADER mode with the bus gains: send them again
        /// </summary>
        private void ActiveSource_AUXModeChanged(string busId, OutputMode mode)
        {
            this.SendAllBusGains();
        }

        private void ActiveSource_GainValueChange(double gain)
        {
            SurfaceManager.Instance.InvokeMethod("SetChannelSourceGain", this.ID, gain);
        }

        private void ActiveSource_EqEvent(bool enable)
        {
            SurfaceManager.Instance.InvokeMethod("SetEqButtonLed", this.ID, this.ActiveSource, enable, this.EqPageShowing);
        }

        private void ActiveSource_ButtonColorEdit()
        {
            this.ButtonColorEdit?.Invoke(this);
        }

        private void ActiveSource_FaderColorEdit()
        {
            this.FaderColorEdit?.Invoke(this);
        }

        /// <summary>
        /// Gain this channel sends to a bus
        /// </summary>
        private double GetBusGain(Bus bus)
        {
            // Worked cases: an unrouted bus is muted. PFL, or AUX with PRE FADER ALWAYS ON, gives
            // 0 even while off. Otherwise an off channel is muted. While on, PRE FADER gives 0 and
            // the rest give the fader gain, for example -10 gives -10.
            if (!this.IsBusEnable(bus))
                return EngineHelper.MutedBLevel;

            OutputMode mode = this.GetAuxOutputMode(bus);
            if (bus.Guid == PflBusGuid || mode == OutputMode.Pre_fader_always_on)
                return 0;

            if (!this.start)
                return EngineHelper.MutedBLevel;
            return mode == OutputMode.Pre_fader ? 0 : this.gain;
        }

        /// <summary>
        /// PRE/POST FADER mode of the active source on an AUX bus; the other buses are post fader
        /// </summary>
        private OutputMode GetAuxOutputMode(Bus bus)
        {
            Source src = this.ActiveSource;
            // Only the buses with guid "AUX1" and "AUX2" use the source's modes. With no active
            // source, every bus counts as post fader.
            if (src != null && bus.Guid == "AUX1")
                return src.AUXOutputMode1;
            if (src != null && bus.Guid == "AUX2")
                return src.AUXOutputMode2;
            return OutputMode.Post_fader;
        }

        private void SendBusGain(Bus bus, Source source)
        {
            this.SendBusGain(bus, source, this.GetBusGain(bus));
        }

        private void SendBusGain(Bus bus, Source source, double value)
        {
            // With no bus or no source, nothing is cached or raised, so an empty active slot sends
            // no gains.
            if (bus == null || source == null)
                return;

            // The cache is written before the event is raised, so a handler reading GainCache
            // already sees the new value.
            this.GainCache[new KeyValuePair<Bus, Source>(bus, source)] = value;
            this.EngineGainChange?.Invoke(this, bus, source, value);
        }

        private void SendAllBusGains()
        {
            // Iterates a copy so the loop survives changes to EnabledBuses made by event handlers.
            foreach (Bus bus in this.EnabledBuses.ToList())
                this.SendBusGain(bus, this.ActiveSource);

            this.NMinusOneController?.EvaluateStateAsync();
        }

        private void MuteSource(Source source)
        {
            if (source == null)
                return;

            // Only enabled buses are muted. Buses already removed were muted by SetBusEnable when
            // they were taken off.
            foreach (Bus bus in this.EnabledBuses.ToList())
                this.SendBusGain(bus, source, EngineHelper.MutedBLevel);
        }

        private void QueueSnapshot()
        {
            // The flag is set first. When the channel is off, ApplySnapshot clears it straight
            // away. When on, it stays set, so State reads snapshot_ready until Start turns false.
            this.snapshotPending = true;
            if (!this.start)
                this.ApplySnapshot();
            else
                this.RefreshState(null);
        }

        private void ApplySnapshot()
        {
            this.snapshotPending = false;

            // A null snapshot slot leaves the selection as is, so a snapshot cannot empty a slot.
            if (this.snapshotSourceA != null)
                this.SelectedSourceA = this.snapshotSourceA;
            if (this.snapshotSourceB != null)
                this.SelectedSourceB = this.snapshotSourceB;
            // ChB is applied after the sources, so the switch mutes and sends for the sources the
            // snapshot just placed.
            if (this.chBSnapshot.HasValue)
                this.ChB = this.chBSnapshot.Value;

            foreach (KeyValuePair<Bus, bool> kv in this.snapshotBuses.ToList())
                this.SetBusEnable(kv.Key, kv.Value, false);

            // Reset so the next snapshot starts from "no change" for every slot, the switch and
            // all buses.
            this.snapshotSourceA = null;
            this.snapshotSourceB = null;
            this.chBSnapshot = null;
            this.snapshotBuses.Clear();
        }

        #endregion
    }
}
