/*
 * Connects the CompThreshold setting of a SourceMicAutoMix to a property grid. Doubles are shown
 * with one decimal and parsed back with invariant culture. The drop-down is filled from the
 * setting's GetValues and marked exclusive. GetRange appends Min, Max and Step to the range object
 * found for the property and the entity's Guid. The converter keeps no state, so every call reads
 * the setting from the component.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class CompThresholdConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// True for any source type, yet only string and double are handled below; any other type
        /// goes to the base StringConverter, which throws NotSupportedException.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // This method is used when the value that needs to be converted
            // is a string that is not the correct type.
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // This method is used when the value that needs to be converted
            // is not the correct data type and needs to be converted to a string.
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Convert to a one decimal precision number
            if ((value is double) && destinationType == typeof(string))
            {
                // The culture argument is ignored, so the text always uses a period: 4.04 becomes
                // "4.0" and -20 becomes "-20.0", which is the form ConvertFrom parses back.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // Strings pass through unchanged; other values, such as an int 5, reach the base
                // converter and come out as "5", without the decimal.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Invariant parsing with the default float and thousands styles reads "4.0" as 4.0
                // but "1,5" as 15, and empty or non-numeric text throws FormatException; the
                // result is a double, not a string.
                return Double.Parse((string)value, CultureInfo.InvariantCulture);
            }
            else if (value is Double)
            {
                return (Double)value;
            }
            // Always call the base method for any other possibilities.
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Set to true to indicate that this converter supports
            // a standard set of values that can be picked from a list.
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Set to true to indicate that the standard set of 
            // values provided by this converter is the only valid set of 
            // values. Any other value should be rejected. If it were false
            // the system could allow other values, for example it would permit
            // any string value to be typed into the PropertyGrid edit control.

            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The tests run left to right, so each cast is reached only after the earlier tests
            // have proven a DynamicTypeDescriptor wrapping a SourceMicAutoMix with a non-null
            // CompThreshold; on any failure the base TypeConverter returns null and the grid gets
            // no list.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).CompThreshold == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // The list is built anew from GetValues on each call, so it always follows the
            // component's current CompThreshold object.
            return new StandardValuesCollection(
                sourceMicAutoMix.CompThreshold.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // Any other component, or a null CompThreshold, returns false with values still set to
            // PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.CompThreshold == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The cast in the lookup throws InvalidCastException unless SourceMicAutoMix derives
            // from AbstractMixerEntity; if the lookup gives null or an empty object, false is
            // returned and the out parameter keeps that result, possibly null, instead of
            // PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.CompThreshold.MinValue,
            });
            // Entries are appended in the order Min, Max, Step, each read from CompThreshold at
            // the moment GetRange runs.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.CompThreshold.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.CompThreshold.Step,
            });
            return true;
        }
    }
}
