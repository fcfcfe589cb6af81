/*
 * Connects the CompReleaseSpeed setting of a SourceMicAutoMix to a property grid. Doubles are
 * shown with one decimal and read back with invariant culture. The only allowed values in the
 * drop-down come from CompReleaseSpeed.GetValues. GetRange appends Min, Max and Step to the range
 * object looked up by property and entity Guid. The converter has no fields, so each call reads
 * the setting from its component.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class CompReleaseTimeConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Reports true for any source type, though only string and double are handled here; the
        /// base StringConverter throws NotSupportedException for the others.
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
                // The culture argument has no effect: 0.31 is written "0.3" and -12.04 "-12.0",
                // always with a period, which matches the invariant parse in ConvertFrom.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // Text is returned unchanged; any other type, such as an int 9, is passed to the
                // base converter and comes out as "9" with no decimal.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Invariant parsing with the default float and thousands styles reads "8.0" as 8.0
                // but "8,0" as 80; blank or non-numeric text throws FormatException, and success
                // gives a double.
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
            // The tests short-circuit, so each cast runs only after the earlier tests prove a
            // DynamicTypeDescriptor wrapping a SourceMicAutoMix whose CompReleaseSpeed is
            // non-null; a failure returns the base TypeConverter's null, and the grid shows no
            // list.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).CompReleaseSpeed == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // The list is built from GetValues on every call, so it follows the CompReleaseSpeed
            // object the component currently holds.
            return new StandardValuesCollection(
                sourceMicAutoMix.CompReleaseSpeed.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // Any other component, or a null CompReleaseSpeed, returns false while values is still
            // PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.CompReleaseSpeed == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The lookup's cast to AbstractMixerEntity throws unless SourceMicAutoMix derives from
            // it; if the lookup gives null or an empty object, false is returned and values keeps
            // that result, possibly null, rather than PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.CompReleaseSpeed.MinValue,
            });
            // Entries are appended as Min, Max, Step, each read from CompReleaseSpeed when
            // GetRange runs.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.CompReleaseSpeed.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.CompReleaseSpeed.Step,
            });
            return true;
        }
    }
}
