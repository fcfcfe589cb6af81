/*
 * Tracks left and right level readings for one meter and passes them on to surfaces and listeners.
 * The level setters only store a changed value and mark a refresh as pending; Refresh later sends
 * both levels through SurfaceManager and raises VuMeterLevelChange, either when something changed
 * or when forced. Switching the meter off mutes both levels and sends them at once.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;

namespace OxygenEngine.Model
{
    public class VuMeter : AbstractMixerEntity
    {
        private bool enable = false;
        private double levelL = EngineHelper.MutedBLevel;
        private double levelR = EngineHelper.MutedBLevel;
        private bool refreshPending = false;


        public event VuMeterLevelChangeEventHandler VuMeterLevelChange;


        public VuMeter()
        {
            EngineIdL = -1;
            EngineIdR = -1;
        }


        public bool Enable
        {
            get { return enable; }
            set
            {
                // While InstanceStateLoaded is false, the assignment runs even for an unchanged
                // value, so the engine's sampling setup is still updated.
                if (enable == value && AbstractEngine.InstanceStateLoaded)
                    return;

                enable = value;

                if (AbstractEngine.Instance is IOxygenEngine)
                    (AbstractEngine.Instance as IOxygenEngine).UpdateVuMeterSignalsSamplingAndMode();

                if (!enable)
                {
                    levelL = EngineHelper.MutedBLevel;
                    levelR = EngineHelper.MutedBLevel;
                    // The muted levels are written to the fields directly, bypassing the setters,
                    // and sent forced through the no-surface call right away instead of waiting
                    // for Refresh.
                    UpdateLevels(null, true);
                }
            }
        }

        [JsonIgnore]
        public int EngineIdL { get; set; }
        [JsonIgnore]
        public int EngineIdR { get; set; }
        [JsonIgnore]
        public bool SourceSignalAttached { get; set; }
        [JsonIgnore]
        public double LevelL
        {
            get
            {
                return levelL;
            }
            set
            {
                if (levelL == value)
                    return;

                levelL = value;
                NotifyPropertyChanged("LevelL");

                refreshPending = true;
            }
        }

        [JsonIgnore]
        public double LevelR
        {
            get
            {
                return levelR;
            }
            set
            {
                if (levelR == value)
                    return;

                levelR = value;
                NotifyPropertyChanged("LevelR");

                refreshPending = true;
            }
        }

        [JsonIgnore]
        public double LevelLR
        {
            get
            {
                // Plain mean of the two dB values: -10 and -20 give -15.
                return (levelL + LevelR) / 2;
            }
        }

        public void Refresh(bool forceRefresh)
        {
            Refresh(null, forceRefresh);
        }

        public void Refresh(ISurface surface, bool forceRefresh)
        {
            // With nothing changed and no force, nothing is sent; a forced call resends the
            // current levels even if they are unchanged.
            if (!refreshPending && !forceRefresh)
                return;

            UpdateLevels(surface, forceRefresh);

            // Cleared after sending, so a level change that arrives later sets it again for the
            // next Refresh.
            refreshPending = false;
        }

        private void UpdateLevels(ISurface surface, bool forceRefresh)
        {
            if (surface == null)
                SurfaceManager.Instance.InvokeMethod("SetVuMeterLevels", this, levelL, levelR);
            else
                SurfaceManager.Instance.InvokeMethod(surface, "SetVuMeterLevels", this, levelL, levelR);

            if (VuMeterLevelChange != null)
            {
                VuMeterLevelChange(this, surface, levelL, levelR, forceRefresh);
            }
        }

        public delegate void VuMeterLevelChangeEventHandler(VuMeter sender, ISurface surface, double valueL, double valueR, bool forceRefresh);

    }
}
