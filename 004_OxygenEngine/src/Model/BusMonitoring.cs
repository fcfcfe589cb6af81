/*
 * Models a monitoring bus that picks which input it listens to and how loud. The active source
 * follows a fixed priority: a talkback override, then a pre-fader-listen override that only
 * applies in sel_pfl mode, then the default source; each of these setters reruns
 * EvaluateMonitoringState. Cut attenuates or mutes the engine gain through SetEngineGain and is
 * pushed to surfaces via SurfaceManager. Gain and its upper limit are kept in dB from -80 to +19
 * and shown shifted by 80. CopyFrom and CompareTo copy and match saved settings by guid, with mode
 * set before the PFL override is resolved.
 */

using OxygenEngine.Plugins;
using OxygenEngine.Model.Monitoring;
using OxygenProxy;
using OxygenProxy.Models.Interfaces;

using GalvoRo;

using System;
using System.Linq;

using Newtonsoft.Json;
using System.ComponentModel;

namespace OxygenEngine.Model {
    /// <summary>
    /// Physical monitoring bus.
    /// </summary>
    [JsonConverter( typeof( JsonDeserializerHelper ))]
    public class BusMonitoring : BusSingleSelection, IBus, IMixerEntity, IVuMeteredMixerEntity {
        public delegate void MonitoringPropertyChangeDelegate( BusMonitoring sender );
        public event MonitoringPropertyChangeDelegate SelModeChanged;
        /// <summary>
        /// Raised on every Mute assignment and on every accepted Cut change.
        /// </summary>
        public event MonitoringPropertyChangeDelegate CutMuteChanged;

        private IBusInputEntity defaultSource;
        private IBusInputEntity overrideSourcePFL;
        /// <summary>
        /// Talkback override; when set it wins over both the PFL override and the default source.
        /// </summary>
        private IBusInputEntity overrideSourceTb;

        private BusMonitoringMode mode = BusMonitoringMode.sel_pfl;
        private bool cut = false;

        private BusMonitoring linkedBus;


        [WcfIgnore]
        [Browsable(false)]
        public string OverrideSourcePFL_guid { get; set; } = string.Empty;


        public BusMonitoring( string name ) : base( name ) {
            // Both ranges span -80 to +19 dB in 1 dB steps, which the shifted properties map to 0
            // to 99 by adding 80.
            this.Gain = new RangeValue() { Step = 1, MinValue = -80, MaxValue = 19 };
            this.MaxLevOut = new RangeValue() { Step = 1, MinValue = -80, MaxValue = 19 };
        }


        public override void Refresh( OxygenEngine.Plugins.ISurface surface ) {
            base.Refresh( surface );

            // Pushes the cut state and current CutLevel to the one surface being refreshed, after
            // the base class has refreshed it.
            SurfaceManager.Instance.InvokeMethod( surface, "SetMonitoringCut", this, cut, this.CutLevel );
        }


        /// <summary>
        /// Max level out (or "monitoring limit" as it is known at behringer).
        /// </summary>
        /// <value>Range from -80dB to +19 dB (valid range); Realistic range -50dB to +5dB; Default: +19dB.</value>
        [Browsable(false)]
        [JsonIgnore]
        public virtual RangeValue MaxLevOut { get; set; }

        /// <summary>
        /// Max level out (or "monitoring limit" as it is known at behringer).
        /// </summary>
        /// <value>In dB, from 0 dB to 100 db.</value>
        [DisplayName("Max lev out")]
        [JsonIgnore]
        [TypeConverter( typeof( BusMonitoringMaxLevConverter))]
        public virtual double MaxLevOutValueShifted {
            get {
                if ( this.Gain == null )
                    return 0.0;

                // Reads the limit from Gain.MaxValue, not from MaxLevOut; a limit of -10 dB shows
                // as 70.
                return this.Gain.MaxValue + 80;
            }
            set {
                // Undoes the 80 dB shift: a displayed 90 becomes +10 dB, stored both in
                // MaxLevOut.SavedValue and as Gain's upper bound.
                double tempValueBeforeShift = (double) ( value - 80 );

                this.MaxLevOut.SavedValue = tempValueBeforeShift; // for storage purposes
                this.Gain.MaxValue = tempValueBeforeShift;

                // Pulls the current gain down to the new limit; this goes through GainValue's
                // setter, so while Cut is true the lowering is refused and only logged.
                if ( GainValue > tempValueBeforeShift )
                    GainValue = tempValueBeforeShift;
            }
        }

