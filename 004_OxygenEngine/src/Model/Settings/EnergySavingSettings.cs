/*
 * Holds the console's energy-saving timeout and four dimming percentages (buttons, faders, channel
 * displays, menu display), each stored in a RangeValue. Every setter stores the new value and then
 * passes it to SurfaceManager.Instance.InvokeMethod by method name; a dimming percentage is first
 * mapped onto the matching dimmer range taken from ColorSettings or DisplaySettings. A setter
 * skips a repeated value only once AbstractEngine.InstanceStateLoaded is true, so during loading
 * every assignment is still pushed. EnergySavingConverter formats, parses and lists values for the
 * four percentage properties from their RangeValue bounds. GPIEnumDescConverter and
 * GPOEnumDescConverter build the option lists for GPIO mode enums, taking display names from
 * GPIOSettings when the component is one.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

using Newtonsoft.Json;

using OxygenProxy;
using OxygenProxy.Common;

using OxygenUpdater;

using OxygenEngine.Plugins;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// Both dimmer sources are given at construction and are read on every percentage change, so
    /// this entity depends on the current state of ColorSettings and DisplaySettings rather than on
    /// copies of them.
    /// </summary>
    public class EnergySavingSettings : AbstractMixerEntity
    {
        /// <summary>
        /// Supplies the ButtonDimmer and FaderDimmer ranges; the button and fader setters skip the
        /// surface call entirely when this is null.
        /// </summary>
        private ColorSettings colorSettings;
        /// <summary>
        /// Supplies the DisplayTFTDimmer and DisplayDimmer ranges; the TFT and menu display setters
        /// read it with no null check, so it must be non-null before either of them runs.
        /// </summary>
        private DisplaySettings displaySettings;

        EnergySavingValue energySaving;

        public EnergySavingSettings(ColorSettings colorSettings, DisplaySettings displaySettings)
        {
            this.colorSettings = colorSettings;
            this.displaySettings = displaySettings;

            energySaving = EnergySavingValue.never;

            // Each range runs from MinValue 10 to MaxValue 100 in steps of 10, with a saved value
            // of 20; the converter reads these bounds. The ranges are assigned directly rather
            // than through the Value setters, so constructing the object makes no surface call.
            EnergySavingButtonDimmingPerc = new RangeValue { MinValue = 10, MaxValue = 100, Step = 10, SavedValue = 20 };
            EnergySavingFaderDimmingPerc = new RangeValue { MinValue = 10, MaxValue = 100, Step = 10, SavedValue = 20 };
            EnergySavingTFTDimmingPerc = new RangeValue { MinValue = 10, MaxValue = 100, Step = 10, SavedValue = 20 };
            EnergySavingDisplayDimmingPerc = new RangeValue { MinValue = 10, MaxValue = 100, Step = 10, SavedValue = 20 };
        }

        /// <summary>
        /// The timeout goes through its property setter and may reach the surface, but the four
        /// percentages are written straight into SavedValue, which bypasses their setters and makes
        /// no surface call. Only SavedValue is copied, so this instance keeps its own Min, Max and
        /// Step.
        /// </summary>
        public void CopyFrom(EnergySavingSettings settings)
        {
            DisplayEnergySaving = settings.DisplayEnergySaving;

            EnergySavingButtonDimmingPerc.SavedValue = settings.EnergySavingButtonDimmingPerc.SavedValue;
            EnergySavingFaderDimmingPerc.SavedValue = settings.EnergySavingFaderDimmingPerc.SavedValue;
            EnergySavingTFTDimmingPerc.SavedValue = settings.EnergySavingTFTDimmingPerc.SavedValue;
            EnergySavingDisplayDimmingPerc.SavedValue = settings.EnergySavingDisplayDimmingPerc.SavedValue;
        }

        /// <summary>
        /// Equality covers the timeout and the four saved percentages only; range bounds are
        /// ignored. A null argument counts as different.
        /// </summary>
        public virtual bool CompareTo(EnergySavingSettings settings)
        {
            if (settings == null)
                return false;

            if (DisplayEnergySaving != settings.DisplayEnergySaving)
                return false;
            if (EnergySavingButtonDimmingPercValue != settings.EnergySavingButtonDimmingPercValue)
                return false;
            if (EnergySavingFaderDimmingPercValue != settings.EnergySavingFaderDimmingPercValue)
                return false;
            if (EnergySavingTFTDimmingPercValue != settings.EnergySavingTFTDimmingPercValue)
                return false;
            if (EnergySavingDisplayDimmingPercValue != settings.EnergySavingDisplayDimmingPercValue)
                return false;

            return true;
        }

        [DisplayName("Energy saving timeout")]
        [OxygenIgnore(Product.XCoreX)]
        [OxygenIgnore(Product.XCoreXR)]
        [TypeConverter(typeof(EnumDescConverter))]
        public EnergySavingValue DisplayEnergySaving
        {
            get { return energySaving; }
            set
            {
                // The unchanged-value shortcut applies only after state loading, so assigning the
                // same value during load still sends it to the surface.
                if (energySaving == value && AbstractEngine.InstanceStateLoaded)
                    return;
                energySaving = value;

                // The value is sent boxed as the single argument, and the receiver is found by the
                // string name, so renaming the target method breaks this call silently.
                SurfaceManager.Instance.InvokeMethod("SetEnergySavingValue", new object[] { energySaving });
            }
        }

        /// <summary>
        /// Json.NET skips the RangeValue object and the property grid hides it; the double ...Value
        /// wrapper below is the persisted and displayed form.
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public RangeValue EnergySavingButtonDimmingPerc { get; set; }
        [DisplayName("Button dimmer percentage")]
        [TypeConverter(typeof(EnergySavingConverter))]
        [OxygenIgnore(Product.XCoreX)]
        [OxygenIgnore(Product.XCoreXR)]
        public double EnergySavingButtonDimmingPercValue
        {
            get { return EnergySavingButtonDimmingPerc.SavedValue; }
            set
            {
                if (EnergySavingButtonDimmingPerc.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;
                EnergySavingButtonDimmingPerc.SavedValue = value;
                // Without ColorSettings there is no dimmer range, so the percentage is stored but
                // not pushed.
                if (colorSettings != null)
                    SurfaceManager.Instance.InvokeMethod("SetEnergySavingButtonValue", new object[] { GetRangeValuePercentageValue(colorSettings.ButtonDimmer, EnergySavingButtonDimmingPercValue) });
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public RangeValue EnergySavingFaderDimmingPerc { get; set; }
        [DisplayName("Fader dimmer percentage")]
        [TypeConverter(typeof(EnergySavingConverter))]
        [OxygenIgnore(Product.XCoreX)]
        [OxygenIgnore(Product.XCoreXR)]
        public double EnergySavingFaderDimmingPercValue
        {
            get { return EnergySavingFaderDimmingPerc.SavedValue; }
            set
            {
                if (EnergySavingFaderDimmingPerc.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;
                EnergySavingFaderDimmingPerc.SavedValue = value;
                if (colorSettings != null)
                    SurfaceManager.Instance.InvokeMethod("SetEnergySavingFaderValue", new object[] { GetRangeValuePercentageValue(colorSettings.FaderDimmer, EnergySavingFaderDimmingPercValue) });
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public RangeValue EnergySavingTFTDimmingPerc { get; set; }
        [DisplayName("Channel display dimmer percentage")]
        [TypeConverter(typeof(EnergySavingConverter))]
        [OxygenIgnore(Product.XCoreX)]
        [OxygenIgnore(Product.XCoreXR)]
        public double EnergySavingTFTDimmingPercValue
        {
            get { return EnergySavingTFTDimmingPerc.SavedValue; }
            set
            {
                if (EnergySavingTFTDimmingPerc.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;
                EnergySavingTFTDimmingPerc.SavedValue = value;
                // Sends the percentage mapped into DisplayTFTDimmer's range rather than the raw
                // percentage.
                SurfaceManager.Instance.InvokeMethod("SetEnergySavingTFTValue", new object[] { GetRangeValuePercentageValue(displaySettings.DisplayTFTDimmer, EnergySavingTFTDimmingPercValue) });
            }
        }

        [JsonIgnore]
        [Browsable(false)]
        public RangeValue EnergySavingDisplayDimmingPerc { get; set; }
        [DisplayName("Menu display dimmer percentage")]
        [TypeConverter(typeof(EnergySavingConverter))]
        [OxygenIgnore(Product.XCoreX)]
        [OxygenIgnore(Product.XCoreXR)]
        public double EnergySavingDisplayDimmingPercValue
        {
            get { return EnergySavingDisplayDimmingPerc.SavedValue; }
            set
            {
                if (EnergySavingDisplayDimmingPerc.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;
                EnergySavingDisplayDimmingPerc.SavedValue = value;
                SurfaceManager.Instance.InvokeMethod("SetEnergySavingDisplayValue", new object[] { GetRangeValuePercentageValue(displaySettings.DisplayDimmer, EnergySavingDisplayDimmingPercValue) });
            }
        }

        /// <summary>
        /// Maps a percentage linearly onto a range: Min 10, Max 100 and 20% give 10 + (90 × 20 /
        /// 100) = 28. A null range yields 0. The percentage is not clamped, so values outside 0–100
        /// land outside the range.
        /// </summary>
        private double GetRangeValuePercentageValue(RangeValue range, double percentage)
        {
            if (range == null)
                return 0;

            double value = range.MinValue + (((range.MaxValue - range.MinValue) * percentage) / 100);

            return value;
        }
    }

    /// <summary>
    /// Serves the four percentage properties of EnergySavingSettings and reports that it can
    /// convert from and to any type. Conversions it does not handle itself fall through to
    /// StringConverter.
    /// </summary>
    public class EnergySavingConverter : StringConverter, IRangeValueConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is double && destinationType == typeof(string))
            {
                // Formats with one decimal place in the invariant culture, so 20 becomes "20.0"
                // whatever the UI locale is.
                return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
            }
            else if (value is string && destinationType == typeof(string))
            {
                return (string)value;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Parses in the invariant culture to match ConvertTo, so "20.0" becomes 20; text
                // that is not numeric makes double.Parse throw FormatException.
                return double.Parse((string)value, CultureInfo.InvariantCulture);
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
            // Exclusive means the editor offers only the listed values and does not accept free
            // typing.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null)
                return base.GetStandardValues(context);

            // The grid instance is expected to be a DynamicTypeDescriptor wrapping the settings
            // object; any other shape falls back to the base list.
            DynamicTypeDescriptor dt = context.Instance as DynamicTypeDescriptor;
            if (dt == null || dt.Component == null)
                return base.GetStandardValues(context);

            EnergySavingSettings ess = dt.Component as EnergySavingSettings;
            if (ess == null)
                return base.GetStandardValues(context);

            RangeValue range = null;
            // The range is chosen by matching the property name as a literal string, so renaming
            // one of the ...Value properties leaves range null and the base list is used instead.
            if (context.PropertyDescriptor.Name == "EnergySavingButtonDimmingPercValue")
                range = ess.EnergySavingButtonDimmingPerc;
            else if (context.PropertyDescriptor.Name == "EnergySavingFaderDimmingPercValue")
                range = ess.EnergySavingFaderDimmingPerc;
            else if (context.PropertyDescriptor.Name == "EnergySavingTFTDimmingPercValue")
                range = ess.EnergySavingTFTDimmingPerc;
            else if (context.PropertyDescriptor.Name == "EnergySavingDisplayDimmingPercValue")
                range = ess.EnergySavingDisplayDimmingPerc;

            if (range == null)
                return base.GetStandardValues(context);

            dt = null;

            return new StandardValuesCollection(range.GetValues());
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;

            EnergySavingSettings ess = component as EnergySavingSettings;
            if (ess == null)
                return false;

            // The collection comes from PropertyRangeValue.GetHashCode, called with the property
            // and the entity's Guid; a null or empty result ends the method with false before any
            // bounds are added.
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty())
                return false;

            RangeValue range = null;
            if (pi.Name == "EnergySavingButtonDimmingPercValue")
                range = ess.EnergySavingButtonDimmingPerc;
            else if (pi.Name == "EnergySavingFaderDimmingPercValue")
                range = ess.EnergySavingFaderDimmingPerc;
            else if (pi.Name == "EnergySavingTFTDimmingPercValue")
                range = ess.EnergySavingTFTDimmingPerc;
            else if (pi.Name == "EnergySavingDisplayDimmingPercValue")
                range = ess.EnergySavingDisplayDimmingPerc;

            if (range == null)
                return false;

            // Appends three entries that describe the range, for example Min 10, Max 100 and Step
            // 10 for the default ranges.
            values.Range.Add(new PropertyRangeValue { DisplayName = "Min", Value = range.MinValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Max", Value = range.MaxValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Step", Value = range.Step });

            return true;
        }
    }

    /// <summary>
    /// Produces one option per description of enumType for GPI properties. Labels come from
    /// GPIOSettings when possible and from the enum description otherwise.
    /// </summary>
    public class GPIEnumDescConverter : EnumDescConverter
    {
        public GPIEnumDescConverter(Type type)
            : base(type)
        {
            // Also stores the type in the inherited enumType field, which GetRange reads.
            enumType = type;
        }

        public override bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;

            string[] descriptions = GetEnumDescriptions(enumType, pi.Name);
            if (descriptions == null)
                return false;

            // Unlike EnergySavingConverter, this passes an empty string instead of an entity Guid.
            values = PropertyRangeValue.GetHashCode(pi, string.Empty);
            if (values == null || values.IsNullOrEmpty())
                return false;

            // Any other component type, or null, gets plain enum descriptions as labels.
            GPIOSettings gpio = component as GPIOSettings;

            foreach (string description in descriptions)
            {
                PropertyRangeValue pr = new PropertyRangeValue();
                pr.Value = GetEnumValue(enumType, description);

                if (gpio != null)
                {
                    string name, extra;
                    bool newGPIOValue;
                    // Unboxing to GPIMode requires enumType to be GPIMode whenever the component
                    // is a GPIOSettings. The newGPIOValue output is not used.
                    pr.DisplayName = gpio.GetGPIDisplayName((GPIMode)pr.Value, out name, out extra, out newGPIOValue);
                    pr.DisplayExtraText = extra;
                    pr.ValueName = name;
                }

                // Falls back to the enum description when GPIOSettings returns no label or when
                // there is no GPIOSettings.
                if (string.IsNullOrEmpty(pr.DisplayName))
                    pr.DisplayName = description;

                values.Range.Add(pr);

                pr = null;
            }

            descriptions = null;

            return true;
        }
    }

    /// <summary>
    /// Mirrors GPIEnumDescConverter for output modes, taking its labels from GetGPODisplayName.
    /// </summary>
    public class GPOEnumDescConverter : EnumDescConverter
    {
        public GPOEnumDescConverter(Type type)
            : base(type)
        {
            enumType = type;
        }

        public override bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;

            string[] descriptions = GetEnumDescriptions(enumType, pi.Name);
            if (descriptions == null)
                return false;

            values = PropertyRangeValue.GetHashCode(pi, string.Empty);
            if (values == null || values.IsNullOrEmpty())
                return false;

            GPIOSettings gpio = component as GPIOSettings;

            foreach (string description in descriptions)
            {
                PropertyRangeValue pr = new PropertyRangeValue();
                pr.Value = GetEnumValue(enumType, description);

                if (gpio != null)
                {
                    string name, extra;
                    bool newGPIOValue;
                    // Unboxing to GPOMode requires enumType to be GPOMode whenever the component
                    // is a GPIOSettings; newGPIOValue is discarded here too.
                    pr.DisplayName = gpio.GetGPODisplayName((GPOMode)pr.Value, out name, out extra, out newGPIOValue);
                    pr.DisplayExtraText = extra;
                    pr.ValueName = name;
                }

                if (string.IsNullOrEmpty(pr.DisplayName))
                    pr.DisplayName = description;

                values.Range.Add(pr);

                pr = null;
            }

            descriptions = null;

            return true;
        }
    }
}
