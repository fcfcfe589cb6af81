/*
 * Converts a BusMonitoring gain between its stored value and a display string that is 80 higher,
 * and supplies the editor's value list and range for that gain. ConvertTo adds 80 for display and
 * ConvertFrom subtracts 80 on input. GetStandardValues unwraps the edited component from a
 * DynamicTypeDescriptor. GetRange fills a range looked up by property and component Guid with
 * shifted Min and Max and an unshifted Step.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Reflection;

namespace OxygenEngine.Model {
  public class BusMonitoringGainConverter : StringConverter, IRangeValueConverter {

    /// <summary>
    /// Accepts every source type; any case not handled in ConvertFrom falls through to the
    /// StringConverter base.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return true;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      return true;
    }

    public override Object ConvertTo(ITypeDescriptorContext context,
        System.Globalization.CultureInfo culture,
        Object value,
        Type destinationType) {
      // Example: a stored -6.0 becomes "74.0". The invariant culture keeps a dot as the decimal
      // separator in every locale.
      if (value is double && destinationType == typeof(String)) {
        return ((double)value + 80.0f).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
      }
      else if (value is string && destinationType == typeof(String)) {
        return (string)value;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value) {
      if (value is string) {
        // Example: "74.0" parses back to -6.0. A string that isn't a number makes double.Parse
        // throw a FormatException.
        return double.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture) - 80.0f;
      }
      else if (value is double) {
        // A double is shifted down by 80 in the same way as a parsed string.
        return (double)value - 80.0f;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }

    /// <summary>
    /// Being exclusive, the editor allows only the values from GetStandardValues.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {

      // Each missing link in the chain from context to component to Gain falls back to the base
      // list.
      if(context == null || context.Instance == null)
        return base.GetStandardValues(context);

      DynamicTypeDescriptor cf = context.Instance as DynamicTypeDescriptor;
      if(cf == null || cf.Component == null)
        return base.GetStandardValues(context);

      BusMonitoring bm = cf.Component as BusMonitoring;
      if(bm == null || bm.Gain == null)
        return base.GetStandardValues(context);

#pragma warning disable CA1416
      return new StandardValuesCollection(bm.Gain.GetValues());
#pragma warning restore CA1416
    }

    public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values) {

      // Assigned first so the out parameter is set on every early return.
      values = PropertyRangeValues.Empty;
      BusMonitoring bm = component as BusMonitoring;
      if(bm == null || bm.Gain == null)
        return false;

      // Gets the range holder for this property and entity Guid. If none is found or it is empty,
      // false is returned and no entries are added.
      values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);

      if(values == null || values.IsNullOrEmpty())
        return false;

      // Min and Max are shifted by 80 to match the displayed values (a Min of -80 shows as 0).
      // Step is a difference, so it is left unshifted.
      values.Range.Add(new PropertyRangeValue { DisplayName = "Min", Value = bm.Gain.MinValue + 80.0f});
      values.Range.Add(new PropertyRangeValue { DisplayName = "Max", Value = bm.Gain.MaxValue + 80.0f});
      values.Range.Add(new PropertyRangeValue { DisplayName = "Step", Value = bm.Gain.Step});

      return true;
    }
  }
}
