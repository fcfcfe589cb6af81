/*
 * Converts dimmer levels held as doubles to and from one-decimal invariant strings for a property
 * grid. It also supplies a drop-down list and a min/max/step range, both taken from the matching
 * RangeValue on a ColorSettings component. GetStandardValues and GetRange each map a property name
 * to ButtonDimmer, VuMeterDimmer or FaderDimmer, so a new dimmer property must be added to both
 * name checks to get values and a range. Anything the overrides don't recognise goes to
 * StringConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using OxygenProxy.Common;

namespace OxygenEngine.Model.Settings
{
    public class DimmerConverter : StringConverter, IRangeValueConverter
    {

        /// <summary>
        /// Every type pair is reported as convertible; pairs the overrides don't handle fall
        /// through to the base class.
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
                // Format "0.0" keeps one decimal, so 3 shows as "3.0" and 0.42 as "0.4". Rounding
                // applies to the displayed text only.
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
                // Invariant culture makes "0.5" parse with a dot separator whatever the machine's
                // locale. Text that cannot be parsed throws FormatException.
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
            // True als je de standaard lijst wilt hebben
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Ja ook echt enkel deze etc.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // These guards return the base result unless the context wraps a ColorSettings
            // component.
            if (context == null || context.Instance == null) return base.GetStandardValues(context);
            DynamicTypeDescriptor dt = context.Instance as DynamicTypeDescriptor;
            if (dt == null || dt.Component == null) return base.GetStandardValues(context);
            ColorSettings ep = dt.Component as ColorSettings;
            if (ep == null) return base.GetStandardValues(context);

            RangeValue rv = null;
            // The plain name and the "Value"-suffixed name select the same RangeValue. Any other
            // name leaves rv null, and the method returns the base result.
            if (context.PropertyDescriptor.Name == "ButtonDimmer" || context.PropertyDescriptor.Name == "ButtonDimmerValue") rv = ep.ButtonDimmer;
            else if (context.PropertyDescriptor.Name == "VuMeterDimmer" || context.PropertyDescriptor.Name == "VuMeterDimmerValue") rv = ep.VuMeterDimmer;
            else if (context.PropertyDescriptor.Name == "FaderDimmer" || context.PropertyDescriptor.Name == "FaderDimmerValue") rv = ep.FaderDimmer;
            if (rv == null) return base.GetStandardValues(context);
            dt = null;

            // The drop-down entries come from rv.GetValues(). Because GetStandardValuesExclusive
            // returns true, the grid offers only these entries.
            return new StandardValuesCollection(rv.GetValues());
        }

        public bool GetRange(System.Reflection.PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            ColorSettings ep = component as ColorSettings;
            if (ep == null) return false;

            // The collection is fetched by property and component Guid; a null or empty result
            // stops with false before any entry is added.
            values = PropertyRangeValue.GetHashCode(pi, ep.Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            RangeValue rv = null;
            // Unlike GetStandardValues, only the "Value"-suffixed names match here, so a property
            // named ButtonDimmer gets no range and the method returns false.
            if (pi.Name == "ButtonDimmerValue") rv = ep.ButtonDimmer;
            else if (pi.Name == "VuMeterDimmerValue") rv = ep.VuMeterDimmer;
            else if (pi.Name == "FaderDimmerValue") rv = ep.FaderDimmer;
            if (rv == null) return false;


            // Min, Max and Step are copied from the chosen RangeValue, so a RangeValue spanning 0
            // to 100 in steps of 5 gives exactly those three entries.
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = rv.MinValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = rv.MaxValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = rv.Step });

            return true;
        }
    }
}
