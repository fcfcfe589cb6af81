namespace OxygenEngine.Model.Outputs
{
    using System;
    using System.ComponentModel;
    using OxygenProxy.Common;

    /// <summary>
    /// Type converter for the multicast TTL of digital streaming outputs.
    /// </summary>
    public class MulticastTTLConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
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

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                return double.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (value is double)
            {
                return (double)value;
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Returns whether the collection of standard values returned from GetStandardValues() is an exclusive list of possible values, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns whether the System.ComponentModel.TypeConverter.StandardValuesCollection returned from System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)
        /// is an exclusive list, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns a collection of standard values valid for the given context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null)
            {
                return base.GetStandardValues(context);
            }

            DynamicTypeDescriptor dt = context.Instance as DynamicTypeDescriptor;
            if (dt == null || dt.Component == null)
            {
                return base.GetStandardValues(context);
            }

            OutputDigitalStreamingOutSettings i = dt.Component as OutputDigitalStreamingOutSettings;
            if (i == null || i.MulticastTTL == null)
            {
                return base.GetStandardValues(context);
            }
            dt = null;
            return new StandardValuesCollection(i.MulticastTTL.GetValues());
        }

        /// <summary>
        /// Gets range value.
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="parent"></param>
        /// <param name="component"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool GetRange(System.Reflection.PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            OutputDigitalStreamingOutSettings o = component as OutputDigitalStreamingOutSettings;
            if (o == null || o.MulticastTTL == null)
            {
                return false;
            }

            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = o.MulticastTTL.MinValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = o.MulticastTTL.MaxValue });
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = o.MulticastTTL.Step });

            return true;
        }
    }
}
