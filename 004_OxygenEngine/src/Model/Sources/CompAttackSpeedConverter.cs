/*
 * Connects the CompAttackSpeed setting of a SourceMicAutoMix to a property grid. Doubles are
 * displayed with one decimal and parsed with invariant culture. The exclusive drop-down comes from
 * CompAttackSpeed.GetValues. GetRange appends Min, Max and Step to the range object found by
 * property and entity Guid. No state is kept in the converter, so every call reads the setting
 * from the component passed in.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class CompAttackSpeedConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// True for every type, but only string and double are converted below; other source types
        /// reach the base StringConverter, which throws NotSupportedException.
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
                // The culture argument is ignored and a period is always used: 1.96 becomes "2.0"
                // and -20 becomes "-20.0", text that ConvertFrom can read back.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // Strings come back untouched; a value of another type, say an int 12, goes to the
                // base converter and returns "12" without the decimal.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // With invariant culture and the default float and thousands styles, "5.5" gives
                // 5.5 but "5,5" gives 55; empty or non-numeric strings throw FormatException, and
                // the parsed value is a double.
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
            // Left-to-right evaluation means each cast runs only after earlier tests have
            // confirmed a DynamicTypeDescriptor holding a SourceMicAutoMix with CompAttackSpeed
            // set; on any failure the base TypeConverter returns null and no list is shown.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).CompAttackSpeed == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // GetValues is called on each request, so the list tracks the component's current
            // CompAttackSpeed object.
            return new StandardValuesCollection(
                sourceMicAutoMix.CompAttackSpeed.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // Another component type, or a null CompAttackSpeed, returns false with values still
            // PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.CompAttackSpeed == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The cast to AbstractMixerEntity in the lookup throws unless SourceMicAutoMix derives
            // from it; a null or empty result returns false with that result, possibly null, left
            // in values instead of PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.CompAttackSpeed.MinValue,
            });
            // Min, Max and Step are appended in that order, each read from CompAttackSpeed at call
            // time.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.CompAttackSpeed.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.CompAttackSpeed.Step,
            });
            return true;
        }
    }
}
