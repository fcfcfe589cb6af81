/*
 * Supplies the choices for the EXT2 INPUT property in two forms: an exclusive standard-values list
 * for a property grid, and range entries obtained for the component's Guid. Both read
 * BusExt2.SelectableSourcesDesc from the AudioSettingsMonitorSettings being edited. They fall back
 * to the base result, or to false, when the settings, the bus or the list is missing.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Reflection;

namespace OxygenEngine.Model.Settings
{
    public class BusExt2SourceConverter : StringConverter, IRangeValueConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext contExt)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext contExt)
        {
            return true;
        }

        /// <summary>
        /// The context's Instance must be a DynamicTypeDescriptor whose Component is the settings
        /// object; any other shape gets the base StringConverter values.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext contExt)
        {
            if (contExt == null || contExt.Instance == null)
                return base.GetStandardValues(contExt);

            var dtd = contExt.Instance as DynamicTypeDescriptor;
            if (dtd == null || dtd.Component == null)
                return base.GetStandardValues(contExt);

            var settings = dtd.Component as AudioSettingsMonitorSettings;
            dtd = null;

            if (settings == null || settings.BusExt2 == null || settings.BusExt2.SelectableSourcesDesc == null)
                return base.GetStandardValues(contExt);

            return new TypeConverter.StandardValuesCollection(settings.BusExt2.SelectableSourcesDesc);
        }

        /// <summary>
        /// values comes from PropertyRangeValue.GetHashCode for this property and the component's
        /// Guid; a null or empty result makes the method return false with nothing added.
        /// </summary>
        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            var settings = component as AudioSettingsMonitorSettings;
            if (settings == null || settings.BusExt2 == null || settings.BusExt2.SelectableSourcesDesc == null)
                return false;

            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty())
                return false;

            // Each description's Value is shown and its Key is stored, so a pair with Key "a" and
            // Value "A" yields DisplayName "A" and Value "a".
            for (int i = 0; i < settings.BusExt2.SelectableSourcesDesc.Count; i++)
            {
                values.Range.Add(new PropertyRangeValue()
                {
                    DisplayName = settings.BusExt2.SelectableSourcesDesc[i].Value,
                    Value = settings.BusExt2.SelectableSourcesDesc[i].Key,
                });
            }
            settings = null;
            return true;
        }
    }
}
