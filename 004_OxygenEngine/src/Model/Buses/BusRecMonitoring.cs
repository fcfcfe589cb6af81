/*
 * BusRec that, besides the inherited sources, can take the source currently selected on one of
 * four monitoring buses. Setting RecMonitoringInputMode first detaches from the monitoring bus
 * being followed, then stores the mode and mirrors it into the inherited recInputMode. It then
 * re-runs EvaluateState and attaches again. SetSelectedGain is where a monitoring bus gets chosen
 * and its gain applied. selectedSourceByEvent links these steps: it names the bus whose input and
 * gain changes trigger EvaluateState.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenEngine.Model.Buses
{
    public class BusRecMonitoring : BusRec
    {
        protected BusRecMonitoringInputMode recMonitoringInputMode = BusRecMonitoringInputMode.pgm;

        /// <summary>
        /// Starts null, and is cleared whenever the base class handles the selection.
        /// </summary>
        private BusSingleSelection selectedSourceByEvent = null;

        public BusRecMonitoring(string name) : base(name)
        {

        }

        public override void CopyFrom(BusRec settingsBus)
        {
            if (settingsBus == null)
                return;

            GainValue = settingsBus.GainValue;

            // The wait is 300 times SystemHelper.LoadDelayMultiplier, truncated to int, e.g. a
            // multiplier of 1.5 gives 450.
            SystemHelper.Sleep((int)(300.0 * SystemHelper.LoadDelayMultiplier));

            // The source is copied only from another BusRecMonitoring; a plain BusRec contributes
            // its gain alone.
            if (settingsBus is BusRecMonitoring)
                RecMonitoringInputMode = (settingsBus as BusRecMonitoring).RecMonitoringInputMode;
        }

        public override bool CompareTo(BusRec bus)
        {
            if (bus == null)
                return false;

            // A plain BusRec that passes the base comparison counts as equal, because the mode is
            // compared only against another BusRecMonitoring.
            if (!base.CompareTo(bus))
                return false;

            if (bus is BusRecMonitoring && this.RecMonitoringInputMode != (bus as BusRecMonitoring).RecMonitoringInputMode)
                return false;

            return true;
        }

        /// <summary>
        /// All four must be assigned before GetSelectableEntities runs, or before SetSelectedGain
        /// meets a spk_cr, hdp_cr, spk_st or hdp_st mode, since they are read without null checks.
        /// </summary>
        [WcfIgnore]
        public BusMonitoring SpeakerControlRoom { get; set; }
        [WcfIgnore]
        public BusMonitoring HeadphoneControlRoom { get; set; }
        [WcfIgnore]
        public BusMonitoring SpeakerStudio { get; set; }
        [WcfIgnore]
        public BusMonitoring HeadphoneStudio { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public override BusRecInputMode RecInputMode { get; set; }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Source")]
        public virtual BusRecMonitoringInputMode RecMonitoringInputMode
        {
            get { return recMonitoringInputMode; }
            set
            {
                if (recMonitoringInputMode == value && AbstractEngine.InstanceStateLoaded)
                    return;
                // Detach first so the old monitoring bus stops calling EvaluateState; the attach
                // at the end uses selectedSourceByEvent as EvaluateState leaves it.
                EvaluateSelectionChange(false);
                recMonitoringInputMode = value;
                // Written to the field, not through the hidden RecInputMode property; values 7 to
                // 10 have no name in BusRecInputMode.
                recInputMode = (BusRecInputMode)recMonitoringInputMode;
                EvaluateState();
                EvaluateSelectionChange(true);
            }
        }

        protected override List<IBusInputEntity> GetSelectableEntities()
        {
            // Base entities come first, then the sources of each monitoring bus, with entities
            // already in the list skipped.
            List<IBusInputEntity> selectable = base.GetSelectableEntities();
            AddMonitoringSelectableInput(SpeakerControlRoom, selectable);
            AddMonitoringSelectableInput(HeadphoneControlRoom, selectable);
            AddMonitoringSelectableInput(SpeakerStudio, selectable);
            AddMonitoringSelectableInput(HeadphoneStudio, selectable);
            return selectable;
        }

        private void AddMonitoringSelectableInput(BusSingleSelection bus, List<IBusInputEntity> selectable)
        {
            foreach (IBusInputEntity entity in bus.SelectableSources)
            {
                if (selectable.Contains(entity)) continue;
                selectable.Add(entity);
            }
        }

        protected override bool SetSelectedGain(List<IBusInputEntity> muteEntities)
        {
            bool isMonitoringInput = true;
            // The base class gets the first chance; when it handles the mode, no monitoring bus is
            // followed.
            if (base.SetSelectedGain(muteEntities))
            {
                selectedSourceByEvent = null;
            }
            else if (recMonitoringInputMode == BusRecMonitoringInputMode.spk_cr)
            {
                selectedSourceByEvent = SpeakerControlRoom;
                // The monitoring bus's selected source is taken off the mute list. It gets that
                // bus's applied gain plus this bus's GainValue, e.g. 4 + (-2) = 2. The other three
                // branches do the same for their own bus.
                muteEntities.Remove(SpeakerControlRoom.SelectedSource);
                SetEngineGain(SpeakerControlRoom.SelectedSource, SpeakerControlRoom.EngineGainApplied + GainValue);
            }
            else if (recMonitoringInputMode == BusRecMonitoringInputMode.hdp_cr)
            {
                selectedSourceByEvent = HeadphoneControlRoom;
                muteEntities.Remove(HeadphoneControlRoom.SelectedSource);
                SetEngineGain(HeadphoneControlRoom.SelectedSource, HeadphoneControlRoom.EngineGainApplied + GainValue);
            }
            else if (recMonitoringInputMode == BusRecMonitoringInputMode.spk_st)
            {
                selectedSourceByEvent = SpeakerStudio;
                muteEntities.Remove(SpeakerStudio.SelectedSource);
                SetEngineGain(SpeakerStudio.SelectedSource, SpeakerStudio.EngineGainApplied + GainValue);
            }
            else if (recMonitoringInputMode == BusRecMonitoringInputMode.hdp_st)
            {
                selectedSourceByEvent = HeadphoneStudio;
                muteEntities.Remove(HeadphoneStudio.SelectedSource);
                SetEngineGain(HeadphoneStudio.SelectedSource, HeadphoneStudio.EngineGainApplied + GainValue);
            }
            else isMonitoringInput = false;
            return isMonitoringInput;
        }

        private void EvaluateSelectionChange(bool assign)
        {
            if (selectedSourceByEvent == null) return;
            if (assign)
            {
                selectedSourceByEvent.InputChanged += SelBus_InputChanged;
                selectedSourceByEvent.GainChanged += SelBus_InputChanged;
            }
            else
            {
                selectedSourceByEvent.InputChanged -= SelBus_InputChanged;
                selectedSourceByEvent.GainChanged -= SelBus_InputChanged;
            }
        }

        private void SelBus_InputChanged()
        {
            EvaluateState();
        }
    }
}
