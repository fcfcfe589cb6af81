/*
 * Connects the AutogainMaxGain setting of a SourceMicAutoMix to a property grid. Doubles appear
 * with one decimal and are parsed with invariant culture. The only selectable values come from
 * AutogainMaxGain.GetValues. GetRange adds Min, Max and Step entries to the range object found for
 * the property and the entity Guid. The converter stores nothing, so every method reads the
 * setting from the component passed in.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class AutogainMaxGainConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Claims support for any source type, but only string and double get handled here; other
        /// types end in the base StringConverter, which throws NotSupportedException.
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
                // The invariant format ignores the culture argument and always writes a period:
                // -3.14 gives "-3.1" and 7 gives "7.0", text that ConvertFrom reads back
                // unchanged.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // A string goes back untouched; other types, for example an int 10, are passed to
                // the base converter and return "10" without a decimal.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // With invariant culture and the default float and thousands styles, "6.0" parses
                // as 6.0 but "6,0" as 60; empty or non-numeric strings throw FormatException, and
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
            // Short-circuit order matters: each cast is evaluated only once the tests before it
            // have shown a DynamicTypeDescriptor holding a SourceMicAutoMix with a non-null
            // AutogainMaxGain; otherwise the base TypeConverter returns null and the grid shows no
            // list.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).AutogainMaxGain == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // The collection is rebuilt from GetValues each time, so it tracks whatever
            // AutogainMaxGain object the component currently holds.
            return new StandardValuesCollection(
                sourceMicAutoMix.AutogainMaxGain.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // Any non-SourceMicAutoMix component, or a null AutogainMaxGain, returns false while
            // values is still PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.AutogainMaxGain == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The cast to AbstractMixerEntity in the lookup throws unless SourceMicAutoMix derives
            // from it; if the lookup returns null or an empty object, the method returns false and
            // values holds that result, possibly null, not PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.AutogainMaxGain.MinValue,
            });
            // The three entries go in as Min, Max, Step, each taken from AutogainMaxGain at the
            // time of the call.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.AutogainMaxGain.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.AutogainMaxGain.Step,
            });
            return true;
        }
    }
}
