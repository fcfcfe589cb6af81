/*
 * Holds the noise-gate expander's five parameters, its on/off state and a lock mode, in the same
 * pattern as the compressor settings class but with expansion threshold and ratio and no limiting
 * threshold. Each parameter is a RangeValue with a saved and an instant value. A write sends a
 * named Exp notification through SurfaceManager with settingsParent, then ApplyExpanderEngine
 * redraws the parent's graph and calls ApplyExpander only while enabled. ExpMode locks the state
 * as CompMode does: a locked mode forces the state through SetExpEnabled and makes the Enable
 * setter ignore assignments. CopyFrom and CompareTo copy a whole setting set from another instance
 * or match it against one.
 */
namespace OxygenEngine.Model.Compressor
{
    using Newtonsoft.Json;
    using OxygenProxy;
    using OxygenEngine.Plugins;
    using System.ComponentModel;

    public class CompressorSettings3kPlusExpander : AbstractMixerEntity
    {
        /// <summary>
        /// Owning entity. When it is null, ApplyExpanderEngine and EnableDynComp are skipped, but
        /// surface notifications still go out.
        /// </summary>
        private ICompressibleMixerEntity parent;
        private ICompressorSettings settingsParent;

        /// <summary>
        /// Backing value of Enable; only SetExpEnabled writes it, so it starts false.
        /// </summary>
        private bool enable;

        private CompMode expMode;

        /// <summary>
        /// With both references null, the object only holds values and sends notifications.
        /// </summary>
        public CompressorSettings3kPlusExpander() : this(null, null)
        {

        }

        public CompressorSettings3kPlusExpander(ICompressibleMixerEntity parent, ICompressorSettings settingsParent) : base()
        {
            this.parent = parent;
            this.expMode = CompMode.unlocked;

            this.settingsParent = settingsParent;

            // The threshold starts at -60 within -70 to -10 in 0.1 steps, which is (−10 − (−70)) /
            // 0.1 = 600 steps. The ratio starts at 1.5 within 1 to 5. Attack, release and hold
            // take whole steps from 1 to 10 and start at 5.
            this.ExpansionThreshold = new RangeValue() { MinValue = -70, MaxValue = -10, Step = 0.1, SavedValue = -60 };
            this.ExpansionRatio = new RangeValue() { MinValue = 1, MaxValue = 5, Step = 0.1, SavedValue = 1.5 };
            this.AttackSpeed = new RangeValue() { MinValue = 1, MaxValue = 10, Step = 1, SavedValue = 5 };
            this.ReleaseSpeed = new RangeValue() { MinValue = 1, MaxValue = 10, Step = 1, SavedValue = 5 };
            this.HoldTime = new RangeValue() { MinValue = 1, MaxValue = 10, Step = 1, SavedValue = 5 };
        }

        /// <summary>
        /// Sends the enable state first, then the five confirmed values, to the given surface. The
        /// compressor class sends enable last.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompressorEnable", this.settingsParent, this.parent);

            SurfaceManager.Instance.InvokeMethod(surface, "SetExpExpansionThresholdConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetExpExpansionRatioConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetExpAttackSpeedConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetExpReleaseSpeedConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetExpHoldTimeConfirmed", this.settingsParent);
        }

        /// <summary>
        /// Sends the same sequence through SurfaceManager's overload without a surface. CopyFrom
        /// relies on it after writing saved values past the setters.
        /// </summary>
        private void Refresh()
        {
            SurfaceManager.Instance.InvokeMethod("SetCompressorEnable", this.settingsParent, this.parent);

            SurfaceManager.Instance.InvokeMethod("SetExpExpansionThresholdConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetExpExpansionRatioConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetExpAttackSpeedConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetExpReleaseSpeedConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetExpHoldTimeConfirmed", this.settingsParent);
        }

        /// <summary>
        /// Public here, while the compressor's CopyFrom is internal. A null source does nothing,
        /// and instant values are not copied.
        /// </summary>
        public void CopyFrom(CompressorSettings3kPlusExpander expander)
        {
            if (expander == null)
                return;

            // Direct SavedValue writes skip the per-parameter notifications and engine calls,
            // which Refresh and ApplyExpanderEngine at the end replace.
            this.ExpansionThreshold.SavedValue = expander.ExpansionThresholdValue;
            this.ExpansionRatio.SavedValue = expander.ExpansionRatioValue;
            this.AttackSpeed.SavedValue = expander.AttackSpeedValue;
            this.ReleaseSpeed.SavedValue = expander.ReleaseSpeedValue;
            this.HoldTime.SavedValue = expander.HoldTimeValue;

            // Mode comes before Enable so that a locked mode on this instance cannot swallow an
            // enable state copied from an unlocked source. A locked source mode forces the state
            // itself.
            this.ExpMode = expander.ExpMode;

            this.Enable = expander.Enable;

            // Here the surface is refreshed before the engine is applied. The apply is unforced,
            // so ApplyExpander runs only when the copied state is enabled.
            this.Refresh();

            this.ApplyExpanderEngine(false);
        }