        /// <summary>
        /// The level the selected source yields.
        /// </summary>
        /// <value>In dB, from -80 to 'MaxLevOut'</value>
        [Browsable(false)]
        public override double GainValue {
            get => base.GainValue;
            set {
                // While cut, gain changes through this property are rejected and logged as errors;
                // the stored gain is left as it was.
                if ( this.cut )
                    OxygenProxy.Logger.EngineLogger.AddLog( ENUM_LogType.Error, "Cannot set monitoring gain value when in cut off state", false, true );
                else
                    base.GainValue = value;
            }
        }


        [Browsable( false )]
        public override string SelectedSource_guid {
            get => base.SelectedSource_guid;
            set => base.SelectedSource_guid = value;
        }


        /// <summary>
        /// The level the selected source yields.
        /// </summary>
        /// <value>In dB, from -80 to 'MaxLevOut'</value>
        [JsonIgnore]
        [Browsable(false)]
        [TypeConverter( typeof( BusMonitoringGainConverter ) )]
        [DisplayName( "Gain (dB)" )]
        public double GainValueShifted {
            get {
                // Adds 80 so -80 dB reads as 0 and +19 dB as 99.
                return base.GainValue + 80.0;
            }
            set {
                // Writes base.GainValue directly, so unlike GainValue this path is not blocked
                // while the bus is cut.
                base.GainValue = value - 80.0;
            }
        }


        [Browsable(false)]
        public override bool Mute {
            get => base.Mute;
            set {
                base.Mute = value;

                // Raised even when the value did not change.
                this.CutMuteChanged?.Invoke( this );
            }
        }


        [Browsable(false)]
        public BusMonitoringMode Mode {
            get => this.mode;
            set {
                // Before AbstractEngine.InstanceStateLoaded is true, the equality shortcut is
                // skipped so repeated assignments during loading still run the side effects below.
                if (this.mode == value && AbstractEngine.InstanceStateLoaded )
                    return;

                this.mode = value;
                // Switching to sel drops any PFL override, which re-evaluates the source back to
                // talkback or default; other modes leave existing overrides in place.
                if ( this.mode == BusMonitoringMode.sel ) {
                    // remove all overrides
                    SetOverrideSourcePFL( null );
                }
            }
        }


        /// <summary>
        /// Gets or sets the cut attenuation level of -6dB, -12dB or none (mute)
        /// </summary>
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Cut-att-mode")]
        public virtual CutAttLevel CutLevel { get; set; }

        /// <summary>
        /// If a bus is <value>true</value>, its selected source is replaced by the corresponding <see cref="BusMonitoring.OverrideSourceTB"/>.
        /// </summary>
        /// <value><value>True</value> if this instance is cut off; otherwise, <value>false</value>.</value>
        [Browsable(false)]
        public bool Cut {
            get => this.cut;
            set {
                if ( this.cut == value && AbstractEngine.InstanceStateLoaded )
                    return;

                this.cut = value;

                // Surfaces receive the cut flag together with the CutLevel current at this moment.
                SurfaceManager.Instance.InvokeMethod( "SetMonitoringCut", this, this.cut, this.CutLevel );

                // re-set the volume down to 0dB
                if ( !this.cut )
                    SurfaceManager.Instance.InvokeMethod( "SetMonitoringVolume", this, (int) GainValue + 80 );

                EvaluateState();

                FireGainChangeEvent();

                // Raised last, after EvaluateState and FireGainChangeEvent have run.
                this.CutMuteChanged?.Invoke( this );
            }
        }


