/*
 * Connects the AutogainMaxAttenuation setting of a SourceMicAutoMix to a property grid. Doubles
 * are displayed with one decimal and parsed with invariant culture. The drop-down is restricted to
 * AutogainMaxAttenuation.GetValues. GetRange appends Min, Max and Step to the range object found
 * by property and entity Guid. Since the converter has no fields, each call reads the setting from
 * the component it is handed.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Sources
{
    public class AutogainMaxAttenuationConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Always true, though ConvertFrom itself handles only string and double; any other source
        /// type ends in the base StringConverter, which throws NotSupportedException.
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
                // The culture parameter plays no part here: 1.96 is written "2.0" and -12.04
                // "-12.0", always with a period, which is the form ConvertFrom expects back.
                string v = ((Double)value).ToString("0.0", CultureInfo.InvariantCulture);
                return v;
            }
            else if (value is string && destinationType == typeof(string))
            {
                // Strings return unchanged; anything else, say an int 8, reaches the base
                // converter and comes back as "8" without the one-decimal form.
                return (string)value;
            }

            // Always call the base type converter last.
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Invariant parsing with the default float and thousands styles turns "3.5" into
                // 3.5 but "3,5" into 35; empty or non-numeric text throws FormatException, and
                // success returns a double.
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
            // Evaluation stops at the first failing test, so each cast runs only after earlier
            // tests prove a DynamicTypeDescriptor around a SourceMicAutoMix with
            // AutogainMaxAttenuation set; a failure returns the base TypeConverter's null, leaving
            // the grid without a list.
            if (context == null || context.Instance == null || !(context.Instance is DynamicTypeDescriptor) || ((DynamicTypeDescriptor)context.Instance).Component == null || !(((DynamicTypeDescriptor)context.Instance).Component is SourceMicAutoMix) || ((SourceMicAutoMix)((DynamicTypeDescriptor)context.Instance).Component).AutogainMaxAttenuation == null)
            {
                // The context is not valid for this type converter.
                // We shouldn't come here, because GetStandardValuesSupported returns true,
                // but you never know what clowns do with this class...
                return base.GetStandardValues(context);
            }
            var sourceMicAutoMix = (((DynamicTypeDescriptor)context.Instance).Component) as SourceMicAutoMix;
            // GetValues is called on every request, so the list matches the component's current
            // AutogainMaxAttenuation object.
            return new StandardValuesCollection(
                sourceMicAutoMix.AutogainMaxAttenuation.GetValues()
            );
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // By default, we do not have any range for the class.
            // When returning false, the property grid will not be able to show a range in the description.
            values = PropertyRangeValues.Empty;

            // Find out if we have a valid work: we should be receiving a valid SourceMicAutoMix object
            var sourceMicAutoMix = component as SourceMicAutoMix;
            // Another component type, or a null AutogainMaxAttenuation, returns false with values
            // still PropertyRangeValues.Empty.
            if (sourceMicAutoMix == null || sourceMicAutoMix.AutogainMaxAttenuation == null)
            {
                return false;
            }

            // Let's search for our hash code, or dynamically try to generate (if it is a source)
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            // The lookup casts the component to AbstractMixerEntity, which throws unless
            // SourceMicAutoMix derives from it; a null or empty lookup result returns false and
            // stays in values, possibly as null, instead of PropertyRangeValues.Empty.
            if (values == null || values.IsNullOrEmpty())
            {
                return false;
            }

            // Add the three range values -- as they are configured in the settings 
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = sourceMicAutoMix.AutogainMaxAttenuation.MinValue,
            });
            // Entries are appended as Min, then Max, then Step, each read from
            // AutogainMaxAttenuation when GetRange runs.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = sourceMicAutoMix.AutogainMaxAttenuation.MaxValue,
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = sourceMicAutoMix.AutogainMaxAttenuation.Step,
            });
            return true;
        }
    }
}
