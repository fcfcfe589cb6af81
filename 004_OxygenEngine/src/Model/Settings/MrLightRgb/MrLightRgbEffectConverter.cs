/*
 * Supplies the exclusive list of effects a device's EffectId may take, taken from the device's
 * AvailableEffects catalog. GetStandardValues serves property grids that wrap the device in a
 * DynamicTypeDescriptor, while GetRange receives the device directly. Both emit Guid as the value
 * and Name as the display text, so with the default catalog the stored value is an index string
 * such as "2", shown as LED_MODE_BLINK.
 */
using OxygenProxy.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace OxygenEngine.Model.Settings.MrLightRgb
{
    public class MrLightRgbEffectConverter : StringConverter, IRangeValueConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Exclusive limits the editor to these entries, with no free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Missing context, a non-device component or an empty effect catalog falls back to the
            // base StringConverter values.
            if (context == null || context.Instance == null)
                return base.GetStandardValues(context);

            DynamicTypeDescriptor target = context.Instance as DynamicTypeDescriptor;
            if (target == null || target.Component == null)
                return base.GetStandardValues(context);
            MrLightRgbSettingsDevice device = target.Component as MrLightRgbSettingsDevice;
            target = null;

            if (device == null)
                return base.GetStandardValues(context);

            if (device.AvailableEffects.Values.Count == 0)
                return base.GetStandardValues(context);

            List<KeyValuePair<string, string>> effects = new List<KeyValuePair<string, string>>();
            foreach (AbstractMixerEntity color in device.AvailableEffects.Values)
            {
                effects.Add(new KeyValuePair<string, string>(color.Guid, color.Name));
            }

            return new TypeConverter.StandardValuesCollection(effects);
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // Set to Empty first, so every false return leaves the out parameter defined.
            values = PropertyRangeValues.Empty;
            MrLightRgbSettingsDevice device = component as MrLightRgbSettingsDevice;
            if (device == null)
                return false;

            if (device.AvailableEffects.Values.Count == 0)
                return false;

            // A null or empty result from PropertyRangeValue.GetHashCode yields false with no
            // effects appended.
            values = PropertyRangeValue.GetHashCode(pi, device.Guid);
            if (values == null || values.IsNullOrEmpty())
                return false;

            foreach (AbstractMixerEntity color in device.AvailableEffects.Values)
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
