/*
 * Holds one compressor's six dynamics parameters, its on/off state and a lock mode, and keeps the
 * control surfaces and the owning mixer entity in step with them. Each parameter lives in a
 * RangeValue that has a saved value and an instant value. Writing either value sends a named
 * notification through SurfaceManager with settingsParent, then calls ApplyCompressorEngine. That
 * method redraws the parent's compressor graph and re-applies the compressor only while it is
 * enabled. CompMode controls Enable: in a locked mode the Enable setter ignores assignments, and
 * the mode itself forces the state through SetCompEnabled. CopyFrom and CompareTo copy a whole
 * setting set from another instance or match it against one.
 */
namespace OxygenEngine.Model.Compressor
{
    using Newtonsoft.Json;
    using OxygenProxy;
    using OxygenEngine.Plugins;
    using System.ComponentModel;

    public class CompressorSettings3kPlusCompressor : AbstractMixerEntity
    {
        /// <summary>
        /// Owning entity. It is null when the parameterless constructor is used, and then engine
        /// calls and EnableDynComp are skipped while surface notifications still go out.
        /// </summary>
        private ICompressibleMixerEntity parent;
        /// <summary>
        /// Passed as the argument of every surface notification this class sends.
        /// </summary>
        private ICompressorSettings settingsParent;

        /// <summary>
        /// Backing value of Enable; only SetCompEnabled writes it, so it starts false.
        /// </summary>
        private bool enable;

        /// <summary>
        /// Starts as unlocked, so Enable accepts changes until a locked mode is chosen.
        /// </summary>
        private CompMode compMode;

        /// <summary>
        /// With both references null, ApplyCompressorEngine returns at once, so the object only
        /// holds values and sends notifications.
        /// </summary>
        public CompressorSettings3kPlusCompressor() : this(null, null)
        {

        }
        
        /// <summary>
        /// Mode starts unlocked and enable starts false; each parameter gets its own range, step
        /// and default below.
        /// </summary>
        public CompressorSettings3kPlusCompressor(ICompressibleMixerEntity parent, ICompressorSettings settingsParent) : base()
        {
            this.parent = parent;
            this.compMode = CompMode.unlocked;

            this.settingsParent = settingsParent;

            // The ratio runs from 1 to 5 in 0.1 steps, which is (5 − 1) / 0.1 = 40 steps above the
            // minimum. Both thresholds span 18 units, or 180 steps of 0.1. The limiting threshold
            // starts at the top of its range, 18.
            this.CompressionRatio = new RangeValue() { MinValue = 1, MaxValue = 5, Step = 0.1, SavedValue = 2 };
            this.CompressionThreshold = new RangeValue() { MinValue = -12, MaxValue = 6, Step = 0.1, SavedValue = -6 };
            this.LimitingThreshold = new RangeValue() { MinValue = 0, MaxValue = 18, Step = 0.1, SavedValue = 18 };
            // Attack, release and hold use whole steps, ten positions from 1 to 10, and each
            // starts at 5.
            this.AttackSpeed = new RangeValue() { MinValue = 1, MaxValue = 10, Step = 1, SavedValue = 5 };
            this.ReleaseSpeed = new RangeValue() { MinValue = 1, MaxValue = 10, Step = 1, SavedValue = 5 };
            this.HoldTime = new RangeValue() { MinValue = 1, MaxValue = 10, Step = 1, SavedValue = 5 };

            this.settingsParent = settingsParent;
        }

        /// <summary>
        /// Sends the six confirmed parameter values and then the enable state to the given surface,
        /// and changes nothing locally. Only the enable message also carries parent.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompCompressionThresholdConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompCompressionRatioConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompLimitingThresholdConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompAttackSpeedConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompReleaseSpeedConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompHoldTimeConfirmed", this.settingsParent);

            SurfaceManager.Instance.InvokeMethod(surface, "SetCompressorEnable", this.settingsParent, this.parent);
        }

        /// <summary>
        /// Sends the same sequence as Refresh(ISurface) through SurfaceManager's overload without a
        /// surface. CopyFrom uses it to announce the values it wrote past the property setters.
        /// </summary>
        private void Refresh()
        {
            SurfaceManager.Instance.InvokeMethod("SetCompCompressionThresholdConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetCompCompressionRatioConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetCompLimitingThresholdConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetCompAttackSpeedConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetCompReleaseSpeedConfirmed", this.settingsParent);
            SurfaceManager.Instance.InvokeMethod("SetCompHoldTimeConfirmed", this.settingsParent);

            SurfaceManager.Instance.InvokeMethod("SetCompressorEnable", this.settingsParent, this.parent);
        }