        /// <summary>
        /// Returns true only when the five saved values and the mode match exactly. Instant values
        /// are ignored, and enable counts only when checkEnable is true. A null argument gives
        /// false.
        /// </summary>
        internal bool CompareTo(CompressorSettings3kPlusExpander expander, bool checkEnable)
        {
            if (expander == null)
                return false;

            if (this.ExpansionThresholdValue != expander.ExpansionThresholdValue)
                return false;

            if (this.ExpansionRatioValue != expander.ExpansionRatioValue)
                return false;

            if (this.AttackSpeedValue != expander.AttackSpeedValue)
                return false;

            if (this.ReleaseSpeedValue != expander.ReleaseSpeedValue)
                return false;

            if (this.HoldTimeValue != expander.HoldTimeValue)
                return false;

            if (this.ExpMode != expander.ExpMode)
                return false;

            if (checkEnable && this.Enable != expander.Enable)
                return false;

            return true;
        }

        #region Enable

        /// <summary>
        /// Sends the same SetCompressorEnable notification and the same parent.EnableDynComp call
        /// as the compressor's SetCompEnabled. The forced apply lets the off state reach
        /// ApplyExpander.
        /// </summary>
        internal void SetExpEnabled(bool value)
        {
            this.enable = value;
          
            SurfaceManager.Instance.InvokeMethod("SetCompressorEnable", this.settingsParent, this.parent);

            if (this.parent != null)
                this.parent.EnableDynComp(this.enable);

            this.ApplyExpanderEngine(true);
        }

        [Browsable(false)]
        public bool Enable
        {
            get
            {
                return this.enable;
            }
            set
            {
                // An equal value is skipped only once AbstractEngine.InstanceStateLoaded is true;
                // before that it is applied again.
                if ((this.enable == value) && AbstractEngine.InstanceStateLoaded)
                    return;

                // While ExpMode is locked_on or locked_off, assignments are dropped.
                if (this.ExpMode != CompMode.unlocked)
                    return;

                SetExpEnabled(value);
            }
        }

        #endregion

