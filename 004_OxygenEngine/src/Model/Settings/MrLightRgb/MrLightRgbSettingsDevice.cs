/*
 * Describes one MrLight RGB device: its enable flag, IP address, default colors and effect, and
 * the catalogs of colors and effects it offers. The catalogs start from built-in defaults and can
 * be replaced through SetColors and SetEffects. They are kept out of JSON and property grids, and
 * they feed the converters that fill the drop-downs for Color1Id, Color2Id and EffectId.
 * OnDeviceChanged fires when DeviceEnabled or DeviceIp changes and after CopyFrom, while the color
 * and effect setters only raise NotifyPropertyChanged.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model.Settings.MrLightRgb
{
    [PathDisplayMember("Name")]
    public class MrLightRgbSettingsDevice : AbstractMixerEntity
    {
        /// <summary>
        /// Keyed by Guid; GetColor and the converters read it, and within this class only the
        /// constructor and SetColors replace it.
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        [WebMenuUpdate]
        public Dictionary<string, MrLightRgbColor> AvailableColors { get; private set; } = new Dictionary<string, MrLightRgbColor>();

        [JsonIgnore]
        [Browsable(false)]
        [WebMenuUpdate]
        public Dictionary<string, MrLightRgbEffect> AvailableEffects { get; private set; } = new Dictionary<string, MrLightRgbEffect>();


        /// <summary>
        /// Identifies the device; kept out of JSON and the property grid, and left unchanged by
        /// CopyFrom.
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public MrLightRgbIDs Id { get; set; }


        public event MrLightRgbSettingsDeviceEventHandler OnDeviceChanged;


        /// <summary>
        /// Name comes from the Id's description, and both catalogs start from the built-in
        /// defaults.
        /// </summary>
        public MrLightRgbSettingsDevice(MrLightRgbIDs id)
        {
            Id = id;
            Name = EnumHelper.GetDescription(id);

            AvailableColors = GetDefaultColors();
            AvailableEffects = GetDefaultEffects();
        }

        /// <summary>
        /// A null argument is ignored. When the new content equals the current catalog, the old
        /// dictionary is kept. Otherwise the caller's dictionary is stored as is, so later changes
        /// to it show through.
        /// </summary>
        public void SetColors(Dictionary<string, MrLightRgbColor> colors)
        {
            if (colors == null)
                return;
            if (CompareColors(AvailableColors, colors))
                return;
            AvailableColors = colors;
        }

        public void SetEffects(Dictionary<string, MrLightRgbEffect> effects)
        {
            if (effects == null)
                return;
            if (CompareEffects(AvailableEffects, effects))
                return;
            AvailableEffects = effects;
        }

        /// <summary>
        /// Returns the color's Name, or an empty string for an unknown id; colorId must not be
        /// null, since Dictionary.TryGetValue throws on a null key.
        /// </summary>
        public string GetColor(string colorId)
        {
            MrLightRgbColor color;
            if (!AvailableColors.TryGetValue(colorId, out color))
                return string.Empty;
            return color.Name;
        }

        public string GetEffect(string effectId)
        {
            MrLightRgbEffect effect;
            if (!AvailableEffects.TryGetValue(effectId, out effect))
                return string.Empty;
            return effect.Name;
        }

        /// <summary>
        /// The list starts with a placeholder whose Guid and Name are
        /// MrLightRgbSettings.DefaultKey, followed by every catalog color; with the 12 defaults
        /// that makes 13 entries.
        /// </summary>
        public List<MrLightRgbColor> GetSourceColors()
        {
            List<MrLightRgbColor> list = new List<MrLightRgbColor>();
            list.Add(new MrLightRgbColor() { Name = MrLightRgbSettings.DefaultKey, Guid = MrLightRgbSettings.DefaultKey });
            list.AddRange(AvailableColors.Values);
            return list;
        }

        public List<MrLightRgbEffect> GetSourceEffects()
        {
            List<MrLightRgbEffect> list = new List<MrLightRgbEffect>();
            list.Add(new MrLightRgbEffect() { Name = MrLightRgbSettings.DefaultKey, Guid = MrLightRgbSettings.DefaultKey });
            list.AddRange(AvailableEffects.Values);
            return list;
        }

        /// <summary>
        /// Copies the enable flag, the IP and the three defaults, but not the catalogs or Id. The
        /// flag and IP go straight to their fields, bypassing the setters, so no property
        /// notification fires for them. OnDeviceChanged is raised once at the end instead of once
        /// per change.
        /// </summary>
        internal void CopyFrom(MrLightRgbSettingsDevice value)
        {
            if (value == null)
                return;

            deviceEnabled = value.DeviceEnabled;
            deviceIp = value.DeviceIp;

            Color1Id = value.Color1Id;
            Color2Id = value.Color2Id;
            EffectId = value.EffectId;

            OnDeviceChanged?.Invoke(this);
        }

        /// <summary>
        /// Each key doubles as Guid and Name; Dictionary.Add throws on a repeated key, so new
        /// entries need distinct keys.
        /// </summary>
        public static Dictionary<string, MrLightRgbColor> GetDefaultColors()
        {
            Dictionary<string, MrLightRgbColor> colors = new Dictionary<string, MrLightRgbColor>();

            string key = "OFF";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 0, G = 0, B = 0 });
            key = "RED";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 255, G = 0, B = 0 });
            key = "GREEN";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 0, G = 255, B = 0 });
            key = "BLUE";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 0, G = 0, B = 255 });
            key = "YELLOW";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 255, G = 75, B = 0 });
            key = "CYANO";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 0, G = 255, B = 255 });
            key = "MAGENTA";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 255, G = 0, B = 255 });
            key = "WHITE";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 255, G = 255, B = 255 });
            key = "Color-1";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 69, G = 240, B = 66 });
            key = "Color-2";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 20, G = 20, B = 20 });
            key = "Color-3";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 30, G = 30, B = 30 });
            key = "Color-4";
            colors.Add(key, new MrLightRgbColor() { Guid = key, Name = key, R = 40, G = 40, B = 40 });

            return colors;
        }

        public static Dictionary<string, MrLightRgbEffect> GetDefaultEffects()
        {
            // An effect's key is its array index as a string: LED_MODE_BLINK at index 2 gets key
            // "2". Inserting or reordering names therefore changes which effect a stored EffectId
            // selects.
            string[] effectNames = new string[]
            {
                "LED_MODE_OFF",
                "LED_MODE_FIXED",
                "LED_MODE_BLINK",
                "LED_MODE_SINGLE_WAVE",
                "LED_MODE_DOUBLE_WAVE",
                "LED_MODE_FADING_BLINK",
                "LED_MODE_CIRCLE_WAVE",
                "LED_MODE_NOISE",
                "LED_MODE_RAINBOW",
                "LED_MODE_RAINBOW_WAVE",
                "LED_MODE_RAINBOW_2",
                "LED_MODE_KITT",
                "LED_MODE_CYRCLE"
            };

            Dictionary<string, MrLightRgbEffect> effects = new Dictionary<string, MrLightRgbEffect>();
            for (int i = 0; i < effectNames.Length; i++)
            {
                string key = i.ToString();
                effects.Add(key, new MrLightRgbEffect() { Guid = key, Name = effectNames[i] });
            }
            return effects;
        }

        public delegate void MrLightRgbSettingsDeviceEventHandler(MrLightRgbSettingsDevice sender);




        /// <summary>
        /// Backing field that CopyFrom also writes directly.
        /// </summary>
        private bool deviceEnabled = false;
        [DisplayName("Control")]
        [WebMenuUpdate]
        public bool DeviceEnabled
        {
            get { return deviceEnabled; }
            // The same value is a no-op; otherwise OnDeviceChanged runs before
            // NotifyPropertyChanged.
            set
            {
                if (deviceEnabled.Equals(value)) return;
                deviceEnabled = value;
                OnDeviceChanged?.Invoke(this);
                // Notify Change
                NotifyPropertyChanged();
            }
        }

        private string deviceIp = string.Empty;
        [DisplayName("Device IP")]
        [WebMenuUpdate]
        public string DeviceIp
        {
            get { return deviceIp; }
            set
            {
                // Ordinal string comparison, so any differing text counts as a change and fires
                // both notifications.
                if (deviceIp == value) return;
                deviceIp = value;
                OnDeviceChanged?.Invoke(this);
                // Notify Change
                NotifyPropertyChanged();
            }
        }

        private string color1Id = string.Empty;
        [DisplayName("Default color 1")]
        [TypeConverter(typeof(MrLightRgbColorConverter))]
        public string Color1Id
        {
            get { return color1Id; }
            // Equal values are skipped only once AbstractEngine.InstanceStateLoaded is true;
            // before that, assigning "RED" over "RED" still raises NotifyPropertyChanged.
            // OnDeviceChanged is not raised here.
            set
            {
                if (color1Id == value && AbstractEngine.InstanceStateLoaded)
                    return;
                color1Id = value;
                NotifyPropertyChanged();
            }
        }

        private string color2Id = string.Empty;
        [DisplayName("Default color 2")]
        [TypeConverter(typeof(MrLightRgbColorConverter))]
        public string Color2Id
        {
            get { return color2Id; }
            // Same rule as Color1Id: repeated values are skipped only after InstanceStateLoaded.
            set
            {
                if (color2Id == value && AbstractEngine.InstanceStateLoaded)
                    return;
                color2Id = value;
                NotifyPropertyChanged();
            }
        }

        private string effectId = string.Empty;
        [DisplayName("Default effect")]
        [TypeConverter(typeof(MrLightRgbEffectConverter))]
        public string EffectId
        {
            get { return effectId; }
            // Same rule as Color1Id; the value is an effect key such as "0".
            set
            {
                if (effectId == value && AbstractEngine.InstanceStateLoaded)
                    return;
                effectId = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// True when both have the same count and every source key exists in target with a color
        /// whose CompareTo matches. Equal counts plus every key found means the key sets are
        /// identical.
        /// </summary>
        private bool CompareColors(Dictionary<string, MrLightRgbColor> source, Dictionary<string, MrLightRgbColor> target)
        {
            if (source.Count != target.Count)
                return false;
            foreach (var c in source)
            {
                MrLightRgbColor color;
                if (!target.TryGetValue(c.Key, out color))
                    return false;
                if (!color.CompareTo(c.Value))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same test as CompareColors, applied to effect catalogs.
        /// </summary>
        private bool CompareEffects(Dictionary<string, MrLightRgbEffect> source, Dictionary<string, MrLightRgbEffect> target)
        {
            if (source.Count != target.Count)
                return false;
            foreach (var c in source)
            {
                MrLightRgbEffect effect;
                if (!target.TryGetValue(c.Key, out effect))
                    return false;
                if (!effect.CompareTo(c.Value))
                    return false;
            }
            return true;
        }
    }
}