        /// <summary>
        /// Copies saved values, mode and enable state from another instance; a null source does
        /// nothing. Instant values are left as they are.
        /// </summary>
        internal void CopyFrom(CompressorSettings3kPlusCompressor compressor)
        {
            if (compressor == null)
                return;

            // SavedValue is written directly rather than through the Value setters, so none of the
            // per-parameter notifications or engine applications fire here. The single
            // ApplyCompressorEngine call and Refresh at the end cover all of them.
            this.CompressionThreshold.SavedValue = compressor.CompressionThresholdValue;
            this.CompressionRatio.SavedValue = compressor.CompressionRatioValue;
            this.LimitingThreshold.SavedValue = compressor.LimitingThresholdValue;
            this.AttackSpeed.SavedValue = compressor.AttackSpeedValue;
            this.ReleaseSpeed.SavedValue = compressor.ReleaseSpeedValue;
            this.HoldTime.SavedValue = compressor.HoldTimeValue;

            // Mode is copied before Enable. Suppose this instance is locked and the source is
            // unlocked: setting Enable first would be dropped by the lock check. If the source is
            // locked, the mode setter already forces the state and the following Enable assignment
            // is ignored.
            this.CompMode = compressor.CompMode;

            this.Enable = compressor.Enable;

            // The call is not forced, so the compressor is re-applied only when the copied state
            // is enabled. The graph is refreshed either way.
            this.ApplyCompressorEngine(false);

            this.Refresh();
        }

        /// <summary>
        /// Returns true only when all six saved values and the mode match. Instant values are not
        /// compared, and enable counts only when checkEnable is true. A null argument gives false.
        /// </summary>
        internal bool CompareTo(CompressorSettings3kPlusCompressor compressor, bool checkEnable)
        {
            if (compressor == null)
                return false;

            // This uses plain double equality, so 2.0 and 2.0000001 count as different settings. A
            // missing RangeValue reads as 0 on both sides.
            if (this.CompressionThresholdValue != compressor.CompressionThresholdValue)
                return false;

            if (this.CompressionRatioValue != compressor.CompressionRatioValue)
                return false;

            if (this.LimitingThresholdValue != compressor.LimitingThresholdValue)
                return false;

            if (this.AttackSpeedValue != compressor.AttackSpeedValue)
                return false;

            if (this.ReleaseSpeedValue != compressor.ReleaseSpeedValue)
                return false;

            if (this.HoldTimeValue != compressor.HoldTimeValue)
                return false;

            if (this.CompMode != compressor.CompMode)
                return false;

            if (checkEnable && (this.Enable != compressor.Enable))
                return false;

            return true;
        }

        #region Enable

