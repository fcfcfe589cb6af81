/*
 * Monitoring bus that routes at most one of its selectable inputs, giving the chosen input the bus
 * gain and every other engine source the muted level. Setting SelectedSource, SelectedSource_guid,
 * GainValue or Mute runs EvaluateState, which computes a gain for each entry of
 * selectableEngineSources and hands it to SetEngineGain, where gainCache drops repeats before the
 * engine is called. When the selection is another BusSingleSelection added as a mirror source,
 * this bus follows that bus's selected input and applied gain and subscribes to its InputChanged
 * and GainChanged events. Each change is also sent to control surfaces through SurfaceManager.
 */
using GalvoRo;
using Newtonsoft.Json;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Attributes;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model
{
    public class BusSingleSelection : AbstractMixerEntity, IBus, IBusInputEntity
    {
        protected IBusInputEntity selectedSource;
        private bool mute;
        /// <summary>
        /// Last gain sent to the engine for each input; it suppresses repeated calls and backs
        /// EngineGainApplied.
        /// </summary>
        private Dictionary<IBusInputEntity, double> gainCache = new Dictionary<IBusInputEntity, double>();
        /// <summary>
        /// Every candidate offered for selection, with no duplicates.
        /// </summary>
        private List<IBusInputEntity> selectableSources;
        /// <summary>
        /// Candidates added as mirrors; when one of them is the selection, EvaluateState follows it
        /// instead of using it directly.
        /// </summary>
        private List<IBusInputEntity> selectableSourcesByEvent;
        /// <summary>
        /// Inputs whose engine gain this bus sets; a mirrored bus contributes its own selectable
        /// sources here rather than itself.
        /// </summary>
        private List<IBusInputEntity> selectableEngineSources = new List<IBusInputEntity>();
        /// <summary>
        /// Guid of the selection, empty when there is none; it can also hold a Guid that matched no
        /// source.
        /// </summary>
        private string ssGuid = string.Empty;

        /// <summary>
        /// Raised twice per selection change, once before and once after the new source is stored.
        /// </summary>
        public event InputChangeDelegate InputChanged;
        public event InputChangeDelegate GainChanged;

        /// <summary>
        /// The name also serves as the Guid.
        /// </summary>
        public BusSingleSelection(string name)
        {
            this.name = name;
            this.guid = name;
            selectableSources = new List<IBusInputEntity>();
            SelectableSourcesDesc = new List<KeyValuePair<string, string>>();
            selectableSourcesByEvent = new List<IBusInputEntity>();
            // Gain runs from -80 to 19 dB in 1 dB steps; surfaces receive it shifted by 80, so in
            // the range 0 to 99.
            Gain = new RangeValue {MinValue = -80, MaxValue = 19, Step = 1};
            VuMeterPostGain = new VuMeter {Enable = true, Name = this.name};
            VuMeterPreGain = new VuMeter {Enable = false, Name = this.name};
        }

        /// <summary>
        /// Guid-to-display pairs read by BusSingleSelectedSourceConverter and rebuilt only by
        /// RefreshSelectableSources.
        /// </summary>
        [Browsable(false)] public List<KeyValuePair<string, string>> SelectableSourcesDesc { get; set; }

        [JsonIgnore]
        [WcfIgnore]
        public IEnumerable<IBusInputEntity> SelectableSources
        {
            get { return selectableSources; }
        }

        [JsonIgnore]
        [WcfIgnore]
        public IEnumerable<IBusInputEntity> SelectableSourcesByEvent
        {
            get { return selectableSourcesByEvent; }
        }


        [WcfIgnore]
        [JsonIgnore]
        public VuMeter VuMeterPostGain { get; private set; }

        [WcfIgnore]
        [JsonIgnore]
        public VuMeter VuMeterPreGain { get; private set; }

        [DisplayName("Source")]
        [TypeConverter(typeof(BusSingleSelectedSourceConverter))]
        [RefreshRangeValuesOnReinit]
        public virtual string SelectedSource_guid
        {
            get { return ssGuid; }
            set
            {
                // The text is stored first, so a Guid with no matching source is kept while
                // SelectedSource stays unchanged; the first match wins.
                if (ssGuid == value) return;
                ssGuid = value;
                if (SelectableSources == null) return;
                foreach (var item in SelectableSources)
                {
                    if (!item.Guid.Equals(ssGuid))
                        continue;
                    SelectedSource = item;
                    break;
                }
            }
        }

        [JsonIgnore]
        public IBusInputEntity SelectedSource
        {
            get { return selectedSource; }
            set
            {
                // re-assigning the same source is accepted only while loading
                if (selectedSource == value && AbstractEngine.InstanceStateLoaded)
                    return;
                // The old source's handlers are detached before the field is overwritten, and the
                // new source's handlers are attached after it, so subscriptions follow the
                // selection.
                EvaluateSelectionChange(false);
                selectedSource = value;
                if (selectedSource != null)
                    ssGuid = selectedSource.Guid;
                else
                    ssGuid = string.Empty;
                // Gains are recomputed before InputChanged fires the second time.
                EvaluateState();
                EvaluateSelectionChange(true);

                SurfaceManager.Instance.InvokeMethod("SetMonitoringInput", this, selectedSource);
            }
        }

        [WcfIgnore] public RangeValue Gain { get; set; }

        public virtual bool Mute
        {
            get { return mute; }
            set
            {
                if (mute == value && AbstractEngine.InstanceStateLoaded)
                    return;
                mute = value;
                EvaluateState();
                // GainChanged lets a bus that mirrors this one re-evaluate with the new mute
                // state.
                FireGainChangeEvent();
                SurfaceManager.Instance.InvokeMethod("SetMonitoringMute", this, mute);
                // Unmuting also resends the volume as (int)GainValue + 80; muting sends only the
                // mute flag.
                if (!mute)
                    SurfaceManager.Instance.InvokeMethod("SetMonitoringVolume", this, (int)GainValue + 80);
            }
        }

        [JsonIgnore]
        [TypeConverter(typeof(BusSingleSelectionGainConverter))]
        [DisplayName("Gain (dB)")]
        public virtual double GainValue
        {
            get { return Gain.SavedValue; }
            set
            {
                if (Gain.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;
                Gain.SavedValue = value;
                EvaluateState();
                FireGainChangeEvent();
                // The cast truncates toward zero before the shift: -6.5 dB becomes -6 and is sent
                // as 74.
                SurfaceManager.Instance.InvokeMethod("SetMonitoringVolume", this, (int)GainValue + 80);
            }
        }


        [JsonIgnore]
        [WcfIgnore]
        public double EngineGainApplied
        {
            // Reports what the engine last received for the selected input, or the muted level
            // when nothing is selected or no gain has been sent for it; mirroring buses read this
            // as their gain.
            get
            {
                if (this.selectedSource == null) return EngineHelper.MutedBLevel;
                if (!this.gainCache.ContainsKey(this.selectedSource)) return EngineHelper.MutedBLevel;
                return this.gainCache[this.selectedSource];
            }
        }

        public void AddSelectableSource(IBusInputEntity entity)
        {
            AddSelectableSource(entity, false);
        }

        /// <summary>
        /// With mirrorSource, the entity is also listed in selectableSourcesByEvent. If it is a
        /// BusSingleSelection, its selectable sources as they stand at this call are driven instead
        /// of the bus itself. A mirrored entity of another type adds no engine source.
        /// </summary>
        public void AddSelectableSource(IBusInputEntity entity, bool mirrorSource)
        {
            if (entity == null) return;
            if (!selectableSources.Contains(entity))
                selectableSources.Add(entity);
            if (mirrorSource)
            {
                if (!selectableSourcesByEvent.Contains(entity))
                    selectableSourcesByEvent.Add(entity);
                var sss = entity as BusSingleSelection;
                if (sss == null) return;
                foreach (var item in sss.SelectableSources)
                {
                    if (!selectableEngineSources.Contains(item))
                        selectableEngineSources.Add(item);
                }
            }
            else
            {
                if (!selectableEngineSources.Contains(entity))
                    selectableEngineSources.Add(entity);
            }
        }

        /// <summary>
        /// Removes the entity from all three lists; the current selection and its cached gain are
        /// left untouched.
        /// </summary>
        public void RemoveSelectableSource(IBusInputEntity entity)
        {
            if (selectableSources.Contains(entity))
                selectableSources.Remove(entity);
            if (selectableSourcesByEvent.Contains(entity))
                selectableSourcesByEvent.Remove(entity);
            if (selectableEngineSources.Contains(entity))
                selectableEngineSources.Remove(entity);
        }

        /// <summary>
        /// Pushes mute, volume and input to one surface; unlike the setters, this sends the volume
        /// even while muted.
        /// </summary>
        public virtual void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetMonitoringMute", this, mute);
            SurfaceManager.Instance.InvokeMethod(surface, "SetMonitoringVolume", this, (int)GainValue + 80);
            SurfaceManager.Instance.InvokeMethod(surface, "SetMonitoringInput", this, SelectedSource);
        }

        /// <summary>
        /// After clearing, the next EvaluateState resends every gain, and EngineGainApplied reports
        /// the muted level until then.
        /// </summary>
        public void ClearCache()
        {
            gainCache.Clear();
        }

        /// <summary>
        /// Sources of type Source are described by DisplayName, and all others by Name.
        /// </summary>
        public void RefreshSelectableSources()
        {
            SelectableSourcesDesc.Clear();
            foreach (var entity in SelectableSources)
            {
                var id = entity.Guid;
                var desc = entity.Name;
                var s = entity as Source;
                if (s != null) desc = s.DisplayName;
                SelectableSourcesDesc.Add(new KeyValuePair<string, string>(id, desc));
            }
        }

        /// <summary>
        /// The selection is resolved by Guid among this bus's own sources before gain and mute are
        /// applied, and each of those reruns EvaluateState. An unmatched Guid keeps the current
        /// selection. Only the post-gain meter's Enable flag is copied.
        /// </summary>
        public void CopyFrom(BusSingleSelection settingsBus)
        {
            if (settingsBus == null) return;
            IBusInputEntity selected = null;
            if (settingsBus.SelectedSource_guid != null)
                selected = SelectableSources
                    .Where(s => s.Guid.Equals(settingsBus.SelectedSource_guid))
                    .FirstOrDefault();
            GainValue = settingsBus.GainValue;
            Mute = settingsBus.Mute;
            if (selected != null)
                SelectedSource = selected;
            if (settingsBus.VuMeterPostGain != null)
                VuMeterPostGain.Enable = settingsBus.VuMeterPostGain.Enable;
            RefreshSelectableSources();
        }

        /// <summary>
        /// Returns true only when the selection Guid, gain, mute and post-gain meter Enable all
        /// match; an empty Guid in settingsBus requires that nothing is selected here.
        /// </summary>
        public virtual bool CompareTo(BusSingleSelection settingsBus)
        {
            if (settingsBus == null) return false;
            if (!string.IsNullOrEmpty(settingsBus.SelectedSource_guid))
            {
                if (SelectedSource == null) return false;
                if (!settingsBus.SelectedSource_guid.Equals(SelectedSource.Guid)) return false;
            }
            else
            {
                if (SelectedSource != null) return false;
            }

            if (settingsBus.GainValue != GainValue) return false;
            if (settingsBus.Mute != Mute) return false;

            if (settingsBus.VuMeterPostGain != null)
            {
                if (VuMeterPostGain == null) return false;
                if (settingsBus.VuMeterPostGain.Enable != VuMeterPostGain.Enable) return false;
            }
            else
            {
                if (VuMeterPostGain != null) return false;
            }

            return true;
        }

        /// <summary>
        /// Example: engine sources A, B and C with B selected, gain -10 and not muted. B is set to
        /// -10 first, then A and C are set to the muted level. A mirrored bus is replaced by its
        /// own selection and its cached applied gain.
        /// </summary>
        protected void EvaluateState()
        {
            var applyMute = new List<IBusInputEntity>();
            var input = SelectedSource;
            var gain = GainValue;
            var selBus = input as BusSingleSelection;
            if (selBus != null && selectableSourcesByEvent.Contains(selBus))
            {
                input = selBus.SelectedSource;
                gain = selBus.EngineGainApplied;
            }
            foreach (var child in selectableEngineSources)
            {
                var gainApplied = EngineHelper.MutedBLevel;
                if (child == input && !Mute)
                    gainApplied = gain;
                // A gain equal to the muted level is queued with the muted sources, so all muting
                // happens after every live gain has been applied.
                if (gainApplied == EngineHelper.MutedBLevel)
                    applyMute.Add(child);
                else
                    SetEngineGain(child, gainApplied);
            }
            foreach (var item in applyMute)
                SetEngineGain(item, EngineHelper.MutedBLevel);
        }

        protected virtual void SetEngineGain(IBusInputEntity input, double gain)
        {
            double cached;
            // Only changed gains reach the engine; the cache is written even when no engine
            // instance exists.
            if (gainCache.TryGetValue(input, out cached) && cached == gain)
                return;
            gainCache[input] = gain;
            if (AbstractEngine.Instance != null)
                AbstractEngine.Instance.SetBusGainSingleSel(this, input, gain);
        }

        protected void FireGainChangeEvent()
        {
            GainChanged?.Invoke();
        }

        private void SelBus_InputChanged()
        {
            EvaluateState();
        }

        /// <summary>
        /// InputChanged fires on every call; handlers are moved only when the current selection is
        /// a BusSingleSelection in selectableSourcesByEvent.
        /// </summary>
        protected virtual void EvaluateSelectionChange(bool assign)
        {
            InputChanged?.Invoke();
            if (selectableSourcesByEvent.Contains(SelectedSource))
            {
                var sbus = selectedSource as BusSingleSelection;
                if (sbus == null) return;
                if (assign)
                {
                    sbus.InputChanged += SelBus_InputChanged;
                    sbus.GainChanged += SelBus_InputChanged;
                }
                else
                {
                    sbus.InputChanged -= SelBus_InputChanged;
                    sbus.GainChanged -= SelBus_InputChanged;
                }
            }
        }
    }
}
