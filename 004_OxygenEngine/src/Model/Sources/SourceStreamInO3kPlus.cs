/*
 * Models a streaming-input mixer source with a stereo mode, two F-button modes and a
 * SourceStreamInSettings object it owns, plus the converter that edits the decoder delay held in
 * those settings. The constructor sets the sub category, a blue fader bar, the online state and an
 * inherited F1 mode integer of 11, then creates the settings with a reference back to this source.
 * Initialize passes on to those settings, and Dispose releases them and clears the reference.
 * CopyFrom and CompareTo extend the base versions with the F modes and the settings. The converter
 * finds the settings behind a DynamicTypeDescriptor context to build its value list and
 * Min/Max/Step hints.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model;
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using System;
using System.ComponentModel;
using System.Timers;

namespace OxygenEngine.Model.Sources
{
    public class SourceStreamInO3kPlus : Source, ISourceStereo, IDisposable, IMixerEntityInitializable
    {
        /// <summary>
        /// Backing field for StereoMode; the constructor sets it to stereo.
        /// </summary>
        private SourceStereoModeValue stereoMode;
        public SourceStreamInO3kPlus(string name)
            : base(name)
        {
            SubCategory = "STREAMING IN";
            stereoMode = SourceStereoModeValue.stereo;
            colorFaderBar = MixerColor.blue;
            ConnectionState = SourceConnectionState.online;
            // Writes the inherited integer that F1Mode casts to F1ModesDefault; F2 keeps the
            // inherited default.
            f1ModeBase = 11;
            StreamingSettings = new SourceStreamInSettings(this);
        }

        /// <summary>
        /// Only the JSON attribute differs from the base member; get and set both forward
        /// unchanged.
        /// </summary>
        [JsonIgnore]
        public override double GainValue
        {
            get => base.GainValue;
            set => base.GainValue = value;
        }

        [PathAttribute(new string[] { "STREAMING SETTINGS" })]
        public SourceStreamInSettings StreamingSettings { get; set; }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("F1 mode")]
        [Category("ADV. SETTINGS")]
        public F1ModesDefault F1Mode
        {
            get { return (F1ModesDefault)f1ModeBase; }
            set
            {
                // An equal value returns early, so the button status is not re-sent.
                if (f1ModeBase == (int)value) return;
                f1ModeBase = (int)value;
                RefreshFButtonStatus(1, f1ModeBase);
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("F2 mode")]
        [Category("ADV. SETTINGS")]
        public F1ModesDefault F2Mode
        {
            get { return (F1ModesDefault)f2ModeBase; }
            set
            {
                if (f2ModeBase == (int)value) return;
                f2ModeBase = (int)value;
                RefreshFButtonStatus(2, f2ModeBase);
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Mode")]
        public SourceStereoModeValue StereoMode
        {
            get { return stereoMode; }
            set
            {
                // An equal value is only skipped once the engine state is loaded, so during
                // loading the gain and surface calls still run.
                if (stereoMode == value && AbstractEngine.InstanceStateLoaded) return;
                stereoMode = value;
                // Re-sends the current gain for this source so the engine applies it with the new
                // mode; skipped while no engine instance exists.
                if (AbstractEngine.Instance != null) AbstractEngine.Instance.SetSourceGain(this, GainValue, true);
                SurfaceManager.Instance.InvokeMethod("SetSourceStereoModeStatus", this);
            }
        }

        public void Initialize()
        {
            // StreamingSettings is null after Dispose, so this call must come before Dispose.
            StreamingSettings.Initialize();
        }

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);
            var src = source as SourceStreamInO3kPlus;
            // A source of another type gets only the base properties copied.
            if (src == null) return;
            // Copies through the property setters so that the F-button status refresh runs for
            // each changed mode.
            F1Mode = src.F1Mode;
            F2Mode = src.F2Mode;
            StreamingSettings.CopyFrom(src.StreamingSettings);
        }

        public override bool CompareTo(Source source)
        {
            if (!base.CompareTo(source)) return false;
            var src = source as SourceStreamInO3kPlus;
            // A source of a different type never compares equal, even when the base properties
            // match.
            if (src == null) return false;
            if (F1Mode != src.F1Mode) return false;
            if (F2Mode != src.F2Mode) return false;
            if (!StreamingSettings.CompareTo(src.StreamingSettings)) return false;
            return true;
        }

        public void Dispose()
        {
            if (StreamingSettings != null)
            {
                StreamingSettings.Dispose();
                StreamingSettings = null;
            }
        }
    }

    /// <summary>
    /// Converter for the decoder delay; doubles are shown with no decimals, so 12.6 becomes "13".
    /// </summary>
    public class SourceDecoderDelayConverter : StringConverter, IRangeValueConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is double && destinationType == typeof(string))
            {
                return ((double)value).ToString("0", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (value is string && destinationType == typeof(string))
            {
                return (string)value;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Parses with the invariant culture, so "12.5" reads as 12.5 under any locale; a
                // non-numeric string throws.
                return double.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (value is double)
            {
                return (double)value;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive standard values limit the input to the list built in GetStandardValues.
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Any missing link in the context, descriptor, component or DecoderDelay falls back to
            // the base list.
            if (context == null || context.Instance == null) return base.GetStandardValues(context);
            DynamicTypeDescriptor dtd = context.Instance as DynamicTypeDescriptor;
            if (dtd == null || dtd.Component == null) return base.GetStandardValues(context);
            var entity = dtd.Component as SourceStreamInSettings;
            if (entity == null || entity.DecoderDelay == null) return base.GetStandardValues(context);
            dtd = null;
            // The list comes from DecoderDelay.GetValues on the edited settings object.
            return new TypeConverter.StandardValuesCollection(entity.DecoderDelay.GetValues());
        }

        public bool GetRange(System.Reflection.PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            var entity = component as SourceStreamInSettings;
            if (entity == null || entity.DecoderDelay == null) return false;
            // Gets the range holder for this property and the component's Guid; the component was
            // already checked as SourceStreamInSettings.
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // A null or empty holder returns false before any range entries are added.
            if (values == null || values.IsNullOrEmpty())
                return false;
            // Appends three entries in a fixed order: Min, Max, then Step, all read from
            // DecoderDelay.
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = entity.DecoderDelay.MinValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = entity.DecoderDelay.MaxValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = entity.DecoderDelay.Step });
            return true;
        }
    }
}
