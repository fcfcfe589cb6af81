/*
 * Type converter for the preamp property in a property grid. It formats doubles with one decimal
 * in invariant culture, parses strings in invariant culture, and offers the source's preamp values
 * as the only selectable choices. Through IRangeValueConverter it also reports the preamp's
 * minimum, maximum and step for a given property and entity.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using OxygenProxy.Common;

namespace OxygenEngine.Model.Sources
{
    public class SourceMicrophonePreampConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Can convert from string to double
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Every source type is accepted here; types other than string and double fall through
            // to the base ConvertFrom.
            return true;
        }

        /// <summary>
        /// Can convert from double to string
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <summary>
        /// Converts setting double values to strings
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is double && destinationType == typeof(string))
            {
                // Example: 30 becomes "30.0" and 4.5 becomes "4.5", whatever the current culture.
                return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
            }
            else
            if (value is string && destinationType == typeof(string))
            {
                // A value that is already a string is returned unchanged.
                return (string)value;
            }
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Converts setting string values to doubles
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Parsing uses invariant culture, so "4.5" reads as 4.5 in any locale; text that
                // is not a number throws.
                return double.Parse((string)value, CultureInfo.InvariantCulture);
            }
            else
                if (value is double)
            {
                return (double)value;
            }
            else
                return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Get standart values supported
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets the standart exlusive values
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Being exclusive means the grid only lets the user pick from the listed preamp
            // values.
            return true;
        }

        /// <summary>
        /// Converts the setting values
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The preamp list is used only when the grid instance is a DynamicTypeDescriptor
            // wrapping a SourceMicrophone that has a Preamp; otherwise the base values apply.
            if (context != null && context.Instance != null)
            {
                var descriptor = context.Instance as DynamicTypeDescriptor;
                if (descriptor != null && descriptor.Component != null)
                {
                    var source = descriptor.Component as SourceMicrophone;
                    if (source != null && source.Preamp != null)
                    {
                        descriptor = null;
                        return new StandardValuesCollection(source.Preamp.GetValues());
                    }
                }
            }
            return base.GetStandardValues(context);
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // The output starts empty, so every false return also leaves it empty.
            values = PropertyRangeValues.Empty;

            var source = component as SourceMicrophone;
            if (source == null || source.Preamp == null) return false;

            // Range storage is looked up by property and entity Guid; when the lookup yields
            // nothing, no range is reported.
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            // With the default preamp this adds Min 0, Max 57 and Step 3.
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = source.Preamp.MinValue});
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = source.Preamp.MaxValue});
            values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = source.Preamp.Step});
            return true;
        }
    }
}