        /// <summary>
        /// Sets the state without the lock check that Enable performs, which is why
        /// EvaluateCompMode can use it to force the locked states. It notifies the surface, passes
        /// the state to the parent's EnableDynComp, then applies with force.
        /// </summary>
        internal void SetCompEnabled(bool value)
        {
            this.enable = value;
          
            SurfaceManager.Instance.InvokeMethod("SetCompressorEnable", this.settingsParent, this.parent);

            if (this.parent != null)
                this.parent.EnableDynComp(this.enable);

            // Force makes parent.ApplyCompressor run even when value is false. An unforced call
            // would stop after the graph refresh for a disabled compressor, and the off state
            // would never reach the engine.
            this.ApplyCompressorEngine(true);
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
                // An equal value is skipped only once AbstractEngine.InstanceStateLoaded is true.
                // Before that, assigning the current value still runs SetCompEnabled in full.
                if ((this.enable == value) && AbstractEngine.InstanceStateLoaded)
                    return;

                // In locked_on or locked_off the mode owns the state, so any assignment here is
                // dropped.
                if (this.CompMode != CompMode.unlocked)
                    return;

                SetCompEnabled(value);
            }
        }

        #endregion

        [Category("COMPRESSOR")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Mode")]
        public CompMode CompMode
        {
            get
            {
                return this.compMode;
            }
            set
            {
                // Assigning the current mode again does nothing, so it does not re-force the
                // enable state.
                if (this.compMode == value)
                    return;

                this.compMode = value;

                // Switching to a locked mode forces the enable state; switching to unlocked keeps
                // the current state.
                this.EvaluateCompMode();
            }
        }

        #region CompressionRatio

        /// <summary>
        /// Holds the ratio's range and both of its values. It is hidden from the property grid,
        /// which edits CompressionRatioValue instead, and unlike that wrapper it has no JsonIgnore.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public RangeValue CompressionRatio { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(CompressionRatio3kPlusConverter))]
        [DisplayName("Compression ratio")]
        [Category("COMPRESSOR")]
        public double CompressionRatioValue
        {
            get
            {
                // A missing range holder reads as 0. That value also flows into CompareTo and
                // CopyFrom.
                if (this.CompressionRatio == null)
                    return 0;

                return this.CompressionRatio.SavedValue;
            }
            set
            {
                if (this.CompressionRatio == null)
                    return;

                // An equal value is skipped only while no instant value is set. With InstantSet
                // true, the same value is still written, announced and applied.
                if (!this.CompressionRatio.InstantSet && (CompressionRatio.SavedValue == value))
                    return;

                CompressionRatio.SavedValue = value;

                // The surface is told first; ApplyCompressorEngine then redraws the graph and
                // re-applies only if the compressor is enabled.
                SurfaceManager.Instance.InvokeMethod("SetCompCompressionRatioConfirmed", this.settingsParent);
                
                this.ApplyCompressorEngine(false);
            }
        }

        /// <summary>
        /// Gives access to the ratio's second, instant value, with its own notification. It is kept
        /// out of the property grid and out of JSON.
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public double CompressionRatioValueInstant
        {
            get
            {
                if (this.CompressionRatio == null)
                    return 0;

                return this.CompressionRatio.InstantValue;
            }
            set
            {
                if (this.CompressionRatio == null)
                    return;

                // This mirrors the saved-value check. The first instant write always passes,
                // because InstantSet is still false, and later equal writes are dropped.
                if (CompressionRatio.InstantSet && (CompressionRatio.InstantValue == value))
                    return;

                CompressionRatio.InstantValue = value;

                // Uses the Instant notification name instead of Confirmed, but applies the engine
                // the same way as the saved setter.
                SurfaceManager.Instance.InvokeMethod("SetCompCompressionRatioInstant", this.settingsParent);

                this.ApplyCompressorEngine(false);
            }
        }
        #endregion

        #region  CompressionThreshold

        [Browsable(false)]
        [WcfIgnore]
        public RangeValue CompressionThreshold { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(CompressionThreshold3kPlusConverter))]
        [DisplayName("Compression threshold (dB)")]
        [Category("COMPRESSOR")]
        public double CompressionThresholdValue
        {
            get
            {
                if(this.CompressionThreshold == null)
                    return 0;

                return CompressionThreshold.SavedValue;
            }
            set
            {
                if (this.CompressionThreshold == null)
                    return;

                // Same skip rule as the ratio: an equal value passes only while an instant value
                // is set.
                if (!this.CompressionThreshold.InstantSet && CompressionThreshold.SavedValue == value)
                    return;

                CompressionThreshold.SavedValue = value;

                SurfaceManager.Instance.InvokeMethod("SetCompCompressionThresholdConfirmed", this.settingsParent);
               
                this.ApplyCompressorEngine(false);
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double CompressionThresholdValueInstant
        {
            get
            {
                if (this.CompressionThreshold == null)
                    return 0;

                return CompressionThreshold.InstantValue;
            }
            set
            {
                if (this.CompressionThreshold == null)
                    return;

                if (CompressionThreshold.InstantSet && CompressionThreshold.InstantValue == value)
                    return;

                CompressionThreshold.InstantValue = value;

                SurfaceManager.Instance.InvokeMethod("SetCompCompressionThresholdInstant", this.settingsParent);
                
                this.ApplyCompressorEngine(false);
            }
        }


        #endregion

        #region LimitingThreshold

        /// <summary>
        /// Limiting threshold holder, from 0 to 18 in 0.1 steps, starting at 18.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public RangeValue LimitingThreshold { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(LimitingThreshold3kPlusConverter))]
        [DisplayName("Limiting threshold (dB)")]
        [Category("COMPRESSOR")]
        public double LimitingThresholdValue
        {
            get
            {
                if (this.LimitingThreshold == null)
                    return 0;

                return LimitingThreshold.SavedValue;
            }
            set
            {
                if (this.LimitingThreshold == null)
                    return;

                if (!this.LimitingThreshold.InstantSet && LimitingThreshold.SavedValue == value)
                    return;

                LimitingThreshold.SavedValue = value;

                SurfaceManager.Instance.InvokeMethod("SetCompLimitingThresholdConfirmed", this.settingsParent);
                
                this.ApplyCompressorEngine(false);
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double LimitingThresholdValueInstant
        {
            get
            {
                if (this.LimitingThreshold == null)
                    return 0;

                return LimitingThreshold.InstantValue;
            }
            set
            {
                if (this.LimitingThreshold == null)
                    return;

                if (LimitingThreshold.InstantSet && LimitingThreshold.InstantValue == value)
                    return;

                LimitingThreshold.InstantValue = value;

                SurfaceManager.Instance.InvokeMethod("SetCompLimitingThresholdInstant", this.settingsParent);

                this.ApplyCompressorEngine(false);
            }
        }

        #endregion

        #region AttackSpeed

        /// <summary>
        /// Attack holder, from 1 to 10 in whole steps, starting at 5; the wrapper below is labelled
        /// in dB/msec.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public RangeValue AttackSpeed { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(AttackSpeed3kPlusConverter))]
        [DisplayName("Attack speed (dB/msec)")]
        [Category("COMPRESSOR")]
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

                SurfaceManager.Instance.InvokeMethod("SetCompAttackSpeedConfirmed", this.settingsParent);
                
                this.ApplyCompressorEngine(false);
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

                SurfaceManager.Instance.InvokeMethod("SetCompAttackSpeedInstant", this.settingsParent);

                this.ApplyCompressorEngine(false);
            }
        }

        #endregion

        #region ReleaseSpeed

        [Browsable(false)]
        [WcfIgnore]
        public RangeValue ReleaseSpeed { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(ReleaseSpeed3kPlusConverter))]
        [DisplayName("Release speed (dB/msec)")]
        [Category("COMPRESSOR")]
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
                
                SurfaceManager.Instance.InvokeMethod("SetCompReleaseSpeedConfirmed", this.settingsParent);
             
                this.ApplyCompressorEngine(false);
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

                SurfaceManager.Instance.InvokeMethod("SetCompReleaseSpeedInstant", this.settingsParent);

                this.ApplyCompressorEngine(false);
            }
        }

        #endregion

        #region HoldTime

        /// <summary>
        /// Hold holder, from 1 to 10 in whole steps, starting at 5; the wrapper below is labelled
        /// in seconds.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public RangeValue HoldTime
        {
            get;
            set;
        }

        [JsonIgnore]
        [TypeConverter(typeof(HoldTime3kPlusConverter))]
        [DisplayName("Hold time (sec)")]
        [Category("COMPRESSOR")]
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

                SurfaceManager.Instance.InvokeMethod("SetCompHoldTimeConfirmed", this.settingsParent);
                
                this.ApplyCompressorEngine(false);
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

                SurfaceManager.Instance.InvokeMethod("SetCompHoldTimeInstant", this.settingsParent);
                
                this.ApplyCompressorEngine(false);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing without a parent. Otherwise it redraws the parent's compressor graph on
        /// every change, then re-applies the compressor only when enabled or forced. Example: with
        /// Enable false, a ratio change refreshes the graph but skips ApplyCompressor.
        /// </summary>
        private void ApplyCompressorEngine(bool force)
        {
            if (this.parent == null)
                return;

            this.parent.RefreshCompressorGraph();

            if (!this.Enable && !force)
                return;

            this.parent.ApplyCompressor();
        }

        /// <summary>
        /// Maps locked_off to disabled and locked_on to enabled through SetCompEnabled, going past
        /// the Enable setter's lock check. Unlocked leaves the state as it is.
        /// </summary>
        private void EvaluateCompMode()
        {
            if (this.CompMode == CompMode.locked_off)
                SetCompEnabled(false);
            else if (this.CompMode == CompMode.locked_on)
                SetCompEnabled(true);
        }
    }
}
