/*
 * Supplies a fader channel's input sources to a property editor in two forms. The first is a
 * closed pick list of enabled sources, keyed by Guid and labelled by display name. The second is a
 * range of every source with its enabled flag. The pick list finds the FaderChannel through the
 * editor context's DynamicTypeDescriptor, while the range receives the channel directly as its
 * component argument.
 */
using OxygenEngine.Model.Sources;
using OxygenProxy.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenEngine.Model
{
    public class FaderChannelSourceConverter : StringConverter, IRangeValueConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning true makes the list exclusive, so the editor accepts only listed sources and
        /// no free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Each missing link in the chain from context to DynamicTypeDescriptor to FaderChannel
            // to Sources falls back to the base list instead of throwing.
            if (context == null || context.Instance == null)
                return base.GetStandardValues(context);

            var tds = context.Instance as DynamicTypeDescriptor;
            if (tds == null || tds.Component == null)
                return base.GetStandardValues(context);

            var fader = tds.Component as FaderChannel;
            if (fader == null || fader.Sources == null)
                return base.GetStandardValues(context);

            var sources = new List<KeyValuePair<string, string>>();
            foreach (var item in fader.Sources)
            {
                // Disabled sources are left out so they cannot be picked, and an empty Sources
                // list yields an empty collection.
                if (item.Enabled)
                    sources.Add(new KeyValuePair<string, string>(item.Guid, item.DisplayName));
            }

            return new StandardValuesCollection(sources);
        }

        public bool GetRange(System.Reflection.PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;

            var fader = component as FaderChannel;

            if (fader == null || fader.Sources == null)
                return false;

            // Starting values come from PropertyRangeValue.GetHashCode, keyed by the property and
            // the entity's Guid, and a null or empty result means no range is offered.
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);

            if (values == null || values.IsNullOrEmpty())
                return false;

            // Unlike the pick list, every source is added here, disabled ones included, carrying
            // its Enabled flag, and the Guid serves as both value and value name.
            for (int x = 0; x < fader.Sources.Count; x++)
            {
                values.Range.Add(new PropertyRangeValue
                {
                    DisplayName = fader.Sources[x].DisplayName,
                    Value = fader.Sources[x].Guid,
                    ValueName = fader.Sources[x].Guid,
                    Enabled = fader.Sources[x].Enabled
                });
            }

            return true;
        }
    }
}
