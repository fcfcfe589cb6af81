/*
 * Type converter for the gain of an EQ peak band during property editing: doubles are shown with
 * one decimal in invariant culture, and strings are parsed back the same way. The offered values
 * come from the EqPeakSettings behind a DynamicTypeDescriptor, and GetRange reports that gain's
 * Min, Max and Step.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using OxygenProxy.Common;

namespace OxygenEngine.Model.Eq
{
	public class EqPeakGainConverter : StringConverter, IRangeValueConverter
	{
		/// <summary>
		/// Accepts any source and target type; pairs not handled below fall through to the
		/// StringConverter base.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
		{
			// Formats with one decimal whatever the UI culture, so -4.56 becomes "-4.6" and 3
			// becomes "3.0".
			if (value is double && destinationType == typeof(string))
				return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
			else if (value is string && destinationType == typeof(string))
				return (string)value;
			else
				return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Invariant parsing expects a dot as the decimal separator, and text that is not a
			// number makes double.Parse throw.
			if (value is string)
				return double.Parse((string)value, CultureInfo.InvariantCulture);
			else if (value is double)
				return (double)value;
			else
				return base.ConvertFrom(context, culture, value);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive standard values limit the editor to the list built below.
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// If any link is missing (context, descriptor, component or gain), the base
			// converter's values are returned.
			if (context == null || context.Instance == null)
				return base.GetStandardValues(context);
			var dynTypeDesc = context.Instance as DynamicTypeDescriptor;
			if (dynTypeDesc == null || dynTypeDesc.Component == null)
				return base.GetStandardValues(context);
			var lf = dynTypeDesc.Component as EqPeakSettings;
			if (lf == null || lf.Gain == null)
				return base.GetStandardValues(context);
			return new StandardValuesCollection(lf.Gain.GetValues());
		}

		#region IRangeValueConverter

		public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
		{
			// values starts as Empty, so a false return from the first check still hands back an
			// object.
			values = PropertyRangeValues.Empty;
			var lf = component as EqPeakSettings;
			if (lf == null || lf.Gain == null)
				return false;
			// Gets the range container for this property and the component's type name. When that
			// container is null or empty, no range is reported.
			values = PropertyRangeValue.GetHashCode(pi, lf.GetType().Name);
			if (values == null || values.IsNullOrEmpty())
				return false;
			// Appends Min, Max and Step, in that order, from the band's gain.
			values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = lf.Gain.MinValue });
			values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = lf.Gain.MaxValue });
			values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = lf.Gain.Step });
			return true;
		}
		#endregion
	}
}
