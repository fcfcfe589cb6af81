/*
 * Control room monitoring: speaker and headphones, talkback from the control room talkback bus.
 * As multifunction VU meter entity it shows the meter of the source selected on the speaker, and
 * it reports each change of that selection through MonitoringSelectionChange.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Buses;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using System.ComponentModel;

namespace OxygenEngine.Model.Monitoring
{
    /// <summary>
    /// Assigned speaker and headphone buses take precedence; while a field is null its property
    /// falls back to the matching bus of the running engine. The headphones play no part in the
    /// meter shown here.
    /// </summary>
    public class ControlRoomMonitoringController : MonitoringController, IMultifunctionVuMeterMixerEntity
    {
        /// <summary>
        /// Raised with a null surface and this controller as sender, once per InputChanged of the
        /// speaker bus hooked in Initialize.
        /// </summary>
        public event MonitoringControllerDelegate MonitoringSelectionChange;

        /// <summary>
        /// Stays null until assigned, so CrSpeaker keeps resolving to the engine's bus and follows
        /// whatever engine instance is current.
        /// </summary>
        private BusMonitoringControlRoomSpk crSpeaker;
        private BusMonitoringControlRoomHdp crHeadPhones;

        public ControlRoomMonitoringController(string name) : base(name)
        {
        }

        /// <summary>
        /// Null when there is no engine instance or it is not a monitoring engine, which is why
        /// every use goes through ?.
        /// </summary>
        private static IMonitoringEngine Engine
        {
            get { return AbstractEngine.Instance as IMonitoringEngine; }
        }

        public BusMonitoringControlRoomSpk CrSpeaker
        {
            // The cast binds before ??, so an engine bus of another type yields null rather than
            // an exception.
            get { return this.crSpeaker ?? Engine?.BusControlRoomSpk as BusMonitoringControlRoomSpk; }
            set { this.crSpeaker = value; }
        }

        public BusMonitoringControlRoomHdp CrHeadPhones
        {
            get { return this.crHeadPhones ?? Engine?.BusControlRoomHdp as BusMonitoringControlRoomHdp; }
            set { this.crHeadPhones = value; }
        }

        public override BusMonitoring Speaker
        {
            get { return this.CrSpeaker; }
        }

        public override BusMonitoring HeadPhones
        {
            get { return this.CrHeadPhones; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public override BusSingleSelection TalkBackBus
        {
            get { return Engine?.BusTbControlRoom; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public VuMeter VuMeterPostGain
        {
            get
            {
                // SelectedBus is the speaker bus, so the meter is that of the source selected on
                // the speaker. It is null when there is no speaker, no selection, or the source
                // has no multifunction meter.
                IMultifunctionVuMeterMixerEntity entity = this.SelectedBus != null ? this.SelectedBus.SelectedSource as IMultifunctionVuMeterMixerEntity : null;
                return entity != null ? entity.VuMeterPostGain : null;
            }
        }

        public override void Initialize()
        {
            // The base call hooks SelModeChanged on the speaker and headphones first, so PFL
            // cancelling works even when the speaker is null.
            base.Initialize();

            if (this.Speaker != null)
            {
                // Removing before adding keeps repeated Initialize calls from stacking handlers,
                // which would raise MonitoringSelectionChange several times per change. The
                // speaker is resolved now, so a bus assigned later is only hooked on the next
                // Initialize.
                this.Speaker.InputChanged -= this.Speaker_InputChanged;
                this.Speaker.InputChanged += this.Speaker_InputChanged;
            }
        }

        private void Speaker_InputChanged()
        {
            this.MonitoringSelectionChange?.Invoke(null, this);
        }

        /// <summary>
        /// Each bus is copied only when both this controller and the settings have one; this
        /// controller is passed as the owner.
        /// </summary>
        public void CopyFrom(ControlRoomMonitoringController settings)
        {
            if (settings == null)
                return;

            CopyBus(this.CrSpeaker, settings.CrSpeaker, this);
            CopyBus(this.CrHeadPhones, settings.CrHeadPhones, this);
        }

        /// <summary>
        /// Null compares unequal. Otherwise each pair of buses must both be missing or compare
        /// equal.
        /// </summary>
        public bool CompareTo(ControlRoomMonitoringController other)
        {
            if (other == null)
                return false;

            return CompareBus(this.CrSpeaker, other.CrSpeaker) && CompareBus(this.CrHeadPhones, other.CrHeadPhones);
        }
    }
}
