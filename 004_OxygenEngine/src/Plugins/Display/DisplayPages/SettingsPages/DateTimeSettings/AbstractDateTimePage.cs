/*
 * Gives derived pages a clock that updates once a second. The first Refresh starts a one-second
 * timer whose ticks call RefreshTime, which writes the mixer's current date and time to lblDate
 * and lblTime; Dispose stops and drops the timer. timerLock keeps Refresh and Dispose from racing
 * over the timer.
 */
using System.Globalization;
using System.Timers;
using Newtonsoft.Json.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.DateTimeSettings
{
    /// <summary>
    /// Base of the date, time, time zone and NTP pages: while the page shows, the mixer's current date and time
    /// are sent to the display every second (RefreshTime).
    /// </summary>
    public abstract class AbstractDateTimePage : AbstractFourSlottedMenuPage
    {
        #region Fields

        private readonly object timerLock = new object();
        private Timer timerTime;

        #endregion

        #region Overrides

        public override void Refresh()
        {
            base.Refresh();

            lock (this.timerLock)
            {
                // Later refreshes keep the running timer, so a page has at most one. After Dispose
                // the field is null, so a new Refresh starts another timer.
                if (this.timerTime != null)
                    return;

                // System.Timers.Timer repeats by default and raises Elapsed on a thread-pool
                // thread, not on the caller's thread.
                this.timerTime = new Timer(1000);
                this.timerTime.Elapsed += this.TimerTime_Elapsed;
                this.timerTime.Start();
            }
        }

        public override void Dispose()
        {
            lock (this.timerLock)
            {
                if (this.timerTime != null)
                {
                    this.timerTime.Stop();
                    this.timerTime.Elapsed -= this.TimerTime_Elapsed;
                    this.timerTime.Dispose();
                    this.timerTime = null;
                }
            }

            base.Dispose();
        }

        #endregion

        #region Public methods

        /// <summary>Sends the mixer's current date and time to the page.</summary>
        public virtual void RefreshTime()
        {
            // Returns without sending anything until the observer, the mixer and its date settings
            // are all set, so early ticks do nothing.
            if (this.DisplayObserver == null || this.Mixer == null || this.Mixer.DateTimeSettings == null)
                return;

            var now = this.Mixer.DateTimeSettings.CurrentTime;
            JArray update = new JArray();
            // The invariant culture keeps the digits fixed, with the day first in the date and a
            // 24-hour time such as 14:07:09.
            update.Add(DisplayHelper.GetPropertyUpdate("lblDate", "textPrimary", now.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)));
            update.Add(DisplayHelper.GetPropertyUpdate("lblTime", "textPrimary", now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)));
            this.DisplayObserver.PageUpdateRequest(update);
        }

        #endregion

        #region Private methods

        private void TimerTime_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.RefreshTime();
        }

        #endregion
    }
}
