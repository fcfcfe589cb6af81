/*
 * Gives the EXT INPUT property its allowed choices, taken from BusExt.SelectableSourcesDesc of the
 * AudioSettingsMonitorSettings being edited, as an exclusive standard-values list and as range
 * entries. It mirrors BusExt2SourceConverter except for the bus it reads. Each method falls back
 * to the base values, or to false, when the context, the settings, the bus or its description list
 * is absent.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Reflection;

namespace OxygenEngine.Model.Settings
{
    public class BusExtSourceConverter : StringConverter, IRangeValueConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning true makes the list exclusive, so the grid accepts only the listed
        /// descriptions and no free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Only a DynamicTypeDescriptor that wraps AudioSettingsMonitorSettings with a described
        /// BusExt yields a custom list; anything else returns the base values.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null)
                return base.GetStandardValues(context);

            var dtd = context.Instance as DynamicTypeDescriptor;
            if (dtd == null || dtd.Component == null)
                return base.GetStandardValues(context);

            var settings = dtd.Component as AudioSettingsMonitorSettings;
            dtd = null;

            if (settings == null || settings.BusExt == null || settings.BusExt.SelectableSourcesDesc == null)
                return base.GetStandardValues(context);

            return new TypeConverter.StandardValuesCollection(settings.BusExt.SelectableSourcesDesc);
        }

        /// <summary>
        /// The cast to AbstractMixerEntity holds because settings has already been checked non-null
        /// and derives from it.
        /// </summary>
        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            var settings = component as AudioSettingsMonitorSettings;
            if (settings == null || settings.BusExt == null || settings.BusExt.SelectableSourcesDesc == null)
                return false;

            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty()) 
                return false;

            // Appends one entry per description in list order, with Key as the value and Value as
            // the display name; an empty list still returns true with no entries.
            for (int i = 0; i < settings.BusExt.SelectableSourcesDesc.Count; i++)
            {
                values.Range.Add(new PropertyRangeValue()
                {
                    DisplayName = settings.BusExt.SelectableSourcesDesc[i].Value,
                    Value = settings.BusExt.SelectableSourcesDesc[i].Key,
                });
            }
            settings = null;
            return true;
        }
    }
}