        /// <summary>
        /// Gets ot sets the guid of the default source.
        /// </summary>
        /// <value>The guid of default source.</value>
        [WcfIgnore]
        [Browsable( false )]
        public string DefaultSource_guid { get; set; }

        /// <summary>
        /// Gets the default source.
        /// </summary>
        /// <returns>The default source.</returns>
        /// <value>The <see cref="IBusInputEntity"/> wof the default source this bus should default to.</value>
        [JsonIgnore]
        public IBusInputEntity DefaultSource {
            get => this.defaultSource;
            // Assigning goes through SetDefaultSource, which also updates DefaultSource_guid and
            // re-evaluates the active source.
            set => SetDefaultSource( value );
        }


        /// <summary>
        /// If this bus is in <see cref="BusMonitoringMode.sel_pfl"/> it can be overriden via <see cref="BusMonitoring.OverrideSourcePFL"/>.
        ///
        /// If there is an input in this rpoperty, the bus overrides the signal it currently received and listens to this input instead.
        /// </summary>
        /// <returns>The override source for PFL.</returns>
        /// <value>The override source pfl.</value>
        [JsonIgnore]
        public IBusInputEntity OverrideSourcePFL {
            get => this.overrideSourcePFL;
            set {
                // Assignments are ignored unless the mode is sel_pfl; clearing the override in sel
                // mode goes through SetOverrideSourcePFL directly from the Mode setter.
                if ( this.Mode != BusMonitoringMode.sel_pfl)
                    return;

                SetOverrideSourcePFL( value );
            }
        }


        /// <summary>
        /// For each bus there can be a <see cref="BusMonitoring.OverrideSourceTB"/>.
        ///
        /// If there is an input set, the bus overrides the signal it currently received and listens to this input instead.
        /// This property is evaluated before <see cref="BusMonitoring.OverrideSourcePFL"/>.
        /// </summary>
        /// <returns>The override source tb.</returns>
        /// <value>The override source tb.</value>
        [JsonIgnore]
        public IBusInputEntity OverrideSourceTB {
            get => this.overrideSourceTb;
            set {
                // Assigning the same override again does nothing, with no dependence on the
                // engine's loaded state.
                if ( this.overrideSourceTb == value )
                    return;

                this.overrideSourceTb = value;

                EvaluateMonitoringState();
            }
        }


        /// <summary>
        /// If there are busses linked together, changing the settings of one linked bus can affect the other bus.
        /// </summary>
        [JsonIgnore]
        public BusMonitoring LinkedBus {
            get => this.linkedBus;
            set {
                if ( this.linkedBus == value)
                    return;

                // The old bus is unsubscribed before the new one is subscribed, so at most one
                // linked bus delivers InputChanged here and replacing the link does not leave a
                // stale handler.
                if ( this.linkedBus != null )
                    this.linkedBus.InputChanged -= this.LinkedBus_InputChanged;

                this.linkedBus = value;

                if ( this.linkedBus != null )
                    this.linkedBus.InputChanged += this.LinkedBus_InputChanged;
            }
        }


        /// <summary>
        /// Hook for InputChanged of the linked bus; it does nothing in this class, so derived buses
        /// decide what a linked change means.
        /// </summary>
        protected virtual void LinkedBus_InputChanged() {
        }


        public virtual void CopyFrom( BusMonitoring settingsBus, MonitoringController owner ) {
            if ( settingsBus == null )
                return;

            // Copies base settings first; Cut then goes through its setter so surfaces and
            // listeners are informed, with the CutLevel stored before it.
            this.CopyFrom( settingsBus );

            this.CutLevel = settingsBus.CutLevel;
            this.Cut = settingsBus.Cut;

            this.Gain.MaxValue = settingsBus.Gain.MaxValue;

            // The field is written directly, bypassing the Mode setter, so a saved sel mode does
            // not clear overrides here; it must still precede the PFL lookup below, because
            // OverrideSourcePFL ignores assignments unless Mode is sel_pfl.
            this.mode = settingsBus.Mode;

            if ( settingsBus.DefaultSource_guid != null )
                this.DefaultSource = base.SelectableSources.Where( s => s.Guid.Equals( settingsBus.DefaultSource_guid ) ).FirstOrDefault();
            if ( settingsBus.OverrideSourcePFL_guid != null )
                this.OverrideSourcePFL = base.SelectableSources.Where( s => s.Guid.Equals( settingsBus.OverrideSourcePFL_guid ) ).FirstOrDefault();
        }


