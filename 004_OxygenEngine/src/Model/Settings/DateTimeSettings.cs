/*
 * Date and time settings: clock source (RTC or NTP, with the NTP server), time zone and the date /
 * time formats shown on the displays. Changes are applied through the time synchronizer and the
 * engine, and shown on the surfaces.
 */
using GalvoRo.Timing;
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace OxygenEngine.Model.Settings
{
    public class DateTimeSettings
    {
        #region members

        /// <summary>
        /// Invariant 24-hour text layout used by the CurrentTimeSet getter; the setter parses with
        /// the same culture but does not require this exact layout.
        /// </summary>
        private const string CurrentTimeFormat = "yyyy-MM-dd HH:mm:ss";

        private bool ntpEnable;
        private DateTimeSettingsNTPServer ntpServer = DateTimeSettingsNTPServer.ntp1_inrim_it;
        private string ntpAddress = "127.0.0.1";
        private int timeZone;
        private DateFormat dateFormat = DateFormat.dd_mm_yyyy;
        private TimeFormat timeFormat = TimeFormat.h24;

        #endregion

        public DateTimeSettings()
        {
            // Starts in RTC mode with a synchronizer built over the shared time zone list, so the
            // setters below reach a synchronizer unless Synchronizer is later set to null.
            this.Synchronizer = new TimeSynchronizerRTC(this.TimeZones);
        }

        #region properties

        [JsonIgnore]
        [Browsable(false)]
        public AbstractTimeSynchronizer Synchronizer { get; set; }

        [JsonIgnore]
        [Browsable(false)]
        public List<TimeZoneEntry> TimeZones
        {
            // Shared static list; TimeZone stores an index into it.
            get { return TimeZoneHelper.timeZones; }
        }

        [JsonIgnore]
        [Browsable(false)]
        public DateTime CurrentTime
        {
            // Read from the local machine clock, not from the synchronizer.
            get { return DateTime.Now; }
        }

        /// <summary>
        /// Current time as text; setting it sets the clock
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public string CurrentTimeSet
        {
            get { return this.CurrentTime.ToString(CurrentTimeFormat, CultureInfo.InvariantCulture); }
            set
            {
                DateTime time;
                // Text that does not parse is dropped silently, and neither the clock nor the
                // engine is touched.
                if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    return;

                // The synchronizer is set first, then the engine; each step is skipped when its
                // target is missing.
                if (this.Synchronizer != null)
                    this.Synchronizer.SetTime(time);

                IOxygenEngine engine = AbstractEngine.Instance as IOxygenEngine;
                if (engine != null)
                    engine.SetDateTimeValue(time);
            }
        }

        [DisplayName("NTP")]
        public bool NTPEnable
        {
            get { return this.ntpEnable; }
            set
            {
                this.ntpEnable = value;
                // The flag alone picks the sync mode: true gives NTP, false falls back to RTC.
                if (this.Synchronizer != null)
                    this.Synchronizer.SyncMode = value ? TimeSyncMode.ntp : TimeSyncMode.rtc;

                IOxygenEngine engine = AbstractEngine.Instance as IOxygenEngine;
                // The engine is not told while settings are being deserialized, but the surfaces
                // on the next step are told in every case.
                if (engine != null && !AbstractEngine.Deserializing)
                    engine.SetDateTimeNTP(value);

                SurfaceManager.Instance.InvokeMethod("SetDateTimeNTP", value);
            }
        }

        [DisplayName("NTP server")]
        [TypeConverter(typeof(EnumDescConverter))]
        public DateTimeSettingsNTPServer NTPServer
        {
            get { return this.ntpServer; }
            set
            {
                this.ntpServer = value;
                // Pushes the address on every set, even when the server value did not change.
                this.ApplyNtpAddress();
            }
        }

        /// <summary>
        /// Address of the NTP server used when the server is chosen by IP
        /// </summary>
        [DisplayName("NTP address")]
        public string NTPAddress
        {
            get { return this.ntpAddress; }
            set
            {
                // Null is stored as an empty string; the typed address only reaches the
                // synchronizer while NTPServer selects the IP entry.
                this.ntpAddress = value ?? string.Empty;
                this.ApplyNtpAddress();
            }
        }

        [DisplayName("Time zone")]
        public int TimeZone
        {
            get { return this.timeZone; }
            set
            {
                // The value is an index into TimeZones; out of range values are ignored and the
                // old zone is kept, e.g. with 10 entries, both 10 and -1 leave TimeZone as it was.
                if (this.TimeZones == null || value < 0 || value >= this.TimeZones.Count)
                    return;

                this.timeZone = value;
                // During deserialization only the index is stored and the synchronizer is not
                // told.
                if (this.Synchronizer != null && !AbstractEngine.Deserializing)
                    this.Synchronizer.SetTimeZone(value);
            }
        }

        [DisplayName("Date format")]
        [TypeConverter(typeof(EnumDescConverter))]
        public DateFormat DateFormat
        {
            get { return this.dateFormat; }
            set
            {
                this.dateFormat = value;
                // Every set is pushed to the surfaces, even an unchanged value.
                SurfaceManager.Instance.InvokeMethod("SetDateTimeDateFormat", value);
            }
        }

        [DisplayName("Time format")]
        [TypeConverter(typeof(EnumDescConverter))]
        public TimeFormat TimeFormat
        {
            get { return this.timeFormat; }
            set
            {
                this.timeFormat = value;
                SurfaceManager.Instance.InvokeMethod("SetDateTimeTimeFormat", value);
            }
        }

        #endregion

        #region methods

        private void ApplyNtpAddress()
        {
            // Nothing is pushed while deserializing or when there is no synchronizer.
            if (this.Synchronizer == null || AbstractEngine.Deserializing)
                return;

            // The IP entry sends the typed address; any other entry sends the description text of
            // its enum value instead.
            string address = this.ntpServer == DateTimeSettingsNTPServer.ip_ntp_server ? this.ntpAddress : EnumHelper.GetDescription(this.ntpServer);
            this.Synchronizer.SetNtpAddress(address);
        }

        /// <summary>
        /// Pushes the NTP flag and both formats to one surface; time zone and clock are not sent.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            SurfaceManager.Instance.InvokeMethod(surface, "SetDateTimeNTP", this.ntpEnable);
            SurfaceManager.Instance.InvokeMethod(surface, "SetDateTimeDateFormat", this.dateFormat);
            SurfaceManager.Instance.InvokeMethod(surface, "SetDateTimeTimeFormat", this.timeFormat);
        }

        public void CopyFrom(DateTimeSettings settings)
        {
            if (settings == null)
                return;

            // The address goes straight into the field first so that the NTPServer setter on the
            // next line pushes the copied address rather than the old one; the setters that follow
            // also notify the synchronizer, engine and surfaces.
            this.ntpAddress = settings.NTPAddress;
            this.NTPServer = settings.NTPServer;
            this.NTPEnable = settings.NTPEnable;
            this.TimeZone = settings.TimeZone;
            this.DateFormat = settings.DateFormat;
            this.TimeFormat = settings.TimeFormat;
        }

        public void Dispose()
        {
            // Releases the synchronizer; the owner of these settings has to call this.
            if (this.Synchronizer != null)
                this.Synchronizer.Dispose();
        }

        #endregion
    }
}
