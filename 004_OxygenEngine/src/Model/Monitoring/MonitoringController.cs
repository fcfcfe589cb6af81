/*
 * Monitoring of one room: its speaker and headphone buses and the talkback bus they switch to.
 * Until buses are assigned it uses the monitoring buses of the running engine. A PFL bus is handed
 * to each bus as PFL override (taken only by buses in sel_pfl mode); when a bus mode change leaves
 * no bus of the room in a PFL mode, PflCancelRequest asks the mixer to cancel the channels' PFL.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model.Monitoring
{
    public abstract class MonitoringController : AbstractMixerEntity
    {
        public delegate void MonitoringControllerDelegate(ISurface surface, MonitoringController sender);

        public event MonitoringControllerDelegate PflCancelRequest;

        protected MonitoringController(string name)
        {
            this.name = name;
            this.guid = name;
        }

        [JsonIgnore]
        [Browsable(false)]
        public abstract BusMonitoring Speaker { get; }

        [JsonIgnore]
        [Browsable(false)]
        public abstract BusMonitoring HeadPhones { get; }

        [JsonIgnore]
        [Browsable(false)]
        public abstract BusSingleSelection TalkBackBus { get; }

        /// <summary>
        /// Bus whose selection is shown for this room
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public BusMonitoring SelectedBus
        {
            get { return this.Speaker; }
        }

        [JsonIgnore]
        [Browsable(false)]
        protected virtual IEnumerable<BusMonitoring> MonitoringBuses
        {
            get { return new BusMonitoring[] { this.Speaker, this.HeadPhones }.Where(b => b != null); }
        }

        public virtual void Initialize()
        {
            foreach (BusMonitoring bus in this.MonitoringBuses)
            {
                bus.SelModeChanged -= this.Bus_SelModeChanged;
                bus.SelModeChanged += this.Bus_SelModeChanged;
            }
        }

        public void SetOverridePFL(Bus bus)
        {
            foreach (BusMonitoring monitoring in this.MonitoringBuses)
                monitoring.OverrideSourcePFL = (bus != null && monitoring.SelectableSources.Contains(bus)) ? bus : null;
        }

        public void ClearCache()
        {
            foreach (BusMonitoring bus in this.MonitoringBuses)
                bus.ClearCache();
        }

        public void Refresh(ISurface surface)
        {
            foreach (BusMonitoring bus in this.MonitoringBuses)
                bus.Refresh(surface);
        }

        private void Bus_SelModeChanged(BusMonitoring sender)
        {
            if (this.MonitoringBuses.Any(b => b.Mode == BusMonitoringMode.sel_pfl))
                return;

            this.PflCancelRequest?.Invoke(null, this);
        }

        protected static void CopyBus(BusMonitoring target, BusMonitoring settings, MonitoringController owner)
        {
            if (target != null && settings != null)
                target.CopyFrom(settings, owner);
        }

        protected static bool CompareBus(BusMonitoring bus, BusMonitoring other)
        {
            if (bus == null || other == null)
                return bus == other;
            return bus.CompareTo(other);
        }
    }
}
