/*
 * Offers the display names from the shared static TimeZoneHelper.timeZones list, both as an
 * exclusive pick list and as range entries whose name and value are that same display name. Both
 * paths read the list at call time and fall back when it is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using GalvoRo.Timing;
using OxygenProxy.Common;

namespace OxygenEngine.Model.Settings
{
    public class TimeZoneConverter : StringConverter, IRangeValueConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // True als je de standaard lijst wilt hebben
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Ja ook echt enkel deze etc.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<string> n = new List<string>();
            // A null list falls back to the base result. Otherwise the names appear in list order,
            // duplicates included.
            if (TimeZoneHelper.timeZones == null) return base.GetStandardValues(context);
            foreach (TimeZoneEntry tzone in TimeZoneHelper.timeZones)
            {
                n.Add(tzone.DisplayName);
            }
            return new StandardValuesCollection(n);
        }

        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;
            if (TimeZoneHelper.timeZones == null) return false;

            // The component must be an AbstractMixerEntity, because the direct cast throws
            // InvalidCastException for anything else. Its Guid keys the range lookup.
            values = PropertyRangeValue.GetHashCode(pi, ((AbstractMixerEntity)component).Guid);
            if (values == null || values.IsNullOrEmpty()) return false;

            foreach (TimeZoneEntry tzone in TimeZoneHelper.timeZones)
            {
                // DisplayName and Value are both the display name, so each range entry carries the
                // same string the pick list shows.
                values.Range.Add(new PropertyRangeValue() { DisplayName = tzone.DisplayName, Value = tzone.DisplayName });
            }

            return true;
        }
    }
}
