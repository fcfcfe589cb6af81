/*
 * Type converter for BusSingleSelection.GainValue that shows the gain as text with one decimal and
 * reads it back as a double, both in the invariant culture. The list of allowed values comes from
 * the bus's Gain range. GetRange reports that range as three entries: Min, Max and Step.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model
{
    public class BusSingleSelectionGainConverter : StringConverter, IRangeValueConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (value is double && destinationType == typeof(string))
            {
                // Fixed one-decimal format: -3 shows as "-3.0" and 12.34 as "12.3".
                return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
            }

            if (value is string && destinationType == typeof(string))
                return (string)value;

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // if it is a number, return it as double
                return double.Parse((string)value, CultureInfo.InvariantCulture);
            }

            if (value is double)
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
            // Exclusive, so only the values produced by Gain.GetValues are offered as valid.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A null context, a non-bus component or a missing Gain falls back to the base list.
            if (context == null || context.Instance == null) return base.GetStandardValues(context);
            // if I'm here, context.Instance is the DynamicTypeDescriptor
            var dd = context.Instance as DynamicTypeDescriptor;
            if (dd == null || dd.Component == null) return base.GetStandardValues(context);
            var current = dd.Component as BusSingleSelection;
            if (current == null || current.Gain == null) return base.GetStandardValues(context);
            return new StandardValuesCollection(current.Gain.GetValues());
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            var sel = component as BusSingleSelection;
            // Without a bus or its Gain range there is nothing to report, so the call returns
            // false.
            if (sel == null || sel.Gain == null) return false;

            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            // These entries are named bounds rather than choices; with the constructor's range
            // they are -80, 19 and 1.
            values.Range.Add(new PropertyRangeValue { DisplayName = "Min", Value = sel.Gain.MinValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Max", Value = sel.Gain.MaxValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Step", Value = sel.Gain.Step });

            return true;
        }
    }
}