        /// <summary>
        /// Matches base settings, cut state and level, gain limit, mode and the two source guids;
        /// sources are compared only by their stored guids, not by the resolved objects.
        /// </summary>
        public virtual bool CompareTo( BusMonitoring settingsBus ) {
            if ( settingsBus == null )
                return false;

            else if ( !base.CompareTo( settingsBus ) )
                return false;

            else if ( this.Cut != settingsBus.Cut )
                return false;
            else if ( this.CutLevel != settingsBus.CutLevel )
                return false;

            else if ( this.Gain.MaxValue != settingsBus.Gain.MaxValue )
                return false;

            else if ( this.Mode != settingsBus.Mode )
                return false;

            else if ( this.DefaultSource_guid != settingsBus.DefaultSource_guid )
                return false;
            else if ( this.OverrideSourcePFL_guid != settingsBus.OverrideSourcePFL_guid )
                return false;

            return true;
        }


        /// <summary>
        /// Evaluates which source the bus should listen to.
        /// </summary>
        private void EvaluateMonitoringState() {
            // currently active source is either override_tb or override_pfl or default
            if ( this.OverrideSourceTB != null )
                this.SelectedSource = OverrideSourceTB;

            else if ( this.OverrideSourcePFL != null )
                this.SelectedSource = OverrideSourcePFL;

            else
                this.SelectedSource = this.DefaultSource;
        }


        protected override void SetEngineGain( IBusInputEntity input, double gain ) {
            // set additional gain for mix bus if we are in cut mode
            double toSet = EngineHelper.MutedBLevel;    // -infinity dB
            // A muted input stays muted and the M_inf level mutes outright; otherwise CutLevel's
            // numeric value is added as a dB offset, so a member worth -6 turns -10 dB into -16
            // dB. The attenuated value is used only while Cut is true.
            if (gain > EngineHelper.MutedBLevel && CutLevel != CutAttLevel.M_inf)
                toSet = gain + (long)CutLevel;
            if ( this.Cut )
                base.SetEngineGain( input, toSet );
            else
                base.SetEngineGain( input, gain );
        }


        protected virtual void SetDefaultSource( IBusInputEntity input ) {
            // As with Mode, the unchanged-value shortcut only applies once the engine state is
            // loaded.
            if ( this.defaultSource == input && AbstractEngine.InstanceStateLoaded )
                return;

            this.defaultSource = input;

            // DefaultSource_guid mirrors the source for storage and for CompareTo; a null source
            // stores an empty guid.
            if ( this.DefaultSource != null )
                this.DefaultSource_guid = this.DefaultSource.Guid;
            else
                this.DefaultSource_guid = string.Empty;

            // if there are changes, reset monitoring
            EvaluateMonitoringState();
        }


        protected virtual void SetOverrideSourcePFL( IBusInputEntity input ) {
            if ( this.overrideSourcePFL == input && AbstractEngine.InstanceStateLoaded )
                return;

            this.overrideSourcePFL = input;

            // Same mirroring for the PFL guid; because this is also called from Mode, switching to
            // sel clears the saved guid too.
            if ( this.OverrideSourcePFL != null )
                this.OverrideSourcePFL_guid = this.OverrideSourcePFL.Guid;
            else
                this.OverrideSourcePFL_guid = string.Empty;

            // if there are changes, reset monitoring
            EvaluateMonitoringState();
        }


        protected void FireSelModeChangedEvent( BusMonitoring sender ) {
            // Raises SelModeChanged with the given sender; the Mode setter here does not call it.
            this.SelModeChanged?.Invoke( sender );
        }
    }
}
