/*
 * Studio monitoring: speaker, headphones and guest headphones, talkback from the studio talkback bus.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Buses;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model.Monitoring
{
    /// <summary>
    /// Assigned buses take precedence over the engine's studio buses, field by field. The guest
    /// headphones join the bus list, so bus-mode hooking, PFL override, cache clearing and refresh
    /// in the base class reach all three buses.
    /// </summary>
    public class StudioMonitoringController : MonitoringController
    {
        /// <summary>
        /// While null, the matching property returns the running engine's bus instead.
        /// </summary>
        private BusMonitoringStudioSpk stSpeaker;
        private BusMonitoringStudioHdp stHeadPhones;
        private BusMonitoringStudio stHeadPhonesGuest;

        public StudioMonitoringController(string name) : base(name)
        {
        }

        /// <summary>
        /// Null when no engine is running or it is not a monitoring engine; every use goes through
        /// ?.
        /// </summary>
        private static IMonitoringEngine Engine
        {
            get { return AbstractEngine.Instance as IMonitoringEngine; }
        }

        public BusMonitoringStudioSpk StSpeaker
        {
            // The cast binds before ??, so an engine bus of an unexpected type gives null.
            get { return this.stSpeaker ?? Engine?.BusStudioSpk as BusMonitoringStudioSpk; }
            set { this.stSpeaker = value; }
        }

        public BusMonitoringStudioHdp StHeadPhones
        {
            get { return this.stHeadPhones ?? Engine?.BusStudioHdp as BusMonitoringStudioHdp; }
            set { this.stHeadPhones = value; }
        }

        public BusMonitoringStudio StHeadPhonesGuest
        {
            // Unlike the other two buses, the engine's guest bus is returned without a type check.
            get { return this.stHeadPhonesGuest ?? Engine?.BusStudioHdpGuest; }
            set { this.stHeadPhonesGuest = value; }
        }

        public override BusMonitoring Speaker
        {
            get { return this.StSpeaker; }
        }

        public override BusMonitoring HeadPhones
        {
            get { return this.StHeadPhones; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public override BusSingleSelection TalkBackBus
        {
            get { return Engine?.BusTbStudio; }
        }

        /// <summary>
        /// Order is speaker, headphones, guest, and missing buses are skipped. SelectedBus in the
        /// base still means the speaker alone.
        /// </summary>
        protected override IEnumerable<BusMonitoring> MonitoringBuses
        {
            get { return new BusMonitoring[] { this.StSpeaker, this.StHeadPhones, this.StHeadPhonesGuest }.Where(b => b != null); }
        }

        /// <summary>
        /// Each bus is copied only when both sides have it. This controller is the owner handed to
        /// each copy.
        /// </summary>
        public void CopyFrom(StudioMonitoringController settings)
        {
            if (settings == null)
                return;

            CopyBus(this.StSpeaker, settings.StSpeaker, this);
            CopyBus(this.StHeadPhones, settings.StHeadPhones, this);
            CopyBus(this.StHeadPhonesGuest, settings.StHeadPhonesGuest, this);
        }

        /// <summary>
        /// Null compares unequal. Each of the three pairs must be both missing or equal.
        /// </summary>
        public bool CompareTo(StudioMonitoringController other)
        {
            if (other == null)
                return false;

            return CompareBus(this.StSpeaker, other.StSpeaker) && CompareBus(this.StHeadPhones, other.StHeadPhones) &&
                CompareBus(this.StHeadPhonesGuest, other.StHeadPhonesGuest);
        }
    }
}
