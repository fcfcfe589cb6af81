/*
 * Converts a bus gain between double and text, and offers the gain steps of the bus being edited
 * as a fixed pick list. Text is written with one decimal and parsed with the invariant culture.
 * GetStandardValues and GetRange both read the Gain of the BusRec being edited. They fall back to
 * the base list, or return false, when that bus or its Gain is absent.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Buses
{
    public class BusRecGainConverter : StringConverter, IRangeValueConverter
    {
        /// <summary>
        /// Every source type is accepted here, but only string and double are handled below;
        /// anything else goes to the StringConverter base.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is double && destinationType == typeof(string))
            {
                // The invariant culture keeps a dot separator whatever the system locale, e.g. 12
                // becomes "12.0".
                return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
            }
            else if (value is string && destinationType == typeof(string))
            {
                return (string)value;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Text must use the invariant format; text that is not a number makes double.Parse
                // throw FormatException.
                return double.Parse((string)value, CultureInfo.InvariantCulture);
            }
            else if (value is double)
            {
                return (double)value;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive means the entry must be one of the values from GetStandardValues.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Walks from context.Instance to its DynamicTypeDescriptor, then to the BusRec
            // component; a null at any step returns the base list.
            if (context == null || context.Instance == null) return base.GetStandardValues(context);
            else
            {
                DynamicTypeDescriptor descriptor = context.Instance as DynamicTypeDescriptor;
                if (descriptor == null || descriptor.Component == null) return base.GetStandardValues(context);
                else
                {
                    BusRec bus = descriptor.Component as BusRec;
                    if (bus == null || bus.Gain == null) return base.GetStandardValues(context);
                    else
                    {
                        descriptor = null;
                        return new StandardValuesCollection(bus.Gain.GetValues());
                    }
                }
            }
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            BusRec bus = component as BusRec;
            if (bus == null || bus.Gain == null) return false;

            // The range object comes from PropertyRangeValue.GetHashCode, keyed by the property
            // and the entity Guid; a null or empty result stops here with false.
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            // Min, Max and Step are appended in that order to whatever the range already holds.
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Min",
                Value = bus.Gain.MinValue
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Max",
                Value = bus.Gain.MaxValue
            });
            values.Range.Add(new PropertyRangeValue()
            {
                DisplayName = "Step",
                Value = bus.Gain.Step
            });

            return true;
        }
    }
}
