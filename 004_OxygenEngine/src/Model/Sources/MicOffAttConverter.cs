/*
 * Connects the MicOffAtt setting of a SourceMicAutoMix to a property grid. Doubles are shown with
 * one decimal and parsed back with invariant culture. The drop-down list is taken from
 * MicOffAtt.GetValues and is exclusive. GetRange appends Min, Max and Step to the range object
 * looked up for the property and entity Guid. No state lives in the converter, so every call reads
 * the setting from the component.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class MicOffAttConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// True for any type, but only string and double are converted below; other inputs fall to
        /// the base StringConverter, which throws NotSupportedException.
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
                // The culture argument is ignored: 0.31 becomes "0.3" and -40 becomes "-40.0",
                // always with a period, so ConvertFrom can parse the text again.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // A string passes straight through; a value of another type, such as an int 2,
                // goes to the base converter and returns "2" without a decimal.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Invariant culture with the default float and thousands styles reads "9.5" as 9.5
                // and "9,5" as 95; blank or non-numeric text throws FormatException, and a parsed
                // result is a double.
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
            // The casts are only reached after the tests to their left have shown a
            // DynamicTypeDescriptor that wraps a SourceMicAutoMix with a non-null MicOffAtt; if
            // any test fails, the base TypeConverter returns null and the grid offers no list.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).MicOffAtt == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // A fresh collection comes from GetValues on each call, so it follows the MicOffAtt
            // object the component holds at that moment.
            return new StandardValuesCollection(
                sourceMicAutoMix.MicOffAtt.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // Any other component, or a null MicOffAtt, returns false while values remains
            // PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.MicOffAtt == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The lookup's cast to AbstractMixerEntity throws unless SourceMicAutoMix derives from
            // it; a null or empty result makes the method return false with that result, possibly
            // null, in values rather than PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.MicOffAtt.MinValue,
            });
            // The order is Min, Max, Step, and each value is read from MicOffAtt at call time
            // before it is appended.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.MicOffAtt.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.MicOffAtt.Step,
            });
            return true;
        }
    }
}
