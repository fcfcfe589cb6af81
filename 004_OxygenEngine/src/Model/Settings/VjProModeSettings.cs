/*
 * Holds the VJ Pro mode's choice of a control source, two channel sources and one bus. Each choice
 * is kept both as a GUID string, which is serialized and edited, and as a resolved object, which
 * JSON and WCF ignore. Setting a GUID looks it up in the source list or bus dictionary stored by
 * CopyFrom, and setting an object writes its GUID back. Source1 and Source2 are pushed to the two
 * fader channels, and the chosen bus becomes the only enabled bus on both. VjProBusConverter
 * offers the owning mixer's bus GUIDs, leaving out the bus whose GUID equals BusPflGuid, as the
 * choices for BusSource_guid.
 */
using OxygenProxy;
using OxygenProxy.Logger;
using OxygenProxy.Common;
using OxygenProxy.Attributes;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Model.Sources;

using Newtonsoft.Json;

using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace OxygenEngine.Model.Settings
{
    public class VjProModeSettings
    {
        /// <summary>
        /// GUIDs start as empty strings, and an empty string means nothing is selected.
        /// </summary>
        private string ctrlSourceGuid = string.Empty, source1Guid = string.Empty, source2Guid = string.Empty, busSourceGuid = string.Empty;
        private Bus busSource;
        private OxygenEngine.Model.Sources.Source ctrlSource, source1, source2;

        /// <summary>
        /// Both stay null until CopyFrom runs. Until then, the GUID setters only store the string
        /// and resolve nothing.
        /// </summary>
        private List<OxygenEngine.Model.Sources.Source> selectableSources;
        private Dictionary<string, Bus> selectableBuses;


        [DisplayName("Ctrl Source")]
        [TypeConverter(typeof(SourceConverter))]
        [RefreshRangeValuesOnReinitAttribute]
        public string CtrlSource_guid
        {
            get { return ctrlSourceGuid; }
            set
            {
                if (ctrlSourceGuid == value )
                    return;

                ctrlSourceGuid = value;

                if (selectableSources == null)
                    return;

                // A GUID with no matching source clears both the object and the string, so an
                // unknown value reads back as empty.
                if (!selectableSources.Any(x => x.Guid.Equals(ctrlSourceGuid)))
                {
                    CtrlSource = null;
                    ctrlSourceGuid = string.Empty;
                    return;
                }

                foreach (OxygenEngine.Model.Sources.Source sr in selectableSources)
                {
                    if (!sr.Guid.Equals(ctrlSourceGuid))
                        continue;

                    // Goes through the CtrlSource setter, which rewrites ctrlSourceGuid with the
                    // same value.
                    CtrlSource = sr;

                    break;
                }
            }

        }
        [JsonIgnore]
        [WcfIgnore]
        public OxygenEngine.Model.Sources.Source CtrlSource
        {
            get { return ctrlSource; }
            set
            {
                if (ctrlSource == value)
                    return;

                ctrlSource = value;

                if (ctrlSource != null)
                    ctrlSourceGuid = ctrlSource.Guid;
                else
                    ctrlSourceGuid = string.Empty;
            }
        }

        [DisplayName("Source1")]
        [TypeConverter(typeof(SourceConverter))]
        [RefreshRangeValuesOnReinitAttribute]
        public string Source1_guid
        {
            get { return source1Guid; }
            set
            {
                if (source1Guid == value)
                    return;

                source1Guid = value;

                if (selectableSources == null)
                    return;

                // Resolved the same way as CtrlSource_guid. A match is assigned through Source1,
                // which also updates channel 1.
                if (!selectableSources.Any(x => x.Guid.Equals(source1Guid)))
                {
                    Source1 = null;
                    source1Guid = string.Empty;
                    return;
                }

                foreach (OxygenEngine.Model.Sources.Source sr in selectableSources)
                {
                    if (!sr.Guid.Equals(source1Guid))
                        continue;

                    Source1 = sr;

                    break;
                }
            }
        }
        [JsonIgnore]
        [WcfIgnore]
        public OxygenEngine.Model.Sources.Source Source1
        {
            get { return source1; }
            set
            {
                if (source1 == value)
                    return;

                source1 = value;

                if (source1 != null)
                    source1Guid = source1.Guid;
                else
                    source1Guid = string.Empty;

                // Channel 1 takes Source1 as its SelectedSourceA, including null when the source
                // is cleared. CtrlSource has no such channel link.
                if (VjproChannel1 != null)
                    VjproChannel1.SelectedSourceA = Source1;
            }
        }

        [DisplayName("Source2")]
        [TypeConverter(typeof(SourceConverter))]
        [RefreshRangeValuesOnReinitAttribute]
        public string Source2_guid
        {
            get { return source2Guid; }
            set
            {
                if (source2Guid == value)
                    return;

                source2Guid = value;

                if (selectableSources == null)
                    return;

                // Resolved the same way. A match is assigned through Source2, which updates
                // channel 2.
                if (!selectableSources.Any(x => x.Guid.Equals(source2Guid)))
                {
                    Source2 = null;
                    source2Guid = string.Empty;
                    return;
                }

                foreach (OxygenEngine.Model.Sources.Source sr in selectableSources)
                {
                    if (!sr.Guid.Equals(source2Guid))
                        continue;

                    Source2 = sr;

                    break;
                }
            }
        }
        [JsonIgnore]
        [WcfIgnore]
        public OxygenEngine.Model.Sources.Source Source2
        {
            get { return source2; }
            set
            {
                if (source2 == value)
                    return;

                source2 = value;

                if (source2 != null)
                    source2Guid = source2.Guid;
                else
                    source2Guid = string.Empty;

                if (VjproChannel2 != null)
                    VjproChannel2.SelectedSourceA = Source2;
            }
        }

        [DisplayName("BusSource")]
        [TypeConverter(typeof(VjProBusConverter))]
        public string BusSource_guid
        {
            get { return busSourceGuid; }
            set
            {
                if (busSourceGuid == value)
                    return;

                busSourceGuid = value;

                if (selectableBuses == null)
                    return;

                // Unlike the source GUIDs, an unknown bus GUID is kept as entered and BusSource
                // stays as it was.
                if (selectableBuses.ContainsKey(busSourceGuid))
                    BusSource = selectableBuses[busSourceGuid];
            }
        }
        [JsonIgnore]
        [WcfIgnore]
        public Bus BusSource {
            get { return busSource; }
            set
            {
                // This shortcut applies only once the engine state is loaded. Before that,
                // assigning the same bus still reapplies it to both channels.
                if (busSource == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded)
                    return;

                busSource = value;

                if (busSource != null)
                    busSourceGuid = busSource.Guid;
                else
                    busSourceGuid = string.Empty;

                SetBusSource(VjproChannel1, busSource);
                SetBusSource(VjproChannel2, busSource);
            }
        }

        [JsonIgnore]
        [WcfIgnore]
        public FaderChannel VjproChannel1 { get; set; }

        [JsonIgnore]
        [WcfIgnore]
        public FaderChannel VjproChannel2 { get; set; }

        /// <summary>
        /// Returns without any change if settings or sources is null. The source list and bus
        /// dictionary are kept for later GUID assignments. Each non-null GUID is resolved to its
        /// first match, and a GUID with no match assigns null, which empties the stored GUID.
        /// </summary>
        public void CopyFrom(VjProModeSettings settings, List<OxygenEngine.Model.Sources.Source> sources,
            Dictionary<string, Bus> buses)
        {
            if (settings == null)
                return;

            if (sources == null)
                return;

            selectableSources = sources;
            selectableBuses = buses;

            if (settings.CtrlSource_guid != null)
                CtrlSource = sources.Where(x => x.Guid.Equals(settings.CtrlSource_guid)).FirstOrDefault();
            if (settings.Source1_guid != null)
                Source1 = sources.Where(x => x.Guid.Equals(settings.Source1_guid)).FirstOrDefault();
            if (settings.Source2_guid != null)
                Source2 = sources.Where(x => x.Guid.Equals(settings.Source2_guid)).FirstOrDefault();
            if (settings.BusSource_guid != null)
                BusSource = buses.Values.Where(x => x.Guid.Equals(settings.BusSource_guid)).FirstOrDefault();
        }

        /// <summary>
        /// A null GUID in the other settings is skipped and counts as matching. Otherwise each GUID
        /// must equal this one exactly. For example, if the other settings have a null Source1_guid
        /// and all other GUIDs equal, the result is true whatever this instance's Source1 is.
        /// </summary>
        public virtual bool CompareTo(VjProModeSettings settings)
        {
            if (settings == null)
                return false;

            if (settings.CtrlSource_guid != null)
                if (!settings.CtrlSource_guid.Equals(this.CtrlSource_guid))
                    return false;
            if (settings.Source1_guid != null)
                if (!settings.Source1_guid.Equals(this.Source1_guid))
                    return false;
            if (settings.Source2_guid != null)
                if (!settings.Source2_guid.Equals(this.Source2_guid))
                    return false;
            if (settings.BusSource_guid != null)
                if (!settings.BusSource_guid.Equals(this.BusSource_guid))
                    return false;

            return true;
        }

        /// <summary>
        /// EnabledBuses is copied first so that SetBusEnable can change the channel's collection
        /// while the loop runs over the copy. Every bus is disabled, then only the given one is
        /// enabled, and a null channel is skipped.
        /// </summary>
        private void SetBusSource(FaderChannel channel, Bus bus)
        {
            if (channel == null)
                return;

            List<Bus> buses = new List<Bus>(channel.EnabledBuses);
            foreach (Bus busc in buses)
                channel.SetBusEnable(busc, false);
            channel.SetBusEnable(bus, true);
        }
    }

    /// <summary>
    /// Supplies bus GUIDs as the exclusive standard values for a property editor, and as
    /// PropertyRangeValues through IRangeValueConverter.
    /// </summary>
    public class VjProBusConverter : StringConverter, IRangeValueConverter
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
            // Falls back to the base values unless the instance is a DynamicTypeDescriptor whose
            // ParentObject is a Mixer with buses.
            if (context == null || context.Instance == null)
                return base.GetStandardValues(context);

            DynamicTypeDescriptor dynOwner = context.Instance as DynamicTypeDescriptor;
            if (dynOwner == null || dynOwner.ParentObject == null)
                return base.GetStandardValues(context);

            Mixer m = dynOwner.ParentObject as Mixer;
            dynOwner = null;

            if (m == null || m.Buses == null || m.Buses.Values == null)
                return base.GetStandardValues(context);

            List<string> l = new List<string>();
            foreach (Bus b in m.Buses.Values)
            {
                if (b == null)
                    continue;

                // Null entries and the bus whose GUID equals BusPflGuid are left out. Each GUID is
                // used as both the display text and the value.
                if (string.Compare(b.Guid, m.BusPflGuid) == 0)
                    continue;

                l.Add(b.Guid);
            }
            m = null;

            return new StandardValuesCollection(l);
        }

        /// <summary>
        /// Returns false without adding anything when parent is not a Mixer with buses, or when the
        /// initial values object is null or empty. Otherwise it appends one entry per bus, skipping
        /// null entries and the same BusPflGuid bus, with the GUID used as both display name and
        /// value.
        /// </summary>
        public bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            values = PropertyRangeValues.Empty;

            if (parent == null)
                return false;

            Mixer m = parent as Mixer;
            if (m == null || m.Buses == null || m.Buses.Values == null)
                return false;

            values = PropertyRangeValue.GetHashCode(pi, string.Empty);

            if (values == null || values.IsNullOrEmpty())
                return false;

            foreach (Bus b in m.Buses.Values)
            {
                if (b == null)
                    continue;

                if (string.Compare(b.Guid, m.BusPflGuid) == 0)
                    continue;

                values.Range.Add(
                    new PropertyRangeValue()
                    {
                        DisplayName = b.Guid,
                        Value = b.Guid
                    });
            }
            m = null;

            return true;
        }
    }
}
