/*
 * Connects the CompRatio setting of a SourceMicAutoMix to a property grid. Doubles are shown with
 * one decimal and read back with invariant culture. The drop-down list comes from
 * CompRatio.GetValues and is exclusive. GetRange adds Min, Max and Step to the range object looked
 * up by property and entity Guid. Nothing is cached in the converter, so each call reads the
 * setting from the component it is given.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class CompRatioConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Reports true for every source type, though ConvertFrom handles only string and double
        /// itself; anything else reaches the base StringConverter and throws NotSupportedException.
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
                // Formatting ignores the culture argument: 12.96 rounds to "13.0" and 0.31 to
                // "0.3", always with a period, so ConvertFrom can parse the text back.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // Text is returned as is; a non-double, non-string value such as an int 3 falls to
                // the base converter and becomes "3" with no decimal.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Parsing with invariant culture and the default float and thousands styles turns
                // "2.5" into 2.5 but "2,5" into 25; blank or non-numeric input throws
                // FormatException, and success yields a double.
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
            // Each cast in this chain runs only after the tests to its left have confirmed a
            // DynamicTypeDescriptor around a SourceMicAutoMix whose CompRatio is set; when any
            // test fails, the base TypeConverter returns null and no list is offered.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).CompRatio == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // GetValues is called on every request, so the list reflects the CompRatio object the
            // component holds right now.
            return new StandardValuesCollection(
                sourceMicAutoMix.CompRatio.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // A component of another type, or a null CompRatio, returns false with values left as
            // PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.CompRatio == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The lookup casts the component to AbstractMixerEntity, which throws unless
            // SourceMicAutoMix derives from it; a null or empty result returns false with that
            // result, possibly null, left in values rather than PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.CompRatio.MinValue,
            });
            // Max comes after Min and before Step; all three are read from CompRatio at call time
            // and appended to the returned object.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.CompRatio.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.CompRatio.Step,
            });
            return true;
        }
    }
}
