/*
 * Holds the dynamics settings of one mixer entity (compressor, limiter and noise gate values plus
 * an enable flag and a lock mode) and pushes every change out to control surfaces and to the
 * owning entity. Each setting is a RangeValue with a saved and an instant value, exposed through
 * paired double properties whose setters store the value, call SurfaceManager with a matching
 * method name, and then call ApplyCompressorEngine. That method always asks the parent to redraw
 * its compressor graph, but only applies the compressor when it is enabled or when forced by an
 * enable change. The three converters below give property grids a fixed list of choices and a
 * Min/Max/Step range taken from the live RangeValue of the component being edited.
 */
namespace OxygenEngine.Model.Compressor {
	using Newtonsoft.Json;
	using OxygenEngine.Plugins;
	using OxygenProxy;
	using OxygenProxy.Common;
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Reflection;

	/// <summary>
	/// Ties the compressor values to a parent ICompressibleMixerEntity; without a parent, value and
	/// enable changes still reach SurfaceManager but nothing is applied to an engine.
	/// </summary>
	public class CompressorSettings : AbstractMixerEntity, ICompressorSettings {

        #region Fields
        
        /// <summary>
        /// Owning entity, set once by the constructor; it may be null, and every call on it is
        /// guarded for that.
        /// </summary>
        private ICompressibleMixerEntity parent;
        
        /// <summary>
        /// Backing store for Enable; it is written only by SetCompEnabled, so every change also
        /// notifies surfaces and the parent.
        /// </summary>
        private bool enable;
        
        private bool enableExpander;
        
        /// <summary>
        /// Lock state; locked_off and locked_on pin enable to false or true, unlocked lets Enable
        /// be set freely.
        /// </summary>
        private CompMode compMode;

        #endregion

        #region Cosntructors
        
        /// <summary>
        /// Builds every RangeValue with its defaults and starts unlocked; enable keeps its default
        /// of false and no surface or parent call is made yet.
        /// </summary>
        public CompressorSettings(ICompressibleMixerEntity parent) {
            this.parent = parent;
            this.InitDefaults();
        }

        #endregion

        /// <summary>
        /// Sends all eight current values and the enable state to one given surface, using the
        /// overload of InvokeMethod that takes a surface, unlike the setters below, which call the
        /// overload without one.
        /// </summary>
        public void Refresh(ISurface surface) {
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompCompressionThresholdConfirmed", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompCompressionRatioConfirmed", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompLimitingThresholdConfirmed", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompExpansionThresholdConfirmed", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompExpansionRatioConfirmed", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompAttackSpeedConfirmed", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompReleaseSpeedConfirmed", this);
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompHoldTimeConfirmed", this);
            // The enable call also passes the parent, as SetCompEnabled does, so the receiver can
            // tell which entity the compressor belongs to.
            SurfaceManager.Instance.InvokeMethod(surface, "SetCompressorEnable", this, parent);
        }
        
        /// <summary>
        /// Resets all values to their defaults while keeping the current enable state and lock mode
        /// setting as the compMode field holds it after InitDefaults, which is unlocked.
        /// </summary>
        public void ReinitComp() {
            this.InitDefaults();
            // Goes through SetCompEnabled rather than Enable, so the unchanged flag is still
            // pushed to surfaces and the parent and the compressor is applied by force.
            this.SetCompEnabled(this.enable);
        }
        
        /// <summary>
        /// Copies another compressor's values, mode and enable flag into this one; null input or an
        /// ICompressorSettings of another class leaves this object untouched.
        /// </summary>
        public void CopyFrom(ICompressorSettings compressor) {
            if (compressor == null) return;
            CompressorSettings ssCompressor = compressor as CompressorSettings;
            if (ssCompressor == null) return;
            // Writes go straight to each RangeValue, not through the double properties, so no
            // per-value surface call and no engine apply happen until the single call at the end.
            this.CompressionThreshold.SavedValue = ssCompressor.CompressionThresholdValue;
            this.CompressionRatio.SavedValue = ssCompressor.CompressionRatioValue;
            this.LimitingThreshold.SavedValue = ssCompressor.LimitingThresholdValue;
            this.ExpansionThreshold.SavedValue = ssCompressor.ExpansionThresholdValue;
            this.ExpansionRatio.SavedValue = ssCompressor.ExpansionRatioValue;
            this.AttackSpeed.SavedValue = ssCompressor.AttackSpeedValue;
            this.ReleaseSpeed.SavedValue = ssCompressor.ReleaseSpeedValue;
            this.HoldTime.SavedValue = ssCompressor.HoldTimeValue;
            // Mode must be copied before Enable: the Enable setter ignores writes unless the mode
            // is unlocked, and a locked mode has already set the flag through EvaluateCompMode.
            this.CompMode = ssCompressor.CompMode;
            this.Enable = ssCompressor.Enable;
            // One graph refresh and, if enabled, one apply for the whole copy instead of one per
            // value.
            this.ApplyCompressorEngine(false);
        }

