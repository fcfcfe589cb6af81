/*
 * Holds one source's choice of MrLight device together with its Color1, Color2 and Effect, each
 * starting at MrLightRgbSettings.DefaultKey. The option lists behind those properties come from
 * GlobalSettings for the chosen Id. GlobalSettings is excluded from JSON and the property grid and
 * is marked WcfIgnore.
 */
using Newtonsoft.Json;
using OxygenProxy;
using OxygenProxy.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenEngine.Model.Settings.MrLightRgb
{
    public class MrLightRgbSettingsSource : AbstractMixerEntity
    {
        [JsonIgnore]
        [Browsable(false)]
        [WcfIgnore]
        public MrLightRgbSettings GlobalSettings { get; set; }


        /// <summary>
        /// Shown through EnumDescConverter; GetSourceColors and GetSourceEffects use it to pick the
        /// device's lists.
        /// </summary>
        [DisplayName("MrLight ID")]
        [TypeConverter(typeof(EnumDescConverter))]
        public MrLightRgbIDs Id { get; set; }

        [DisplayName("Color 1")]
        [TypeConverter(typeof(MrLightRgbColorSourceConverter))]
        public string Color1 { get; set; } = MrLightRgbSettings.DefaultKey;

        [DisplayName("Color 2")]
        [TypeConverter(typeof(MrLightRgbColorSourceConverter))]
        public string Color2 { get; set; } = MrLightRgbSettings.DefaultKey;

        [DisplayName("Effect")]
        [TypeConverter(typeof(MrLightRgbEffectSourceConverter))]
        public string Effect { get; set; } = MrLightRgbSettings.DefaultKey;


        /// <summary>
        /// Id is always taken. A null or empty Color1, Color2 or Effect in the source keeps the
        /// current value, and GlobalSettings is not copied.
        /// </summary>
        public void CopyFrom(MrLightRgbSettingsSource settings)
        {
            if (settings == null)
                return;
            Id = settings.Id;
            if (!string.IsNullOrEmpty(settings.Color1))
                Color1 = settings.Color1;
            if (!string.IsNullOrEmpty(settings.Color2))
                Color2 = settings.Color2;
            if (!string.IsNullOrEmpty(settings.Effect))
                Effect = settings.Effect;
        }

        /// <summary>
        /// Falls back to a single DefaultKey entry when GlobalSettings is null or its
        /// GetDeviceSourceColors returns false; otherwise the list it supplies is returned as
        /// given.
        /// </summary>
        public List<MrLightRgbColor> GetSourceColors()
        {
            var defList = new List<MrLightRgbColor>()
            {
                new MrLightRgbColor() { Guid = MrLightRgbSettings.DefaultKey, Name = MrLightRgbSettings.DefaultKey }
            };
            if (GlobalSettings == null)
                return defList;

            List<MrLightRgbColor> deviceSourceColors;
            if (GlobalSettings.GetDeviceSourceColors(Id, out deviceSourceColors))
                return deviceSourceColors;

            return defList;
        }

        /// <summary>
        /// Same fallback as GetSourceColors, using GetDeviceSourceEffects.
        /// </summary>
        public List<MrLightRgbEffect> GetSourceEffects()
        {
            var defList = new List<MrLightRgbEffect>()
            {
                new MrLightRgbEffect() { Guid = MrLightRgbSettings.DefaultKey, Name = MrLightRgbSettings.DefaultKey }
            };
            if (GlobalSettings == null)
                return defList;

            List<MrLightRgbEffect> deviceSourceEffects;
            if (GlobalSettings.GetDeviceSourceEffects(Id, out deviceSourceEffects))
                return deviceSourceEffects;

            return defList;
        }
    }
}
