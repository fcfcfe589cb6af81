/*
 * Connects the AttAttackSpeed setting of a SourceMicAutoMix to a property grid. Doubles are
 * written with one decimal and parsed with invariant culture. The exclusive pick list comes from
 * AttAttackSpeed.GetValues. GetRange appends Min, Max and Step entries to the range object found
 * for the property and the entity Guid. The converter holds no fields, so each call reads the
 * setting from the given component.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class AttAttackSpeedConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Returns true whatever the source type, yet only string and double are handled below; the
        /// base StringConverter throws NotSupportedException for the rest.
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
                // Formatting ignores the culture argument: 4.04 becomes "4.0" and 12.96 becomes
                // "13.0", always with a period, matching the invariant parse in ConvertFrom.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // Text returns unchanged; any other type, for example an int 4, goes to the base
                // converter and comes out as "4" without a decimal.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Invariant parsing with the default float and thousands styles gives 1.5 for
                // "1.5" but 15 for "1,5"; empty or non-numeric input throws FormatException, and a
                // successful parse returns a double.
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
            // Because the tests short-circuit, each cast runs only once earlier tests prove a
            // DynamicTypeDescriptor wrapping a SourceMicAutoMix whose AttAttackSpeed is set;
            // otherwise the base TypeConverter's null leaves the grid with no list.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).AttAttackSpeed == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // The list is regenerated from GetValues every time, so it always follows the
            // component's current AttAttackSpeed.
            return new StandardValuesCollection(
                sourceMicAutoMix.AttAttackSpeed.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // A component of any other type, or a null AttAttackSpeed, returns false with values
            // still PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.AttAttackSpeed == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The cast to AbstractMixerEntity in the lookup throws unless SourceMicAutoMix derives
            // from it; when the lookup yields null or an empty object, false is returned and
            // values keeps that result, possibly null, instead of PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.AttAttackSpeed.MinValue,
            });
            // Entries are appended as Min, Max, Step, each read from AttAttackSpeed when the call
            // is made.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.AttAttackSpeed.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.AttAttackSpeed.Step,
            });
            return true;
        }
    }
}
