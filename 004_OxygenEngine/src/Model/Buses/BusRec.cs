/*
 * Record bus: plays one input chosen by RecInputMode (PGM, SUB, AUX1, AUX2, the N-1 buses or the
 * tone generator) at the bus gain and mutes every other selectable input. Each gain is sent to the
 * engine only when it differs from the last one sent.
 */
using Newtonsoft.Json;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenProxy;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenEngine.Model.Buses
{
    /// <summary>
    /// Inputs are wired through the ignored properties below; every change to the source or gain
    /// runs EvaluateState, which sends gains through the per-input cache in SetEngineGain.
    /// </summary>
    [JsonConverter(typeof(JsonDeserializerHelper))]
    public class BusRec : AbstractMixerEntity, IBus, IBusInputEntity
    {
        #region members

        /// <summary>
        /// PGM is the source until RecInputMode is set.
        /// </summary>
        protected BusRecInputMode recInputMode = BusRecInputMode.pgm;

        /// <summary>
        /// Last gain sent to the engine for each input, muted level included; ClearCache empties it
        /// so the next EvaluateState resends everything.
        /// </summary>
        private Dictionary<IBusInputEntity, double> gainCache = new Dictionary<IBusInputEntity, double>();

        #endregion

        #region constructors

        public BusRec(string name)
        {
            this.name = name;
            this.guid = name;
            // Gain runs from -80 to 19 in steps of 1; GainValue reads and writes its SavedValue.
            this.Gain = new RangeValue { MinValue = -80, MaxValue = 19, Step = 1 };
        }

        #endregion

        #region properties

        [WcfIgnore]
        [JsonIgnore]
        public BusSimple PGM { get; set; }

        [WcfIgnore]
        [JsonIgnore]
        public BusSimple SUB { get; set; }

        [WcfIgnore]
        [JsonIgnore]
        public BusSimple AUX1 { get; set; }

        [WcfIgnore]
        [JsonIgnore]
        public BusSimple AUX2 { get; set; }

        [WcfIgnore]
        [JsonIgnore]
        public BusNMinusOne NMinusOne1 { get; set; }

        [WcfIgnore]
        [JsonIgnore]
        public BusNMinusOne NMinusOne2 { get; set; }

        [WcfIgnore]
        [JsonIgnore]
        public SourceToneGenerator Tone { get; set; }

        [WcfIgnore]
        public RangeValue Gain { get; set; }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Source")]
        public virtual BusRecInputMode RecInputMode
        {
            get { return this.recInputMode; }
            set
            {
                // An unchanged value is skipped only once the engine state is loaded; before that,
                // reassigning the same mode still re-evaluates and pushes the gains.
                if (this.recInputMode == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.recInputMode = value;
                this.EvaluateState();
            }
        }

        [JsonIgnore]
        [DisplayName("Gain (dB)")]
        [TypeConverter(typeof(BusRecGainConverter))]
        public virtual double GainValue
        {
            get { return this.Gain.SavedValue; }
            set
            {
                // Same rule as RecInputMode: before the state is loaded an equal value is still
                // applied.
                if (this.Gain.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.Gain.SavedValue = value;
                this.EvaluateState();
            }
        }

        #endregion

        #region methods

        public virtual void CopyFrom(BusRec settingsBus)
        {
            if (settingsBus == null)
                return;

            // Each setter runs EvaluateState, so a copy can make two passes; the gain cache lets
            // only the values that changed reach the engine.
            this.GainValue = settingsBus.GainValue;
            this.RecInputMode = settingsBus.RecInputMode;
        }

        public virtual bool CompareTo(BusRec bus)
        {
            if (bus == null)
                return false;

            return this.GainValue == bus.GainValue && this.RecInputMode == bus.RecInputMode;
        }

        /// <summary>
        /// After this, the next EvaluateState sends every gain again even if unchanged.
        /// </summary>
        public void ClearCache()
        {
            this.gainCache.Clear();
        }

        /// <summary>
        /// Send the bus gain to the selected input and mute the others
        /// </summary>
        public void EvaluateState()
        {
            // Starts with every wired input; SetSelectedGain removes the selected ones and
            // everything left is muted. Its return value is ignored, so for a mode it does not
            // handle all inputs end up muted.
            List<IBusInputEntity> muteEntities = this.GetSelectableEntities();
            this.SetSelectedGain(muteEntities);

            foreach (IBusInputEntity entity in muteEntities)
                this.SetEngineGain(entity, EngineHelper.MutedBLevel);
        }

        protected virtual List<IBusInputEntity> GetSelectableEntities()
        {
            List<IBusInputEntity> selectable = new List<IBusInputEntity>();
            // Null slots are skipped and a bus wired into two slots, e.g. as both PGM and SUB,
            // appears once, so it is muted or gained once.
            foreach (IBusInputEntity entity in new IBusInputEntity[] { this.PGM, this.SUB, this.AUX1, this.AUX2, this.NMinusOne1, this.NMinusOne2, this.Tone })
            {
                if (entity != null && !selectable.Contains(entity))
                    selectable.Add(entity);
            }
            return selectable;
        }

        /// <summary>
        /// Apply the gain to the input(s) of the current mode and take them out of the mute list
        /// </summary>
        /// <returns>False when the mode is not one of this bus' own inputs</returns>
        protected virtual bool SetSelectedGain(List<IBusInputEntity> muteEntities)
        {
            List<IBusInputEntity> selected = new List<IBusInputEntity>();
            switch (this.recInputMode)
            {
                case BusRecInputMode.pgm:
                    selected.Add(this.PGM);
                    break;
                case BusRecInputMode.sub:
                    selected.Add(this.SUB);
                    break;
                case BusRecInputMode.aux1:
                    selected.Add(this.AUX1);
                    break;
                case BusRecInputMode.aux2:
                    selected.Add(this.AUX2);
                    break;
                // Both N-1 modes select both N-1 buses, each at the bus gain.
                case BusRecInputMode.nMinusOne:
                case BusRecInputMode.nMinusTwo:
                    selected.Add(this.NMinusOne1);
                    selected.Add(this.NMinusOne2);
                    break;
                case BusRecInputMode.tone:
                    selected.Add(this.Tone);
                    break;
                default:
                    return false;
            }

            foreach (IBusInputEntity entity in selected)
            {
                // An unwired slot of the current mode is skipped, so that mode sends nothing.
                if (entity == null)
                    continue;

                muteEntities.Remove(entity);
                this.SetEngineGain(entity, this.GainValue);
            }
            return true;
        }

        protected virtual void SetEngineGain(IBusInputEntity input, double gain)
        {
            if (input == null)
                return;

            double cached;
            // E.g. after 0 dB has been sent to PGM, another EvaluateState with 0 dB sends nothing
            // for it.
            if (this.gainCache.TryGetValue(input, out cached) && cached == gain)
                return;

            // The cache is written before the engine check, so with no engine instance the value
            // still counts as sent and a later call with the same value does not send it.
            this.gainCache[input] = gain;
            if (AbstractEngine.Instance != null)
                AbstractEngine.Instance.SetBusGainSingleSel(this, input, gain);
        }

        #endregion
    }
}
