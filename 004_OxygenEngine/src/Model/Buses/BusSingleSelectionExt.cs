/*
 * Single-selection bus whose own post-gain VuMeter mirrors the post-gain meter of the selected
 * source, by subscribing to its level events when the selection is attached.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Model.Buses
{
    public class BusSingleSelectionExt : BusSingleSelection, IMultifunctionVuMeterMixerEntity, IVuMeteredMixerEntity
    {
        public BusSingleSelectionExt(string name) : base(name)
        {
        }

        #region IVumeterEntity
        protected override void EvaluateSelectionChange(bool assign)
        {
            // The base wiring runs first; sources that are not IVuMeteredMixerEntity, or that lack
            // a post-gain meter, are skipped.
            base.EvaluateSelectionChange(assign);

            if ((selectedSource as IVuMeteredMixerEntity) is IVuMeteredMixerEntity selectedMetered
                && selectedMetered.VuMeterPostGain != null)
            {
                if (assign)
                    selectedMetered.VuMeterPostGain.VuMeterLevelChange += BusSingleSelectionExt_VuMeterLevelChange;
                else
                {
                    selectedMetered.VuMeterPostGain.VuMeterLevelChange -= BusSingleSelectionExt_VuMeterLevelChange;
                    // On detach the meter is reset to EngineHelper.MutedBLevel on both channels,
                    // rather than keeping the last level received.
                    RefreshVuMeter(null, EngineHelper.MutedBLevel, EngineHelper.MutedBLevel);
                }
            }
        }

        private void BusSingleSelectionExt_VuMeterLevelChange(VuMeter sender, ISurface surface, double valueL, double valueR, bool forceRefresh)
        {
            RefreshVuMeter(surface, valueL, valueR);
        }

        private void RefreshVuMeter(ISurface surface, double valueL, double valueR)
        {
            // Levels are set before Refresh; surface is null for the reset.
            VuMeterPostGain.LevelL = valueL;
            VuMeterPostGain.LevelR = valueR;
            VuMeterPostGain.Refresh(surface, false);
        }
        #endregion
    }
}