        public bool CompareTo(ICompressorSettings compressor) {
            return this.CompareTo(compressor, true);
        }

        /// <summary>
        /// True only when the other object is a CompressorSettings with the same eight saved values
        /// and mode, and, when checkEnable is true, the same enable flag; instant values are not
        /// compared.
        /// </summary>
        public bool CompareTo(ICompressorSettings compressor, bool checkEnable) {
            CompressorSettings ssCompressor = compressor as CompressorSettings;
            if (ssCompressor == null) return false;
            // Doubles are compared for exact equality, so values that differ only by rounding
            // count as different.
            if (this.CompressionThreshold.SavedValue != ssCompressor.CompressionThresholdValue) return false;
            if (this.CompressionRatio.SavedValue != ssCompressor.CompressionRatioValue) return false;
            if (this.LimitingThreshold.SavedValue != ssCompressor.LimitingThresholdValue) return false;
            if (this.ExpansionThreshold.SavedValue != ssCompressor.ExpansionThresholdValue) return false;
            if (this.ExpansionRatio.SavedValue != ssCompressor.ExpansionRatioValue) return false;
            if (this.AttackSpeed.SavedValue != ssCompressor.AttackSpeedValue) return false;
            if (this.ReleaseSpeed.SavedValue != ssCompressor.ReleaseSpeedValue) return false;
            if (this.HoldTime.SavedValue != ssCompressor.HoldTimeValue) return false;
            if (this.CompMode != ssCompressor.CompMode) return false;
            // With checkEnable false, two compressors that differ only in being switched on or off
            // still compare equal.
            if (checkEnable && this.Enable != ssCompressor.Enable) return false;
            return true;
        }

        /// <summary>
        /// Lists the enable flag and the eight saved values separated by spaces; the mode and
        /// instant values are left out.
        /// </summary>
        public override string ToString() {
            string str = string.Empty;
            str += "Enable=" + this.Enable.ToString();
            str += " CompressionThresholdValue=" + this.CompressionThresholdValue.ToString();
            str += " CompressionRatioValue=" + this.CompressionRatioValue.ToString();
            str += " LimitingThresholdValue=" + this.LimitingThresholdValue.ToString();
            str += " ExpansionThresholdValue=" + this.ExpansionThresholdValue.ToString();
            str += " ExpansionRatioValue=" + this.ExpansionRatioValue.ToString();
            str += " AttackSpeedValue=" + this.AttackSpeedValue.ToString();
            str += " ReleaseSpeedValue=" + this.ReleaseSpeedValue.ToString();
            str += " HoldTimeValue=" + this.HoldTimeValue.ToString();
            return str;
        }

        #region Properties

        [Browsable(false)]
        public bool Enable {
            get {
                return this.enable;
            }
            set {
                // Skips an unchanged value only once the engine state is loaded; before that,
                // setting the same value still runs SetCompEnabled and so reaches surfaces and the
                // parent.
                if (this.enable == value && AbstractEngine.InstanceStateLoaded) return;
                // In locked_off or locked_on mode the request is dropped silently and the flag
                // stays where EvaluateCompMode put it.
                if (this.CompMode != CompMode.unlocked) return;
                this.SetCompEnabled(value);
            }
        }
        
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Mode")]
        public CompMode CompMode {
            get {
                return this.compMode;
            }
            // Setting the same mode does nothing; a new mode is stored before EvaluateCompMode,
            // which reads it back through this property.
            set {
                if (this.compMode == value) return;
                this.compMode = value;
                this.EvaluateCompMode();
            }
        }

