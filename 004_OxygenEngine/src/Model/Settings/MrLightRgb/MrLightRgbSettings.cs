/*
 * Stores RGB light settings for a fixed set of twelve device ids, and the constructor creates a
 * MrLightRgbSettingsDevice for each one. When an id has no entry, the color and effect lookups
 * fall back to the device class's defaults. CopyFrom only updates devices that already exist, so
 * it never adds or removes dictionary entries. MrLightRgbColor compares its three channels and
 * then lets the base comparison decide.
 */
using OxygenProxy;
using OxygenProxy.Attributes;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.TaltavioDSP;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;

namespace OxygenEngine.Model.Settings.MrLightRgb
{
    public class MrLightRgbSettings : AbstractMixerEntity
    {
        public static readonly string DefaultKey = "DEFAULT";

        [PathAttribute("Devices")]
        public SortedDictionary<MrLightRgbIDs, MrLightRgbSettingsDevice> Devices { get; set; }
            = new SortedDictionary<MrLightRgbIDs, MrLightRgbSettingsDevice>();

        public MrLightRgbSettings() : base()
        {
            // SortedDictionary keeps its keys in enum order, so the order of these calls does not
            // change enumeration order, and AddDevice ignores any repeated id.
            AddDevice(MrLightRgbIDs.mrl_cr1);
            AddDevice(MrLightRgbIDs.mrl_cr2);
            AddDevice(MrLightRgbIDs.mrl_st1);
            AddDevice(MrLightRgbIDs.mrl_st2);
            AddDevice(MrLightRgbIDs.mrl_1);
            AddDevice(MrLightRgbIDs.mrl_2);
            AddDevice(MrLightRgbIDs.mrl_3);
            AddDevice(MrLightRgbIDs.mrl_4);
            AddDevice(MrLightRgbIDs.mrl_5);
            AddDevice(MrLightRgbIDs.mrl_6);
            AddDevice(MrLightRgbIDs.mrl_7);
            AddDevice(MrLightRgbIDs.mrl_8);
        }

        /// <summary>
        /// Both branches return true. An id missing from Devices gives a new list built from the
        /// default color map's values, not an empty list.
        /// </summary>
        public bool GetDeviceSourceColors(MrLightRgbIDs id, out List<MrLightRgbColor> devColors)
        {
            MrLightRgbSettingsDevice dev;
            if (Devices.TryGetValue(id, out dev))
                devColors = dev.GetSourceColors();
            else
                devColors = MrLightRgbSettingsDevice.GetDefaultColors().Values.ToList();

            return true;
        }

        /// <summary>
        /// Works the same way as GetDeviceSourceColors, falling back to the default effect map's
        /// values.
        /// </summary>
        public bool GetDeviceSourceEffects(MrLightRgbIDs id, out List<MrLightRgbEffect> devEffects)
        {
            MrLightRgbSettingsDevice dev;
            if (Devices.TryGetValue(id, out dev))
                devEffects = dev.GetSourceEffects();
            else
                devEffects = MrLightRgbSettingsDevice.GetDefaultEffects().Values.ToList();

            return true;
        }

        public void CopyFrom(MrLightRgbSettings settings)
        {
            if (settings == null)
                return;

            // Incoming entries whose key is not already in this.Devices are skipped, so incoming
            // settings can update existing devices but can never add new ones.
            foreach (var dev in settings.Devices)
            {
                MrLightRgbSettingsDevice devSett;
                if (!this.Devices.TryGetValue(dev.Key, out devSett))
                    continue;

                devSett.CopyFrom(dev.Value);
            }
        }

        private void AddDevice(MrLightRgbIDs id)
        {
            if (Devices.ContainsKey(id))
                return;

            MrLightRgbSettingsDevice mlr = new MrLightRgbSettingsDevice(id);
            Devices.Add(id, mlr);
        }
    }

    public class MrLightRgbColor : AbstractMixerEntity
    {
        public int R { get; set; }

        public int G { get; set; }

        public int B { get; set; }

        /// <summary>
        /// Returns false as soon as the other entity is not a MrLightRgbColor or any channel
        /// differs. For example, (255,0,0) against (255,0,1) fails at B. Only when all three
        /// channels match does the base comparison decide.
        /// </summary>
        public override bool CompareTo(IMixerEntity entity)
        {
            MrLightRgbColor color = entity as MrLightRgbColor;
            if (color == null)
                return false;

            if (this.R != color.R)
                return false;
            if (this.G != color.G)
                return false;
            if (this.B != color.B)
                return false;

            return base.CompareTo(entity);
        }
    }

    public class MrLightRgbEffect : AbstractMixerEntity { }
}
