/*
 * Guest headphone monitoring bus of the studio: it plays the studio headphone selection (its linked
 * bus) or one of its fixed inputs.
 */
using Newtonsoft.Json;
using OxygenProxy;
using System.Collections.Generic;
using OxygenEngine.Model.Monitoring;
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    public class BusMonitoringGuest : BusMonitoringStudio, IBusMonitoringHdp
    {
        /// <summary>
        /// Defaults to following the linked studio headphone bus.
        /// </summary>
        private StGuestSource guestSource = StGuestSource.hdp_st;

        public BusMonitoringGuest(string name) : base(name)
        {
            this.InputsDictionary = new Dictionary<StGuestSource, IBusInputEntity>();
        }

        /// <summary>
        /// Hides the base dictionary with one keyed by guest source; it starts empty.
        /// </summary>
        [JsonIgnore]
        [WcfIgnore]
        public new Dictionary<StGuestSource, IBusInputEntity> InputsDictionary { get; private set; }

        [DisplayName("Mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StGuestSource GuestSource
        {
            get { return this.guestSource; }
            set
            {
                this.guestSource = value;
                // Guest output ignores PFL whichever source is chosen.
                this.Mode = BusMonitoringMode.sel;

                IBusInputEntity input;
                // With no linked bus, or with a source missing from the dictionary, DefaultSource
                // keeps its previous value even though guestSource changes.
                if (value == StGuestSource.hdp_st)
                {
                    if (this.LinkedBus != null)
                        this.DefaultSource = this.LinkedBus.SelectedSource;
                }
                else if (this.InputsDictionary.TryGetValue(value, out input))
                    this.DefaultSource = input;
            }
        }

        /// <summary>
        /// Only hdp_st follows changes on the linked bus; fixed inputs are left alone.
        /// </summary>
        protected override void LinkedBus_InputChanged()
        {
            if (this.guestSource == StGuestSource.hdp_st && this.LinkedBus != null)
                this.DefaultSource = this.LinkedBus.SelectedSource;
        }

        public override void CopyFrom(BusMonitoring settingsBus, MonitoringController owner)
        {
            base.CopyFrom(settingsBus, owner);

            BusMonitoringGuest other = settingsBus as BusMonitoringGuest;
            // Going through the setter resolves the source against this bus's own dictionary and
            // linked bus.
            if (other != null)
                this.GuestSource = other.GuestSource;
        }
    }
}