		/// <summary>
		/// Holds range, step, saved and instant value; replaced with a new object by InitDefaults,
		/// so references held elsewhere do not follow a ReinitComp.
		/// </summary>
		[Browsable(false)]
		[WcfIgnore]
		public RangeValue CompressionThreshold { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(CompressionThresholdConverter))]
        [DisplayName("Compression threshold (dB)")]
        [Category("COMPRESSOR")]
        public double CompressionThresholdValue {
            get {
                if (this.CompressionThreshold == null) return 0.0;
                return this.CompressionThreshold.SavedValue;
            }
            set {
                if (this.CompressionThreshold == null) return;
                // An equal value is skipped only while no instant value is set; when InstantSet is
                // true, writing the same saved value still goes through, so the confirmed value is
                // sent again.
                if (!this.CompressionThreshold.InstantSet && this.CompressionThreshold.SavedValue == value) return;
                this.CompressionThreshold.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompCompressionThresholdConfirmed", this);
                // Called with force false, so the graph is redrawn but the compressor is applied
                // only when enabled.
                ApplyCompressorEngine(false);
            }
        }
        
        [Browsable(false)]
        [JsonIgnore]
        public double CompCompressionThresholdValueInstant {
            get {
                if (this.CompressionThreshold == null) return 0.0;
                return this.CompressionThreshold.InstantValue;
            }
            set {
                if (this.CompressionThreshold == null) return;
                // The reverse of the saved-value check: an equal value is skipped only when an
                // instant value is already set, so the first write of any value always goes
                // through.
                if (this.CompressionThreshold.InstantSet && this.CompressionThreshold.InstantValue == value) return;
                this.CompressionThreshold.InstantValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompCompressionThresholdInstant", this);
                ApplyCompressorEngine(false);
            }
        }
	
