/*
 * Supplies the exclusive list of effects a source's Effect property may take, from
 * MrLightRgbSettingsSource.GetSourceEffects. That method resolves them via GlobalSettings for the
 * source's device Id. GetStandardValues unwraps the DynamicTypeDescriptor a property grid passes,
 * while GetRange gets the source directly. Both emit each effect's Guid as the value and its Name
 * as the display text.
 */
using OxygenProxy.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace OxygenEngine.Model.Settings.MrLightRgb
{
    public class MrLightRgbEffectSourceConverter : StringConverter, IRangeValueConverter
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
            // Missing context, a non-source component or an empty effect list falls back to the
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

            // The fallback list from GetSourceEffects holds one default entry, so an empty list
            // here can only come from GlobalSettings.
            var effects = source.GetSourceEffects();
            if (effects.Count == 0)
                return base.GetStandardValues(context);

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            foreach (AbstractMixerEntity effect in effects)
            {
                list.Add(new KeyValuePair<string, string>(effect.Guid, effect.Name));
            }

            return new TypeConverter.StandardValuesCollection(list);
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // Set to Empty first, so the out parameter is defined on each false return.
            values = PropertyRangeValues.Empty;
            MrLightRgbSettingsSource source = component as MrLightRgbSettingsSource;
            if (source == null)
                return false;

            var effects = source.GetSourceEffects();
            if (effects.Count == 0)
                return false;
            
            // A null or empty result from PropertyRangeValue.GetHashCode returns false before any
            // effect is added.
            values = PropertyRangeValue.GetHashCode(pi, source.Guid);
            if (values == null || values.IsNullOrEmpty())
                return false;

            foreach (AbstractMixerEntity effect in effects)
            {
                PropertyRangeValue value = new PropertyRangeValue
                {
                    DisplayName = effect.Name,
                    Value = effect.Guid
                };
                values.Range.Add(value);
            }
            return true;
        }
    }
}