        [Category("NOISE GATE")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Mode")]
        public CompMode ExpMode
        {
            get
            {
                return this.expMode;
            }
            set
            {
                // Assigning the current mode again does nothing and does not re-force the state.
                if (this.expMode == value)
                    return;

                this.expMode = value;

                // A locked mode forces the enable state; unlocked keeps the current one.
                this.EvaluateExpMode();
            }
        }

        #region ExpansionThreshold

        /// <summary>
        /// Threshold holder, hidden from the grid, which edits ExpansionThresholdValue; unlike that
        /// wrapper it has no JsonIgnore.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public RangeValue ExpansionThreshold { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(ExpansionThreshold3kPlusConverter))]
        [DisplayName("Expansion threshold (dB)")]
        [Category("NOISE GATE")]
        public double ExpansionThresholdValue
        {
            get
            {
                if(this.ExpansionThreshold == null)
                    return 0;

                return ExpansionThreshold.SavedValue;
            }
            set
            {
                if (this.ExpansionThreshold == null)
                    return;

                // An equal value passes only while an instant value is set; otherwise it is
                // skipped without notification.
                if (!this.ExpansionThreshold.InstantSet && ExpansionThreshold.SavedValue == value)
                    return;

                ExpansionThreshold.SavedValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpExpansionThresholdConfirmed", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double ExpansionThresholdValueInstant
        {
            get
            {
                if (this.ExpansionThreshold == null)
                    return 0;

                return ExpansionThreshold.InstantValue;
            }
            set
            {
                if (this.ExpansionThreshold == null)
                    return;

                // The first instant write always passes, and later equal ones are dropped once
                // InstantSet is true.
                if (ExpansionThreshold.InstantSet && ExpansionThreshold.InstantValue == value)
                    return;

                ExpansionThreshold.InstantValue = value;

                // Instant and confirmed writes use separate notification names but the same
                // unforced engine apply.
                SurfaceManager.Instance.InvokeMethod("SetExpExpansionThresholdInstant", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }

        #endregion

        #region ExpansionRatio

        /// <summary>
        /// Ratio holder, from 1 to 5 in 0.1 steps, starting at 1.5.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public RangeValue ExpansionRatio { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(ExpansionRatio3kPlusConverter))]
        [DisplayName("Expansion ratio")]
        [Category("NOISE GATE")]
        public double ExpansionRatioValue
        {
            get
            {
                if (this.ExpansionRatio == null)
                    return 0;

                return ExpansionRatio.SavedValue;
            }
            set
            {
                if (this.ExpansionRatio == null)
                    return;

                if (!this.ExpansionRatio.InstantSet && ExpansionRatio.SavedValue == value)
                    return;

                ExpansionRatio.SavedValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpExpansionRatioConfirmed", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double ExpansionRatioValueInstant
        {
            get
            {
                if (this.ExpansionRatio == null)
                    return 0;

                return ExpansionRatio.InstantValue;
            }
            set
            {
                if (this.ExpansionRatio == null)
                    return;

                if (ExpansionRatio.InstantSet && ExpansionRatio.InstantValue == value)
                    return;

                ExpansionRatio.InstantValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpExpansionRatioInstant", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }

        #endregion

        #region AttackSpeed

        /// <summary>
        /// Attack holder, from 1 to 10 in whole steps; its wrapper uses the expander-specific
        /// converter rather than the compressor's.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public RangeValue AttackSpeed { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(AttackSpeedExpander3kPlusConverter))]
        [DisplayName("Attack speed (dB/msec)")]
        [Category("NOISE GATE")]
        public double AttackSpeedValue
        {
            get
            {
                if (this.AttackSpeed == null)
                    return 0;

                return AttackSpeed.SavedValue;
            }
            set
            {
                if (this.AttackSpeed == null)
                    return;

                if (!this.AttackSpeed.InstantSet && AttackSpeed.SavedValue == value)
                    return;

                AttackSpeed.SavedValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpAttackSpeedConfirmed", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }


        [Browsable(false)]
        [JsonIgnore]
        public double AttackSpeedValueInstant
        {
            get
            {
                if (this.AttackSpeed == null)
                    return 0;

                return AttackSpeed.InstantValue;
            }
            set
            {
                if (this.AttackSpeed == null)
                    return;

                if (AttackSpeed.InstantSet && AttackSpeed.InstantValue == value)
                    return;

                AttackSpeed.InstantValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpAttackSpeedInstant", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }

        #endregion

        #region ReleaseSpeed

        [Browsable(false)]
        [WcfIgnore]
        public RangeValue ReleaseSpeed { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(ReleaseSpeedExpander3kPlusConverter))]
        [DisplayName("Release speed (dB/msec)")]
        [Category("NOISE GATE")]
        public double ReleaseSpeedValue
        {
            get
            {
                if (this.ReleaseSpeed == null)
                    return 0;

                return ReleaseSpeed.SavedValue;
            }
            set
            {
                if (this.ReleaseSpeed == null)
                    return;

                if (!this.ReleaseSpeed.InstantSet && ReleaseSpeed.SavedValue == value)
                    return;

                ReleaseSpeed.SavedValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpReleaseSpeedConfirmed", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }


        [Browsable(false)]
        [JsonIgnore]
        public double ReleaseSpeedValueInstant
        {
            get
            {
                if (this.ReleaseSpeed == null)
                    return 0;

                return ReleaseSpeed.InstantValue;
            }
            set
            {
                if (this.ReleaseSpeed == null)
                    return;

                if (ReleaseSpeed.InstantSet && ReleaseSpeed.InstantValue == value)
                    return;

                ReleaseSpeed.InstantValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpReleaseSpeedInstant", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }

        #endregion

        #region HoldTime

        /// <summary>
        /// Hold holder, from 1 to 10 in whole steps, starting at 5.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public RangeValue HoldTime { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(HoldTimeExpander3kPlusConverter))]
        [DisplayName("Hold time (sec)")]
        [Category("NOISE GATE")]
        public double HoldTimeValue
        {
            get
            {
                if (this.HoldTime == null)
                    return 0;

                return HoldTime.SavedValue;
            }
            set
            {
                if (this.HoldTime == null)
                    return;

                if (!this.HoldTime.InstantSet && HoldTime.SavedValue == value)
                    return;

                HoldTime.SavedValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpHoldTimeConfirmed", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }


        [Browsable(false)]
        [JsonIgnore]
        public double HoldTimeValueInstant
        {
            get
            {
                if (this.HoldTime == null)
                    return 0;

                return HoldTime.InstantValue;
            }
            set
            {
                if (this.HoldTime == null)
                    return;

                if (HoldTime.InstantSet && HoldTime.InstantValue == value)
                    return;

                HoldTime.InstantValue = value;

                SurfaceManager.Instance.InvokeMethod("SetExpHoldTimeInstant", this.settingsParent);

                this.ApplyExpanderEngine(false);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing without a parent. Otherwise it always refreshes the shared compressor
        /// graph, then calls ApplyExpander only when enabled or forced. Example: a ratio change
        /// while disabled redraws the graph only.
        /// </summary>
        private void ApplyExpanderEngine(bool force)
        {
            if (this.parent == null)
                return;

            this.parent.RefreshCompressorGraph();

            if (!this.Enable && !force)
                return;

            this.parent.ApplyExpander();
        }

        /// <summary>
        /// Maps locked_off to off and locked_on to on through SetExpEnabled, going past the Enable
        /// setter's lock check. Unlocked leaves the state unchanged.
        /// </summary>
        private void EvaluateExpMode()
        {
            if (this.ExpMode == CompMode.locked_off)
                SetExpEnabled(false);
            else if (this.ExpMode == CompMode.locked_on)
                SetExpEnabled(true);
        }
    }

}
