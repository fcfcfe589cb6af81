using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using OxygenControlsLibrary.Controls;

namespace OxygenRemoter.Controls
{
    /// <summary>
    /// Clock of the mixer: shows the date and time last read from the mixer (MixerDateTime),
    /// advanced every second by the local clock, with the mixer's time zone and NTP setting.
    /// </summary>
    public class TimeZoneClock : DigitalDateTimeClock
    {
        #region Fields

        private readonly Timer tick = new Timer();
        private readonly Stopwatch sinceSet = new Stopwatch();
        private DateTime mixerDateTime = DateTime.MinValue;

        #endregion Fields

        #region Properties

        [Category("Clock")]
        public string TimeZone { get; set; } = string.Empty;

        [Category("Clock")]
        public bool NTPEnable { get; set; }

        [Browsable(false)]
        public DateTime MixerDateTime
        {
            get { return mixerDateTime; }
            set
            {
                mixerDateTime = value;
                sinceSet.Restart();
                this.Datetime = value;
            }
        }

        #endregion Properties

        #region Constructors

        public TimeZoneClock()
        {
            MixerDateTime = DateTime.Now;
            tick.Interval = 1000;
            tick.Tick += (s, e) => this.Datetime = mixerDateTime.Add(sinceSet.Elapsed);
            tick.Start();
        }

        #endregion Constructors

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing) tick.Dispose();
            base.Dispose(disposing);
        }

        #endregion Methods
    }
}
