namespace OxygenEngine.Model.Sources
{
  using OxygenProxy.Common;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Globalization;
  using System.Linq;
  using System.Reflection;

  /// <summary>
  /// Source converter
  /// </summary>
  /// <seealso cref="System.ComponentModel.StringConverter" />
  public class SourceConverter : StringConverter, IRangeValueConverter
  {
    /// <summary>
    /// Gets the standard values supported.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
    /// <returns>
    /// true if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> should be called to find a common set of values the object supports; otherwise, false.
    /// </returns>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Gets the standard values exclusive.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
    /// <returns>
    /// true if the <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> is an exhaustive list of possible values; false if other values are possible.
    /// </returns>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Gets the standard values.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <returns>
    /// A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> that holds a standard set of valid values, or null if the data type does not support a standard set of values.
    /// </returns>
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      if (context != null && context.Instance != null)
      {
        DynamicTypeDescriptor dt = context.Instance as DynamicTypeDescriptor;
        if (dt != null &&
          dt.ParentObject != null)
        {
          Mixer mixer = dt.ParentObject as Mixer;
          if (mixer != null &&
            mixer.Sources != null)
          {
            List<string> disables = !string.IsNullOrEmpty(mixer.SourcesDisabledGuids) ? new List<string>(ReflectionHelper.Split(mixer.SourcesDisabledGuids, StringSplitOptions.RemoveEmptyEntries)) : new List<string>();
            List<string> guids = new List<string>();
            foreach (var source in mixer.Sources)
            {
              if (source != null &&
                  !disables.Contains(source.Guid))
                guids.Add(source.Guid);
            }

            return new TypeConverter.StandardValuesCollection(guids);
          }
        }
      }

      return base.GetStandardValues(context);
    }

