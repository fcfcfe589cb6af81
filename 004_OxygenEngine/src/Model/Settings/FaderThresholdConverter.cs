/*
 * Converts the fader threshold between double and invariant-culture text and offers its allowed
 * values, as a closed list for a property grid and as Min, Max and Step entries for a range query.
 * Both come from the RangeValue of the AudioSettingsFaderSettings being edited; other conversions
 * fall back to StringConverter.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OxygenEngine.Model.Settings
{
  public class FaderThresholdConverter : StringConverter, IRangeValueConverter
  {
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
        // One decimal, invariant culture: -50 becomes "-50.0".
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
        // Invariant parsing gives -50 from "-50.0" whatever the user's locale; malformed text
        // throws from double.Parse.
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
      // Exclusive, so the editor accepts only the values GetStandardValues returns.
      return true;
    }
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // Falls back to the base list unless the edited instance is a DynamicTypeDescriptor wrapping
      // AudioSettingsFaderSettings that has a threshold.
      if (context == null || context.Instance == null) return base.GetStandardValues(context);
      var dds = context.Instance as DynamicTypeDescriptor;
      if (dds == null || dds.Component == null) return base.GetStandardValues(context);
      var row = dds.Component as AudioSettingsFaderSettings;
      if (row == null || row.FaderThreshold == null) return base.GetStandardValues(context);
      dds = null;
      return new TypeConverter.StandardValuesCollection(row.FaderThreshold.GetValues());
    }

    public bool GetRange(PropertyInfo pi, object parent, object component, out OxygenProxy.Common.PropertyRangeValues values)
    {
      values = OxygenProxy.Common.PropertyRangeValues.Empty;
      var row = component as AudioSettingsFaderSettings;
      if (row == null || row.FaderThreshold == null) return false;

      // Row is non-null here, so the cast to AbstractMixerEntity succeeds; a null or empty result
      // stops with false.
      values = OxygenProxy.Common.PropertyRangeValue.GetHashCode(pi, (component as AbstractMixerEntity).Guid);
      if (values == null || values.IsNullOrEmpty()) return false;
      // With the default range the entries are Min -71, Max -10 and Step 1.
      values.Range.Add(new OxygenProxy.Common.PropertyRangeValue { DisplayName = "Min", Value = row.FaderThreshold.MinValue });
      values.Range.Add(new OxygenProxy.Common.PropertyRangeValue { DisplayName = "Max", Value = row.FaderThreshold.MaxValue });
      values.Range.Add(new OxygenProxy.Common.PropertyRangeValue { DisplayName = "Step", Value = row.FaderThreshold.Step });
      return true;
    }
  }
}
