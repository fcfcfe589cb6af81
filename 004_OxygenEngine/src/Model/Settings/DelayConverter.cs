/*
 * Converts the bus delay between double and text and supplies its permitted values to the editor.
 * Text is written with one decimal and read back with the invariant culture, so the format does
 * not depend on the user's locale. Standard values come from the Delay range of the
 * BusSpeedSettings being edited. GetRange reports that range as three named entries: Min, Max and
 * Step.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using static OxygenProxy.Common.DynamicTypeDescriptor;

namespace OxygenEngine.Model.Settings
{
    public class DelayConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Both directions are claimed for every type; pairs that are not handled fall through to
        /// the base StringConverter in ConvertTo and ConvertFrom.
        /// </summary>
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
                // A delay of 150 becomes "150.0" and 50 becomes "50.0", with a dot regardless of
                // culture.
                return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
            }
            else if (value is string && destinationType == typeof(string))
            {
                // Strings pass through unchanged when text is requested.
                return (string)value;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // "150.0" parses to 150; text that is not a number in invariant format makes
                // double.Parse throw a FormatException, and the culture argument is not used.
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
            return true;
        }

        /// <summary>
        /// With an exclusive list, the grid offers only what Delay.GetValues returns for the edited
        /// settings; other contexts get the base values.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null)
                return base.GetStandardValues(context);

            var dtd = context.Instance as DynamicTypeDescriptor;
            if (dtd == null || dtd.Component == null)
                return base.GetStandardValues(context);

            var settings = dtd.Component as BusSpeedSettings;
            if (settings == null || settings.Delay == null)
                return base.GetStandardValues(context);
            dtd = null;

            return new TypeConverter.StandardValuesCollection(settings.Delay.GetValues());
        }

        /// <summary>
        /// values comes from PropertyRangeValue.GetHashCode for this property and the component's
        /// Guid; a null or empty result makes the method return false.
        /// </summary>
        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;

            var settings = component as BusSpeedSettings;
            if (settings == null || settings.Delay == null)
                return false;

            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty())
                return false;

            // With the constructor defaults this adds Min 50, Max 500 and Step 50, in that order.
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = settings.Delay.MinValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = settings.Delay.MaxValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = settings.Delay.Step });
            return true;
        }

    }
}
