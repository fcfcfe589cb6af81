/*
 * Connects the AttRelSpeed setting of a SourceMicAutoMix to a property grid. Doubles are shown
 * with one decimal and parsed back with invariant culture. The drop-down holds only the values
 * from AttRelSpeed.GetValues. GetRange appends Min, Max and Step to the range object looked up for
 * the property and entity Guid. The converter keeps no state, so each call reads AttRelSpeed from
 * the component it receives.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class ExpansionRatioConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// True for every source type, although only string and double are converted here; any
        /// other type reaches the base StringConverter and throws NotSupportedException.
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
                // The culture argument is unused, so a period is always written: -3.14 gives
                // "-3.1" and 7 gives "7.0", the form ConvertFrom parses back.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // Strings pass through as they are; other values, for example an int 6, go to the
                // base converter and return "6" without a decimal.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Invariant culture with the default float and thousands styles parses "2.0" as
                // 2.0 and "2,0" as 20; empty or non-numeric text throws FormatException, and a
                // successful parse yields a double.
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
            // Each cast is evaluated only after the tests to its left have shown a
            // DynamicTypeDescriptor wrapping a SourceMicAutoMix with a non-null AttRelSpeed; a
            // failing test returns the base TypeConverter's null and the grid gets no list.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).AttRelSpeed == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // The collection comes from AttRelSpeed.GetValues on every call, so it matches the
            // object the component holds now.
            return new StandardValuesCollection(
                sourceMicAutoMix.AttRelSpeed.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // Any other component type, or a null AttRelSpeed, returns false while values stays
            // PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.AttRelSpeed == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The lookup casts the component to AbstractMixerEntity, which throws unless
            // SourceMicAutoMix derives from it; a null or empty lookup result returns false and
            // remains in values, possibly null, not PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.AttRelSpeed.MinValue,
            });
            // The three entries go in as Min, Max, Step, each read from AttRelSpeed at the time
            // GetRange runs.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.AttRelSpeed.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.AttRelSpeed.Step,
            });
            return true;
        }
    }
}