		[Browsable(false)]
		[WcfIgnore]
		public RangeValue CompressionRatio { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(CompressionRatioConverter))]
        [DisplayName("Compression ratio")]
        [Category("COMPRESSOR")]
        public double CompressionRatioValue {
            get {
                if (this.CompressionRatio == null) return 0.0;
                return this.CompressionRatio.SavedValue;
            }
            set {
                if (this.CompressionRatio == null) return;
                if (!this.CompressionRatio.InstantSet && this.CompressionRatio.SavedValue == value) return;
                this.CompressionRatio.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompCompressionRatioConfirmed", this);
                ApplyCompressorEngine(false);
            }
        }
        
        [Browsable(false)]
        [JsonIgnore]
        public double CompressionRatioValueInstant {
            get {
                if (this.CompressionRatio == null) return 0.0;
                return this.CompressionRatio.InstantValue;
            }
            set {
                if (this.CompressionRatio == null) return;
                if (this.CompressionRatio.InstantSet && this.CompressionRatio.InstantValue == value) return;
                this.CompressionRatio.InstantValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompCompressionRatioInstant", this);
                ApplyCompressorEngine(false);
            }
        }
	
		[Browsable(false)]
		[WcfIgnore]
		public RangeValue LimitingThreshold { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(LimitingThresholdConverter))]
        [DisplayName("Limiting threshold (dB)")]
        [Category("COMPRESSOR")]
        public double LimitingThresholdValue {
            get {
                if (this.LimitingThreshold == null) return 0.0;
                return this.LimitingThreshold.SavedValue;
            }
            set {
                if (this.LimitingThreshold == null) return;
                if (!this.LimitingThreshold.InstantSet && this.LimitingThreshold.SavedValue == value) return;
                this.LimitingThreshold.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompLimitingThresholdConfirmed", this);
                ApplyCompressorEngine(false);
            }
        }
        
        [Browsable(false)]
        [JsonIgnore]
        public double LimitingThresholdValueInstant {
            get {
                if (this.LimitingThreshold == null) return 0.0;
                return this.LimitingThreshold.InstantValue;
            }
            set {
                if (this.LimitingThreshold == null) return;
                if (this.LimitingThreshold.InstantSet && this.LimitingThreshold.InstantValue == value) return;
                this.LimitingThreshold.InstantValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompLimitingThresholdInstant", this);
                ApplyCompressorEngine(false);
            }
        }
	
		[Browsable(false)]
		[WcfIgnore]
		public RangeValue ExpansionThreshold { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(ExpansionThresholdConverter))]
        [DisplayName("Expansion threshold (dB)")]
        [Category("NOISE GATE")]
        public double ExpansionThresholdValue {
            get {
                if (this.ExpansionThreshold == null) return 0.0;
                return this.ExpansionThreshold.SavedValue;
            }
            set {
                if (this.ExpansionThreshold == null) return;
                if (!this.ExpansionThreshold.InstantSet && this.ExpansionThreshold.SavedValue == value) return;
                this.ExpansionThreshold.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompExpansionThresholdConfirmed", this);
                ApplyCompressorEngine(false);
            }
        }
        
        [Browsable(false)]
        [JsonIgnore]
        public double ExpansionThresholdValueInstant {
            get {
                if (this.ExpansionThreshold == null) return 0.0;
                return this.ExpansionThreshold.InstantValue;
            }
            set {
                if (this.ExpansionThreshold == null) return;
                if (this.ExpansionThreshold.InstantSet && this.ExpansionThreshold.InstantValue == value) return;
                this.ExpansionThreshold.InstantValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompExpansionThresholdInstant", this);
                ApplyCompressorEngine(false);
            }
        }
	
		[Browsable(false)]
		[WcfIgnore]
		public RangeValue ExpansionRatio { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(ExpansionRatioConverter))]
        [DisplayName("Expansion ratio")]
        [Category("NOISE GATE")]
        public double ExpansionRatioValue {
            get {
                if (this.ExpansionRatio == null) return 0.0;
                return this.ExpansionRatio.SavedValue;
            }
            set {
                if (this.ExpansionRatio == null) return;
                if (!this.ExpansionRatio.InstantSet && this.ExpansionRatio.SavedValue == value) return;
                this.ExpansionRatio.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompExpansionRatioConfirmed", this);
                ApplyCompressorEngine(false);
            }
        }
        
        [Browsable(false)]
        [JsonIgnore]
        public double ExpansionRatioValueInstant {
            get {
                if (this.ExpansionRatio == null) return 0.0;
                return this.ExpansionRatio.InstantValue;
            }
            set {
                if (this.ExpansionRatio == null) return;
                if (this.ExpansionRatio.InstantSet && this.ExpansionRatio.InstantValue == value) return;
                this.ExpansionRatio.InstantValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompExpansionRatioInstant", this);
                ApplyCompressorEngine(false);
            }
        }
	
		[Browsable(false)]
		[WcfIgnore]
		public RangeValue AttackSpeed { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(AttackSpeedConverter))]
        [DisplayName("Attack speed (dB/msec)")]
        [Category("NOISE GATE")]
        public double AttackSpeedValue {
            get {
                if (this.AttackSpeed == null) return 0.0;
                return this.AttackSpeed.SavedValue;
            }
            set {
                if (this.AttackSpeed == null) return;
                if (!this.AttackSpeed.InstantSet && this.AttackSpeed.SavedValue == value) return;
                this.AttackSpeed.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompAttackSpeedConfirmed", this);
                ApplyCompressorEngine(false);
            }
        }

        [JsonIgnore]
        [TypeConverter(typeof(AttackSpeedConverter))]
        [DisplayName("Attack speed (dB/msec)")]
        [Category("COMPRESSOR")]
        public double AttackSpeedCompressorValue {
            get {
                return AttackSpeedValue;
            }
            set {
                AttackSpeedValue = value;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double AttackSpeedValueInstant {
            get {
                if (this.AttackSpeed == null) return 0.0;
                return this.AttackSpeed.InstantValue;
            }
            set {
                if (this.AttackSpeed == null) return;
                if (this.AttackSpeed.InstantSet && this.AttackSpeed.InstantValue == value) return;
                this.AttackSpeed.InstantValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompAttackSpeedInstant", this);
                ApplyCompressorEngine(false);
            }
        }
	
		[Browsable(false)]
		[WcfIgnore]
		public RangeValue ReleaseSpeed { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(ReleaseSpeedConverter))]
        [DisplayName("Release speed (dB/msec)")]
        [Category("NOISE GATE")]
        public double ReleaseSpeedValue {
            get {
                if (this.ReleaseSpeed == null) return 0.0;
                return this.ReleaseSpeed.SavedValue;
            }
            set {
                if (this.ReleaseSpeed == null) return;
                if (!this.ReleaseSpeed.InstantSet && this.ReleaseSpeed.SavedValue == value) return;
                this.ReleaseSpeed.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompReleaseSpeedConfirmed", this);
                ApplyCompressorEngine(false);
            }
        }

        [JsonIgnore]
        [TypeConverter(typeof(ReleaseSpeedConverter))]
        [DisplayName("Release speed (dB/msec)")]
        [Category("COMPRESSOR")]
        public double ReleaseSpeedCompressorValue {
            get {
                return ReleaseSpeedValue;
            }
            set {
                ReleaseSpeedValue = value;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double ReleaseSpeedValueInstant {
            get {
                if (this.ReleaseSpeed == null) return 0.0;
                return this.ReleaseSpeed.InstantValue;
            }
            set {
                if (this.ReleaseSpeed == null) return;
                if (this.ReleaseSpeed.InstantSet && this.ReleaseSpeed.InstantValue == value) return;
                this.ReleaseSpeed.InstantValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompReleaseSpeedInstant", this);
                ApplyCompressorEngine(false);
            }
        }
	
		[Browsable(false)]
		[WcfIgnore]
		public RangeValue HoldTime { get; set; }

        [JsonIgnore]
        [TypeConverter(typeof(HoldTimeConverter))]
        [DisplayName("Hold time (sec)")]
        [Category("NOISE GATE")]
        public double HoldTimeValue {
            get {
                if (this.HoldTime == null) return 0.0;
                return this.HoldTime.SavedValue;
            }
            set {
                if (this.HoldTime == null) return;
                if (!this.HoldTime.InstantSet && this.HoldTime.SavedValue == value) return;
                this.HoldTime.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompHoldTimeConfirmed", this);
                ApplyCompressorEngine(false);
            }
        }

        [JsonIgnore]
        [TypeConverter(typeof(HoldTimeConverter))]
        [DisplayName("Hold time (sec)")]
        [Category("COMPRESSOR")]
        public double HoldTimeCompressorValue {
            get {
                return HoldTimeValue;
            }
            set {
                HoldTimeValue = value;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public double HoldTimeValueInstant {
            get {
                if (this.HoldTime == null) return 0.0;
                return this.HoldTime.InstantValue;
            }
            set {
                if (this.HoldTime == null) return;
                if (this.HoldTime.InstantSet && this.HoldTime.InstantValue == value) return;
                this.HoldTime.InstantValue = value;
                SurfaceManager.Instance.InvokeMethod("SetCompHoldTimeInstant", this);
                ApplyCompressorEngine(false);
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Replaces every RangeValue with a new object holding its range, step and default saved
        /// value; the mode is written to the field, so EvaluateCompMode is not run and enable is
        /// not touched.
        /// </summary>
        private void InitDefaults() {
            this.compMode = CompMode.unlocked;
            this.CompressionRatio = new RangeValue { MinValue = 1.0, MaxValue = 8.0, Step = 0.1, SavedValue = 2.0 };
            this.CompressionThreshold = new RangeValue { MinValue = -12.0, MaxValue = 6.0, Step = 0.1, SavedValue = -6.0 };
            // Starts at its maximum of 18.0, while the compression threshold starts at -6.0 in the
            // middle of its -12 to 6 range.
            this.LimitingThreshold = new RangeValue { MinValue = 0.0, MaxValue = 18.0, Step = 0.1, SavedValue = 18.0 };
            this.AttackSpeed = new RangeValue { MinValue = 1.0, MaxValue = 10.0, Step = 1.0, SavedValue = 5.0 };
            this.ReleaseSpeed = new RangeValue { MinValue = 1.0, MaxValue = 10.0, Step = 1.0, SavedValue = 5.0 };
            this.HoldTime = new RangeValue { MinValue = 0.0, MaxValue = 9.0, Step = 1.0, SavedValue = 5.0 };
            this.ExpansionThreshold = new RangeValue { MinValue = -70.0, MaxValue = -30.0, Step = 0.1, SavedValue = -60.0 };
            this.ExpansionRatio = new RangeValue { MinValue = 1.0, MaxValue = 5.0, Step = 0.1, SavedValue = 1.5 };
        }
        
        /// <summary>
        /// The one place enable changes: store the flag, notify surfaces with the parent, tell the
        /// parent to switch dynamics on or off, then apply.
        /// </summary>
        private void SetCompEnabled(bool value) {
            this.enable = value;
			SurfaceManager.Instance.InvokeMethod("SetCompressorEnable", this, parent);
			if (this.parent != null) this.parent.EnableDynComp(this.enable);
			// Forced, so turning the compressor off still reaches ApplyCompressor instead of being
			// skipped by the enabled check.
			ApplyCompressorEngine(true);
        }

        /// <summary>
        /// Without a parent nothing happens; otherwise the graph is always refreshed and the
        /// compressor applied only if enabled or forced.
        /// </summary>
        private void ApplyCompressorEngine(bool force) {
			if (this.parent == null) return;
            this.parent.RefreshCompressorGraph();
			// Example: with the compressor disabled, a new ratio from a setter (force false)
			// redraws the graph but stops here; a call from SetCompEnabled(false) passes force
			// true and still applies.
			if (!this.Enable && !force) return;
			this.parent.ApplyCompressor();
        }
        
        /// <summary>
        /// locked_off disables and locked_on enables through SetCompEnabled, skipping the Enable
        /// setter's mode guard; unlocked keeps the current flag.
        /// </summary>
        private void EvaluateCompMode() {
            if (this.CompMode == CompMode.locked_off) this.SetCompEnabled(false);
            else if (this.CompMode == CompMode.locked_on) this.SetCompEnabled(true);
        }

        #endregion
	}

	/// <summary>
	/// Turns compression threshold doubles into strings with one decimal and back, and lists the
	/// allowed choices from the edited component's own RangeValue.
	/// </summary>
	public class CompressionThresholdConverter : StringConverter, IRangeValueConverter {

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return true;
		}

		/// <summary>
		/// Always claims it can convert; unsupported pairs fall through to StringConverter in
		/// ConvertTo and ConvertFrom.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			return true;
		}

		/// <summary>
		/// A double becomes a string with one decimal place in invariant culture, for example -6
		/// gives "-6.0"; strings pass through unchanged.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (value is double && destinationType == typeof(string)) {
				return ((double) value).ToString("0.0", CultureInfo.InvariantCulture);
			} else if (value is string && destinationType == typeof(string)) {
				return (string) value;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Strings are parsed in invariant culture, so a decimal point is expected, and text that
		/// is not a number makes double.Parse throw.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string) {
				return double.Parse((string)value, CultureInfo.InvariantCulture);
			} else if (value is double) {
				return (double)value;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		/// <summary>
		/// Exclusive, so the editor offers only the listed values.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return true;
		}

        /// <summary>
        /// Needs the grid instance to be a DynamicTypeDescriptor wrapping a CompressorSettings with
        /// a threshold; any gap falls back to the base list.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            if (context == null || context.Instance == null) return base.GetStandardValues(context);

            var td = context.Instance as DynamicTypeDescriptor;
            if (td == null || td.Component == null) return base.GetStandardValues(context);

            CompressorSettings comp = td.Component as CompressorSettings;
            if (comp == null || comp.CompressionThreshold == null) return base.GetStandardValues(context);

            return new StandardValuesCollection(comp.CompressionThreshold.GetValues());
        }

        /// <summary>
        /// Fills values with Min, Max and Step of the threshold; returns false, with values left
        /// empty, when the component is not a CompressorSettings or has no threshold.
        /// </summary>
        public bool GetRange(PropertyInfo pi, Object parent, Object component, out PropertyRangeValues values) {
            values = PropertyRangeValues.Empty;

            CompressorSettings comp = component as CompressorSettings;
            if (comp == null || comp.CompressionThreshold == null) return false;

            // Looks up the range entry for this property and component Guid; a null or empty
            // result makes the method return false without adding anything.
            values = PropertyRangeValue.GetHashCode(pi, (component as AbstractMixerEntity).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            // With defaults, the three added entries are Min -12.0, Max 6.0 and Step 0.1.
            values.Range.Add(new PropertyRangeValue { DisplayName = "Min", Value = comp.CompressionThreshold.MinValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Max", Value = comp.CompressionThreshold.MaxValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Step", Value = comp.CompressionThreshold.Step });
            return true;
        }
    }

    /// <summary>
    /// Same behavior as CompressionThresholdConverter, reading CompressionRatio instead; with
    /// defaults its range gives Min 1.0, Max 8.0 and Step 0.1.
    /// </summary>
    public class CompressionRatioConverter : StringConverter, IRangeValueConverter {

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return true;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			return true;
		}

		/// <summary>
		/// Same one-decimal invariant formatting, so a ratio of 2 is shown as "2.0".
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (value is double && destinationType == typeof(string)) {
				return ((double) value).ToString("0.0", CultureInfo.InvariantCulture);
			} else if (value is string && destinationType == typeof(string)) {
				return (string) value;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string) {
				return double.Parse((string)value, CultureInfo.InvariantCulture);
			} else if (value is double) {
				return (double)value;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return true;
		}

        /// <summary>
        /// Choices come from the CompressionRatio RangeValue of the wrapped component, or from the
        /// base class when it cannot be found.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            if (context == null || context.Instance == null) return base.GetStandardValues(context);

            var td = context.Instance as DynamicTypeDescriptor;
            if (td == null || td.Component == null) return base.GetStandardValues(context);

            CompressorSettings comp = td.Component as CompressorSettings;
            if (comp == null || comp.CompressionRatio == null) return base.GetStandardValues(context);

            return new StandardValuesCollection(comp.CompressionRatio.GetValues());
        }

        /// <summary>
        /// Returns false when the lookup finds no entry for this property and Guid; otherwise
        /// appends the ratio's Min, Max and Step.
        /// </summary>
        public bool GetRange(PropertyInfo pi, Object parent, Object component, out PropertyRangeValues values) {
            values = PropertyRangeValues.Empty;

            CompressorSettings comp = component as CompressorSettings;
            if (comp == null || comp.CompressionRatio == null) return false;

            values = PropertyRangeValue.GetHashCode(pi, (component as AbstractMixerEntity).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            values.Range.Add(new PropertyRangeValue { DisplayName = "Min", Value = comp.CompressionRatio.MinValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Max", Value = comp.CompressionRatio.MaxValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Step", Value = comp.CompressionRatio.Step });
            return true;
        }
    }

    /// <summary>
    /// Same behavior as the other two converters, reading LimitingThreshold; with defaults its
    /// range gives Min 0.0, Max 18.0 and Step 0.1.
    /// </summary>
    public class LimitingThresholdConverter : StringConverter, IRangeValueConverter {

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return true;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			return true;
		}

		/// <summary>
		/// Formats a threshold such as 18 as "18.0" in invariant culture.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (value is double && destinationType == typeof(string)) {
				return ((double) value).ToString("0.0", CultureInfo.InvariantCulture);
			} else if (value is string && destinationType == typeof(string)) {
				return (string) value;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string) {
				return double.Parse((string)value, CultureInfo.InvariantCulture);
			} else if (value is double) {
				return (double)value;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return true;
		}

        /// <summary>
        /// Choices come from the LimitingThreshold RangeValue of the wrapped component, or from the
        /// base class when any link is missing.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            if (context == null || context.Instance == null) return base.GetStandardValues(context);

            var td = context.Instance as DynamicTypeDescriptor;
            if (td == null || td.Component == null) return base.GetStandardValues(context);

            CompressorSettings comp = td.Component as CompressorSettings;
            if (comp == null || comp.LimitingThreshold == null) return base.GetStandardValues(context);

            return new StandardValuesCollection(comp.LimitingThreshold.GetValues());
        }

        /// <summary>
        /// Returns false for a component that is not a CompressorSettings, has no limiting
        /// threshold, or has no stored range entry; otherwise appends Min, Max and Step.
        /// </summary>
        public bool GetRange(PropertyInfo pi, Object parent, Object component, out PropertyRangeValues values) {
            values = PropertyRangeValues.Empty;

            CompressorSettings comp = component as CompressorSettings;
            if (comp == null || comp.LimitingThreshold == null) return false;

            values = PropertyRangeValue.GetHashCode(pi, (component as AbstractMixerEntity).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            values.Range.Add(new PropertyRangeValue { DisplayName = "Min", Value = comp.LimitingThreshold.MinValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Max", Value = comp.LimitingThreshold.MaxValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Step", Value = comp.LimitingThreshold.Step });
            return true;
        }
    }
}