    /// <summary>
    /// Gets the range.
    /// </summary>
    /// <param name="pi">The pi.</param>
    /// <param name="parent">The component.</param>
    /// <param name="component">The component.</param>
    /// <param name="values">The values.</param>
    /// <returns>True if sucessful data retrieve</returns>
    public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
    {
      values = PropertyRangeValues.Empty;

      Mixer mixer = parent as Mixer;
      if (mixer != null &&
          mixer.Sources != null)
      {
        values = PropertyRangeValue.GetHashCode(pi, string.Empty);
        if (values == null ||
            values.IsNullOrEmpty())
          return false;

        List<string> disables = !string.IsNullOrEmpty(mixer.SourcesDisabledGuids) ? new List<string>(ReflectionHelper.Split(mixer.SourcesDisabledGuids, StringSplitOptions.RemoveEmptyEntries)) : new List<string>();
        foreach (var source in mixer.Sources)
        {
          if (source != null)
            values.Range.Add(new PropertyRangeValue() { DisplayName = source.DisplayName, Value = source.Guid, ValueName = source.Guid, Enabled = source.Enabled });
        }

        return true;
      }

      return false;
    }
  }

  /// <summary>
  /// Source Gain converter
  /// </summary>
  /// <seealso cref="System.ComponentModel.StringConverter" />
  public class SourceGainConverter : StringConverter, IRangeValueConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return true;
    }

    /// <summary>
    /// Returns whether this converter can convert an object of the given type to the type of this converter
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>
    ///   <c>true</c> if this converter can convert the object to the specified type, otherwise, <c>false</c>.
    /// </returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return true;
    }

    /// <summary>
    /// Converts to.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <param name="culture">Culture.</param>
    /// <param name="value">Value.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>Converted object</returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if ((value is double) && (destinationType == typeof(string)))
      {
        return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
      }
      else if ((value is string) && (destinationType == typeof(string)))
      {
        return (string)value;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Converts from.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <param name="culture">Culture.</param>
    /// <param name="value">Value.</param>
    /// <returns>Converted object</returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        return double.Parse((string)value, CultureInfo.InvariantCulture);
      }
      else if (value is double)
      {
        return (double)value;
      }
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Gets the standard values supported.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
    /// <returns>
    /// true if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> should be called to find a common set of values the object supports; otherwise, false.
    /// </returns>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Gets the standard values exclusive.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
    /// <returns>
    /// true if the <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> is an exhaustive list of possible values; false if other values are possible.
    /// </returns>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Gets the standard values.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <returns>A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> that holds a standard set of valid values, or null if the data type does not support a standard set of values.</returns>
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      if (context != null && context.Instance != null)
      {
        DynamicTypeDescriptor dt = context.Instance as DynamicTypeDescriptor;
        if (dt != null &&
          dt.Component != null)
        {
          Source source = dt.Component as Source;
          if (source != null &&
            source.Gain != null)
          {
            return new TypeConverter.StandardValuesCollection(source.Gain.GetValues());
          }
        }
      }

      return base.GetStandardValues(context);
    }

    /// <summary>
    /// Gets the range.
    /// </summary>
    /// <param name="pi">The pi.</param>
    /// <param name="component">The component.</param>
    /// <param name="parent">The component.</param>
    /// <param name="values">The values.</param>
    /// <returns>True if sucessful data retrieve</returns>
    public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
    {
      values = PropertyRangeValues.Empty;

      Source source = component as Source;
      if (source != null &&
          source.Gain != null)
      {
        values = PropertyRangeValue.GetHashCode(pi, source.Guid);
        if (values == null ||
            values.IsNullOrEmpty())
          return false;

        values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = source.Gain.MinValue });
        values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = source.Gain.MaxValue });
        values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = source.Gain.Step });
        return true;
      }

      return false;
    }
  }

  /// <summary>
  /// Source StereoBalance/Pan converter
  /// </summary>
  /// <seealso cref="System.ComponentModel.StringConverter" />
  public class SourceBalPanConverter : StringConverter, IRangeValueConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return true;
    }

    /// <summary>
    /// Returns whether this converter can convert an object of the given type to the type of this converter
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>
    ///   <c>true</c> if this converter can convert the object to the specified type, otherwise, <c>false</c>.
    /// </returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return true;
    }

    /// <summary>
    /// Converts to.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <param name="culture">Culture.</param>
    /// <param name="value">Value.</param>
    /// <param name="destinationType">Destination type.</param>
    /// <returns>Converted object</returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if ((value is double) && (destinationType == typeof(string)))
      {
        return ((double)value).ToString("0.0", CultureInfo.InvariantCulture);
      }
      else if ((value is string) && (destinationType == typeof(string)))
      {
        return (string)value;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Converts from.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <param name="culture">Culture.</param>
    /// <param name="value">Value.</param>
    /// <returns>Converted object</returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        return double.Parse((string)value, CultureInfo.InvariantCulture);
      }
      else if (value is double)
      {
        return (double)value;
      }
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Gets the standard values supported.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
    /// <returns>
    /// true if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> should be called to find a common set of values the object supports; otherwise, false.
    /// </returns>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Gets the standard values exclusive.
    /// </summary>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
    /// <returns>
    /// true if the <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> is an exhaustive list of possible values; false if other values are possible.
    /// </returns>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Gets the standard values.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <returns>A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> that holds a standard set of valid values, or null if the data type does not support a standard set of values.</returns>
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      if (context != null && context.Instance != null)
      {
        DynamicTypeDescriptor dt = context.Instance as DynamicTypeDescriptor;
        if (dt != null &&
          dt.Component != null)
        {
          Source source = dt.Component as Source;
          if (source != null &&
            source.BalPan != null)
          {
            return new TypeConverter.StandardValuesCollection(source.BalPan.GetValues());
          }
        }
      }

      return base.GetStandardValues(context);
    }

    /// <summary>
    /// Gets the range.
    /// </summary>
    /// <param name="pi">The pi.</param>
    /// <param name="component">The component.</param>
    /// <param name="parent">The component.</param>
    /// <param name="values">The values.</param>
    /// <returns>True if sucessful data retrieve</returns>
    public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
    {
      values = PropertyRangeValues.Empty;

      Source source = component as Source;
      if (source != null &&
          source.BalPan != null)
      {
        values = PropertyRangeValue.GetHashCode(pi, source.Guid);
        if (values == null ||
            values.IsNullOrEmpty())
          return false;

        values.Range.Add(new PropertyRangeValue() { DisplayName = "Min", Value = source.BalPan.MinValue });
        values.Range.Add(new PropertyRangeValue() { DisplayName = "Max", Value = source.BalPan.MaxValue });
        values.Range.Add(new PropertyRangeValue() { DisplayName = "Step", Value = source.BalPan.Step });
        return true;
      }

      return false;
    }
  }
}
