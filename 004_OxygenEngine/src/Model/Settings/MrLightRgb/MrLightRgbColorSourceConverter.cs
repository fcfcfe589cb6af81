/*
 * Supplies the exclusive list of colors a source's Color1 and Color2 may take, taken from
 * MrLightRgbSettingsSource.GetSourceColors. That method resolves them through the source's
 * GlobalSettings for its device Id. GetStandardValues unwraps the DynamicTypeDescriptor a property
 * grid passes, while GetRange receives the source directly. Both emit Guid as the value and Name
 * as the display text.
 */
using OxygenProxy.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace OxygenEngine.Model.Settings.MrLightRgb
{
    public class MrLightRgbColorSourceConverter : StringConverter, IRangeValueConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Missing context, a non-source component or an empty color list falls back to the
            // base StringConverter values.
            if (context == null || context.Instance == null)
                return base.GetStandardValues(context);

            DynamicTypeDescriptor target = context.Instance as DynamicTypeDescriptor;
            if (target == null || target.Component == null)
                return base.GetStandardValues(context);
            MrLightRgbSettingsSource source = target.Component as MrLightRgbSettingsSource;
            target = null;

            if (source == null)
                return base.GetStandardValues(context);

            // The fallback lists built by GetSourceColors hold one default entry, so this check
            // only trips when GlobalSettings hands back an empty list.
            var colors = source.GetSourceColors();
            if (colors.Count == 0)
                return base.GetStandardValues(context);

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            foreach (AbstractMixerEntity color in colors)
            {
                list.Add(new KeyValuePair<string, string>(color.Guid, color.Name));
            }

            return new TypeConverter.StandardValuesCollection(list);
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // Set to Empty first, so the out parameter is defined on every false return.
            values = PropertyRangeValues.Empty;
            MrLightRgbSettingsSource source = component as MrLightRgbSettingsSource;
            if (source == null)
                return false;

            var colors = source.GetSourceColors();
            if (colors.Count == 0)
                return false;
            
            // A null or empty result from PropertyRangeValue.GetHashCode ends with false before
            // any color is appended.
            values = PropertyRangeValue.GetHashCode(pi, source.Guid);
            if (values == null || values.IsNullOrEmpty())
                return false;

            foreach (AbstractMixerEntity color in colors)
            {
                PropertyRangeValue value = new PropertyRangeValue
                {
                    DisplayName = color.Name,
                    Value = color.Guid
                };
                values.Range.Add(value);
            }
            return true;
        }
    }
}
