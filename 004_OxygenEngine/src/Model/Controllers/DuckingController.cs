/*
 * Applies ducking across the mixer's sources on a 100 ms timer. Each tick recomputes every
 * source's status from its master mode, on-air state and post-gain level. It then ramps one shared
 * ducking gain toward the configured ducking value while any master is active, and back toward 0
 * otherwise. That gain is applied to every slave-enabled source. Initialize must supply the mixer,
 * since it also starts the timer.
 */
using GalvoRo;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using System;
using System.Timers;

namespace OxygenEngine.Model.Controllers
{
    public class DuckingController
    {
        Timer timerDucking;
        Mixer mixer;
        DuckingGlobalSettings duckingSettings;
        DateTime dtLastEvaluation = DateTime.MinValue;
        /// <summary>
        /// Set by ResetTimes. The next tick only re-stamps dtLastEvaluation, so time spent since
        /// the last evaluation is not applied as one large ramp step.
        /// </summary>
        bool resettingTimes = false;
        /// <summary>
        /// Shared ducking gain, 0 when nothing is ducked. Attack moves it toward DuckingValue and
        /// release moves it toward 0.
        /// </summary>
        double lastAppliedValue = 0;
        /// <summary>
        /// Timer ticks can overlap on pool threads. This flag, guarded by the lock, makes a tick
        /// that starts during another one return at once.
        /// </summary>
        bool evaluating = false;
        readonly object evaluatingLock = new object();

        public DuckingController(DuckingGlobalSettings duckingSettings)
        {
            this.duckingSettings = duckingSettings;
            timerDucking = new Timer();
            timerDucking.Elapsed += TimerDucking_Elapsed;
            timerDucking.Interval = 100;
        }

        public void Initialize(Mixer mixer)
        {
            this.mixer = mixer;
            timerDucking.Enabled = true;
        }

        public void ResetTimes()
        {
            resettingTimes = true;
        }

        public void Dispose()
        {
            timerDucking.Enabled = false;
            timerDucking.Elapsed -= TimerDucking_Elapsed;
            timerDucking.Dispose();
        }

        private void TimerDucking_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (evaluatingLock)
            {
                if (evaluating) return;
                evaluating = true;
            }
            try
            {

            //get duck settings
            DuckingGlobalSettings duckingSettings = null;

            bool anyMasterActive = false;
            foreach (Source s in mixer.Sources)
            {
                s.EvaluatePeakLevel(this.duckingSettings);
                DuckingStatus status = GetSourceStatus(s);
                // A master that has dropped below threshold keeps showing as active while gain is
                // still applied. Only the level-based status sets anyMasterActive.
                if (status == DuckingStatus.ducking_master_enable && lastAppliedValue != 0) s.DuckingSettings.Status = DuckingStatus.ducking_master_active;
                else s.DuckingSettings.Status = status;

                if (status == DuckingStatus.ducking_master_active) anyMasterActive = true;

                duckingSettings = s.DuckingSettings.GlobalSettings;
            }

            if (!resettingTimes)
            {
                if (duckingSettings != null)
                {
                    // The first tick measures from DateTime.MinValue, so the ramp jumps straight
                    // to its bound. Example: with AttackSpeed -40, DuckingValue -20 and 0.1 s per
                    // tick, the gain moves -4 per tick, reaches -20 after five ticks and holds
                    // there.
                    double elapsedSeconds = (MonotonicClock.UtcNow - dtLastEvaluation).TotalSeconds;
                    if (anyMasterActive)
                    {
                        lastAppliedValue += duckingSettings.AttackSpeed.SavedValue * elapsedSeconds;
                        if (lastAppliedValue < duckingSettings.DuckingValue.SavedValue)
                            lastAppliedValue = duckingSettings.DuckingValue.SavedValue;
                    }
                    else
                    {
                        lastAppliedValue += duckingSettings.ReleaseSpeed.SavedValue * elapsedSeconds;
                        if (lastAppliedValue > 0)
                            lastAppliedValue = 0;
                    }

                    //evaluar el valor a elevar los gains de los sources que estan en idle dependiendo de setting
                    foreach (Source s in mixer.Sources)
                        DuckSlaveSource(s, lastAppliedValue);
                }
            }
            else resettingTimes = false;
            dtLastEvaluation = MonotonicClock.UtcNow;
            }
            finally
            {
                lock (evaluatingLock)
                {
                    evaluating = false;
                }
            }
        }

        /// <summary>
        /// Starts from the stored status. Master mode off gives idle and on gives master enable;
        /// on_f1 returns idle at once for an idle source and gives master enable otherwise. A
        /// source that is off air, idle or already ducked as a slave returns at that point.
        /// Otherwise, a post-gain level at or above the threshold makes it master active.
        /// </summary>
        DuckingStatus GetSourceStatus(Source s)
        {
            DuckingStatus returnStatus = DuckingStatus.idle;
            if (s == null) return returnStatus;
            if (s.DuckingSettings == null) return returnStatus;
            if (s.DuckingSettings.GlobalSettings == null) return returnStatus;
            returnStatus = s.DuckingSettings.Status;

            //Master Mode
            if (s.DuckingSettings.MasterMode == DuckingMasterModeValue.off) returnStatus = DuckingStatus.idle;
            else if (s.DuckingSettings.MasterMode == DuckingMasterModeValue.on) returnStatus = DuckingStatus.ducking_master_enable;
            else if (s.DuckingSettings.MasterMode == DuckingMasterModeValue.on_f1)
            {
                if (s.DuckingSettings.Status == DuckingStatus.idle) return returnStatus;
                returnStatus = DuckingStatus.ducking_master_enable;
            }

            if (!s.OnAir) return returnStatus;
            if (returnStatus == DuckingStatus.idle) return returnStatus;
            if (returnStatus == DuckingStatus.ducking_slave_active) return returnStatus;

            if ((s.VuMeterPostGain.LevelLR >= s.DuckingSettings.GlobalSettings.Threshold.SavedValue))
                returnStatus = DuckingStatus.ducking_master_active;
            return returnStatus;
        }

        void DuckSlaveSource(Source s, double applyValue)
        {
            // Slave mode off clears the gain but leaves the status as the status loop set it.
            if (s.DuckingSettings.SlaveMode == DuckingSlaveModeValue.off)
            {
                s.GainDuckingValue = 0;
                return;
            }

            s.GainDuckingValue = applyValue;
            if (applyValue != 0) s.DuckingSettings.Status = DuckingStatus.ducking_slave_active;
            else s.DuckingSettings.Status = DuckingStatus.idle;
        }
    }
}
