/*
 * Type converter for a BusInputMode property that presents the mode as one of two texts: the tone
 * description, or the name of the bus being edited in place of any other mode. ConvertTo and
 * GetStandardValues read that bus from the DynamicTypeDescriptor held in the context. ConvertFrom
 * maps the chosen text back to an enum value, and GetRange offers the same two choices with their
 * enum values for range-based clients.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model
{
    public class BusOverridableInputModeConverter : StringConverter, IRangeValueConverter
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
            if (value is Enum && destinationType == typeof(string))
            {
                // Any enum arriving here is cast to BusInputMode, so the converter only fits
                // properties of that type.
                var mode = (BusInputMode)value;
                if (mode == BusInputMode.tone)
                    return EnumDescConverter.GetEnumDescription((Enum)value);
                // Without an edited DynamicTypeDescriptor there is no bus to name, so the enum
                // description is shown instead.
                if (context == null || context.Instance == null)
                    return EnumDescConverter.GetEnumDescription((Enum)value);
                var dd = context.Instance as DynamicTypeDescriptor;
                if (dd == null || dd.Component == null)
                    return EnumDescConverter.GetEnumDescription((Enum)value);
                // Every non-tone mode displays as the bus name, which is the same text
                // GetStandardValues lists for it.
                var bus = dd.Component as BusOverridable;
                return bus.Name;
            }

            if (value is string && destinationType == typeof(string))
                return (string)value;

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                var mode = EnumDescConverter.GetEnumValue(typeof(BusInputMode), (string)value);
                // When the lookup gives back a string instead of an enum value, the text is
                // treated as the bus-name choice and becomes BusInputMode.bus.
                if (mode is string)
                    return BusInputMode.bus;
                return mode;
            }

            if (value is Enum)
                return EnumDescConverter.GetEnumDescription((Enum)value);

            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so editors accept only the two listed texts.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null) return base.GetStandardValues(context);
            var dd = context.Instance as DynamicTypeDescriptor;
            if (dd == null || dd.Component == null) return base.GetStandardValues(context);
            var current = dd.Component as BusOverridable;
            if (current == null) return base.GetStandardValues(context);
            // The order is fixed: the bus name first, then the tone description.
            return new StandardValuesCollection(new[]
            {
                current.Name,
                EnumDescConverter.GetEnumDescription(BusInputMode.tone)
            });
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            var bus = component as BusOverridable;
            if (bus == null) return false;

            // Range values are fetched for this property and the entity's Guid, and a null or
            // empty result ends the call with false.
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            // Unlike the display path, these entries carry enum values: the bus name maps to bus
            // and the tone description maps to tone.
            values.Range.Add(new PropertyRangeValue { DisplayName = bus.Name, Value = BusInputMode.bus });
            values.Range.Add(new PropertyRangeValue
            {
                DisplayName = EnumDescConverter.GetEnumDescription(BusInputMode.tone),
                Value = BusInputMode.tone
            });

            return true;
        }
    }
}
