/*
 * Supplies the choices for a BusSingleSelection's SelectedSource_guid. The standard values are the
 * bus's SelectableSourcesDesc pairs, and GetRange turns each pair into an entry whose display name
 * is the description and whose value is the Guid. Both read the list as RefreshSelectableSources
 * last built it, and they fall back to the base behaviour when the component is not such a bus.
 */
using OxygenProxy.Common;
using System;
using System.ComponentModel;
using System.Reflection;

namespace OxygenEngine.Model
{
    public class BusSingleSelectedSourceConverter : StringConverter, IRangeValueConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null || context.Instance == null) return base.GetStandardValues(context);
            // if I'm here, context.Instance is the DynamicTypeDescriptor
            var dd = context.Instance as DynamicTypeDescriptor;
            if (dd == null || dd.Component == null) return base.GetStandardValues(context);
            var current = dd.Component as BusSingleSelection;
            if (current == null || current.SelectableSourcesDesc == null)
                return base.GetStandardValues(context);
            // The pairs themselves are the standard values, in the order RefreshSelectableSources
            // added them.
            return new StandardValuesCollection(current.SelectableSourcesDesc);
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            var sel = component as BusSingleSelection;
            if (sel == null || sel.SelectableSourcesDesc == null) return false;

            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity) component).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            // Key is the source Guid that SelectedSource_guid matches against, and Value is its
            // display text.
            for (var i = 0; i < sel.SelectableSourcesDesc.Count; i++)
                values.Range.Add(new PropertyRangeValue
                {
                    DisplayName = sel.SelectableSourcesDesc[i].Value,
                    Value = sel.SelectableSourcesDesc[i].Key
                });

            return true;
        }
    }
}
