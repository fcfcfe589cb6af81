/*
 * Property grid converter of a dB / ms setting held in a RangeValue: shows doubles with one
 * decimal (invariant culture), offers the exclusive list of the range's values and reports its
 * Min, Max and Step. Subclasses name the component type and the RangeValue to read.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Compressor
{
    /// <summary>
    /// Subclasses only map a component to one of its RangeValue properties; conversion, the value
    /// list and GetRange are shared here.
    /// </summary>
    public abstract class AbstractRangeValueConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// The range of the component, or null when the component is not of the converter's type
        /// </summary>
        protected abstract RangeValue GetRangeValue(object component);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Every type is accepted here, but ConvertTo and ConvertFrom handle only string and
            // double themselves and pass the rest to the base.
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is double && destinationType == typeof(string))
                return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
            else if (value is string && destinationType == typeof(string))
                return (string)value;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return double.Parse((string)value, CultureInfo.InvariantCulture);
            else if (value is double)
                return (double)value;
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive: the grid offers only the range's values and no free entry.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The grid instance must be a DynamicTypeDescriptor wrapping the component; otherwise,
            // or for a component of another type, the base list is returned.
            DynamicTypeDescriptor td = context != null ? context.Instance as DynamicTypeDescriptor : null;
            RangeValue range = td != null && td.Component != null ? this.GetRangeValue(td.Component) : null;
            if (range == null)
                return base.GetStandardValues(context);

            return new StandardValuesCollection(range.GetValues());
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // The out value is set before any return, so callers get Empty on every false result.
            values = PropertyRangeValues.Empty;

            RangeValue range = this.GetRangeValue(component);
            if (range == null)
                return false;

            // False also when no range entry exists for this property and component Guid;
            // otherwise Min, Max and Step are appended to it.
            values = PropertyRangeValue.GetHashCode(pi, (component as AbstractMixerEntity).Guid);
            if (values == null || values.IsNullOrEmpty())
                return false;

            values.Range.Add(new PropertyRangeValue { DisplayName = "Min", Value = range.MinValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Max", Value = range.MaxValue });
            values.Range.Add(new PropertyRangeValue { DisplayName = "Step", Value = range.Step });
            return true;
        }
    }
}
