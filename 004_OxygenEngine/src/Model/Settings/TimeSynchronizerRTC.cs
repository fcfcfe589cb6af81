/*
 * Keeps the system clock and a hardware real-time clock in step, driven by a one-second timer that
 * StartSync enables. On the first tick, and after that once every rtcUpdateIntervalSec seconds,
 * the handler does one of two things: at power-on in rtc or ntp mode it loads system time from the
 * RTC, and on later ticks in ntp mode it writes the current UTC time back to the RTC. The RTC is
 * reached only through an external helper executable, launched once per date or time field, with
 * each launch reading or writing one value. SetNTPService only flags a request, which the next
 * tick carries out. Local/UTC conversions use the time zone selected in the base class.
 */
using GalvoRo;
using GalvoRo.Timing;
using GalvoRo.Linux;
using OxygenProxy;
using OxygenProxy.Logger;
using OxygenProxy.Common;
using OxygenProxy.Attributes;
using OxygenProxy.Models.Interfaces;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.TaltavioDSP;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Diagnostics;
using System.IO;

namespace OxygenEngine.Model.Settings
{
    public class TimeSynchronizerRTC : AbstractTimeSynchronizer
    {
        /// <summary>
        /// Ticks every 1000 ms once StartSync enables it. The handler itself limits the real sync
        /// work to once per rtcUpdateIntervalSec.
        /// </summary>
        private System.Timers.Timer _tmrTimeUpdate = new System.Timers.Timer(1000);

        /// <summary>
        /// True from construction until the first tick completes its sync branch. It forces that
        /// first tick to sync no matter how much time has passed.
        /// </summary>
        private bool initializing;

        /// <summary>
        /// Set by the SetNTPService override and consumed on the next timer tick, which runs the
        /// service script and clears the flag.
        /// </summary>
        private bool setNTPService;

        /// <summary>
        /// Prevents overlapping handler runs. System.Timers.Timer can raise Elapsed again on
        /// another thread while a slow tick is still working, and each helper launch can wait up to
        /// a second.
        /// </summary>
        private bool timerUpdateRunning = false;

        private readonly string rtcProcessPath = "/root/adauO3K/adau_fw_i2c";

        /// <summary>
        /// DateTime.MinValue also makes the first interval check true, in addition to initializing.
        /// </summary>
        private DateTime lastSyncTime = DateTime.MinValue;

        private int rtcUpdateIntervalSec = 3600;

        /// <summary>
        /// When true, SetSysTime and SetNTPService report success without touching the system.
        /// </summary>
        private bool debugFlag = false;

        public TimeSynchronizerRTC(List<TimeZoneEntry> timeZones) : base(timeZones)
        {
            _tmrTimeUpdate.Elapsed += _tmrTimeUpdate_Elapsed;

            initializing = true;
        }

        public override void StartSync()
        {
            // The base class's Started flag makes repeated calls do nothing, so the timer is
            // enabled only once.
            if (Started)
                return;

            base.StartSync();

            _tmrTimeUpdate.Enabled = true;
        }

        public override void Dispose()
        {
            base.Dispose();

            // The timer is disabled before it is disposed, then set to null so a second Dispose
            // skips this block.
            if (_tmrTimeUpdate != null)
            {
                _tmrTimeUpdate.Enabled = false;
                _tmrTimeUpdate.Dispose();
                _tmrTimeUpdate = null;
            }
        }

        /// <summary>
        /// System time is set first. The RTC is written only if that succeeded, and it receives the
        /// value converted to UTC using the selected zone.
        /// </summary>
        protected override bool SetTime(DateTime dateTime, bool setRTC)
        {
            if (!SetSysTime(dateTime))
                return false;

            if (setRTC)
                SetRTCTime(ConvertToUTC(dateTime));

            return true;
        }

        private bool SetSysTime(DateTime dateTime)
        {
            if (debugFlag)
                return true;

            EngineLogger.AddLog(ENUM_LogType.INFO, "Setting system time with value: " + dateTime.ToString("dd/MM/yyyy HH:mm:ss"));

            try
            {
                DateTimeManager.SetDateTime(dateTime);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Error setting system time: " + ex.Message);
                return false;
            }

            // The time-set event fires only after DateTimeManager has accepted the value. If it
            // throws, the error is logged and false is returned without firing the event.
            FireTimeSetEvent();

            return true;
        }

        protected override void SetNTPService()
        {
            setNTPService = true;
        }

        private void _tmrTimeUpdate_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (timerUpdateRunning)
                return;

            timerUpdateRunning = true;

            DateTime monoNowUtc = MonotonicClock.UtcNow;
            // Math.Abs makes a backward jump in the measured time also count as an elapsed
            // interval. For example, lastSyncTime 10:00:00 and now 11:00:01 gives 3601 s, which is
            // more than 3600, so the sync branch runs.
            if ((Math.Abs((monoNowUtc - lastSyncTime).TotalSeconds) > rtcUpdateIntervalSec) || initializing)
            {
                if (SyncMode == TimeSyncMode.rtc)
                {
                    if (initializing)
                    {
                        SetSysTimeWithRTC();
                    }
                }
                else if (SyncMode == TimeSyncMode.ntp)
                {
                    if (initializing)
                    {   //poweron. NTP client won't set sys time to RTC time if there's no internet
                        //force set sys time with RTC time
                        SetSysTimeWithRTC();
                    }
                    else
                    {   //update rtc time
                        DateTime dtUtcNow = DateTime.UtcNow;
                        SetRTCTime(dtUtcNow);
                    }
                }
                else if (SyncMode == TimeSyncMode.off)
                {
                }

                // Cleared and stamped in every mode, including off, so the next sync waits a full
                // interval.
                initializing = false;

                lastSyncTime = monoNowUtc;
            }

            // This runs outside the interval check, so a pending NTP request is handled within
            // about a second. syncMode decides between restart (ntp) and stop (any other mode).
            if (setNTPService)
            {
                SetNTPService(syncMode == TimeSyncMode.ntp);

                setNTPService = false;
            }

            timerUpdateRunning = false;
        }

        private void SetRTCTime(DateTime rtcTime)
        {
            // Rounds to the nearest whole second by adding half of the 10,000,000 ticks per second
            // before truncating. For example, 12:00:00.6 becomes 12:00:01 and 12:00:00.4 becomes
            // 12:00:00.
            DateTime utcTime = new DateTime(((rtcTime.Ticks + 5000000) / 10000000) * 10000000);

            EngineLogger.AddLog(ENUM_LogType.INFO, "Setting RTC Time: " + utcTime.ToString("dd/MM/yyyy HH:mm:ss"));

            if (!File.Exists(rtcProcessPath))
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Cannot find RTC executable " + rtcProcessPath);
                return;
            }

            // The year is sent as an offset from 2000, clamped at 0, and each field is written as
            // two-digit hex. For example, 2025 gives 25, which becomes "0x19", and month 9 becomes
            // "0x09".
            int year = utcTime.Year - 2000;
            if (year < 0)
                year = 0;
            string year_val = "0x" + year.ToString("X").PadLeft(2, '0');
            string month_val = "0x" + utcTime.Month.ToString("X").PadLeft(2, '0');
            string day_val = "0x" + utcTime.Day.ToString("X").PadLeft(2, '0');
            string hour_val = "0x" + utcTime.Hour.ToString("X").PadLeft(2, '0');
            string minute_val = "0x" + utcTime.Minute.ToString("X").PadLeft(2, '0');
            string second_val = "0x" + utcTime.Second.ToString("X").PadLeft(2, '0');

            // Each field is written by its own helper launch, independently of the others.
            LaunchRTCProcess("0x1D", true, year_val);
            LaunchRTCProcess("0x1E", true, month_val);
            LaunchRTCProcess("0x24", true, day_val);
            LaunchRTCProcess("0x20", true, hour_val);
            LaunchRTCProcess("0x21", true, minute_val);
            LaunchRTCProcess("0x22", true, second_val);
        }

        /// <summary>
        /// Read form: passes "0x00" as the value with the write flag off.
        /// </summary>
        private int LaunchRTCProcess(string hexParam, bool write)
        {
            return LaunchRTCProcess(hexParam, write, "0x00");
        }

        /// <summary>
        /// Returns -1 on any failure: timeout, negative exit code, exception, or empty or
        /// non-numeric output. A completed write returns 0, and a read returns the integer parsed
        /// from standard output. The arguments are a fixed prefix, the field code, the value, and 1
        /// for write or 0 for read.
        /// </summary>
        private int LaunchRTCProcess(string hexParam, bool write, string hexValue)
        {
            string wr = "0";
            if (write)
                wr = "1";
            string param = hexParam;
            string value = hexValue;

            string arg = "P q 0x0E " + param + " " + value + " " + wr.ToString();

            string out_response = string.Empty;

            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo = new ProcessStartInfo()
                    {
                        FileName = rtcProcessPath,
                        Arguments = arg,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true,
                    };

                    EngineLogger.AddLog(ENUM_LogType.TRACE, "Launching RTC process: " + rtcProcessPath + " " + arg);

                    process.Start();

                    // Waits at most one second. A process still running after that is killed and
                    // treated as a failure.
                    if (!process.WaitForExit(1000))
                    {
                        process.Kill();
                        return -1;
                    }

                    int exitCode = process.ExitCode;
                    if (exitCode < 0)
                    {
                        return -1;
                    }

                    if (write)
                        return 0;

                    out_response = process.StandardOutput.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Error launching RTC process: " + ex.Message);
                return -1;
            }

            if (string.IsNullOrEmpty(out_response))
            {
                return -1;
            }

            int n = 0;
            if(!int.TryParse(out_response, out n))
            {
                return -1;
            }

            return n;
        }

        private DateTime GetRTCTime()
        {
            DateTime retTime = new DateTime(DateTime.Now.Ticks, DateTimeKind.Utc);

            if (!File.Exists(rtcProcessPath))
            {
                    throw new Exception("Cannot find RTC executable " + rtcProcessPath);
            }

            // Reads back the same six field codes that SetRTCTime writes, one launch each. Any -1
            // result aborts with an exception.
            int i_year = LaunchRTCProcess("0x1D", false);
            int i_month = LaunchRTCProcess("0x1E", false);
            int i_day = LaunchRTCProcess("0x24", false);
            int i_hour = LaunchRTCProcess("0x20", false);
            int i_min = LaunchRTCProcess("0x21", false);
            int i_sec = LaunchRTCProcess("0x22", false);

            if (i_year < 0 || i_month < 0 || i_day < 0 || i_hour < 0 || i_min < 0 || i_sec < 0)
            {
                throw new Exception("Error getting RTC time");
            }

            // The DateTime constructor also throws for out-of-range values such as month 0.
            // SetSysTimeWithRTC catches both kinds of exception.
            retTime = new DateTime(i_year+2000, i_month, i_day, i_hour, i_min, i_sec, DateTimeKind.Utc);

            EngineLogger.AddLog(ENUM_LogType.INFO, "Got RTC Time: " + retTime.ToString("dd/MM/yyyy HH:mm:ss"));

            return retTime;
        }

        /// <summary>
        /// Runs the init script with restart when start is true and with stop otherwise, blocking
        /// until it exits. If launching fails, the error is logged and false is returned.
        /// </summary>
        private bool SetNTPService(bool start)
        {
            if (debugFlag)
                return true;

            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo = new ProcessStartInfo()
                    {
                        FileName = "/etc/init.d/S49ntp",
                        Arguments = start ? "restart" : "stop",
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };

                    process.Start();

                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Error setting NTP service: " + ex.Message);
                return false;
            }

            return true;
        }

        private void SetSysTimeWithRTC()
        {
            // Loading time from the RTC happens only when the running engine is a
            // TaltavioDSPEngine3000D. With any other engine, or none, system time is left alone.
            bool isVjPro = OxygenEngine.Plugins.AbstractEngine.Instance != null && OxygenEngine.Plugins.AbstractEngine.Instance is TaltavioDSPEngine3000D;

            if (!isVjPro)
                return;

            //avoid updating local time in a wrong time
            try
            {
                DateTime dtRTCTime = GetRTCTime();

                DateTime dtLocalTime = ConvertToLocalTime(dtRTCTime);

                // setRTC is false because the value came from the RTC, so writing it back is
                // skipped.
                SetTime(dtLocalTime, false);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Error updating local time with RTC time: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the input unchanged when there is no zone list or the selected index is out of
        /// range. The Linux zone id is used, except on Windows where the Windows id is used.
        /// </summary>
        private DateTime ConvertToLocalTime(DateTime utcTime)
        {
            DateTime retTime = utcTime;

            if (timeZones == null)
                return retTime;
            if (timeZoneIdx >= timeZones.Count)
                return retTime;

            string id = timeZones[(int)timeZoneIdx].LinuxId;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                id = timeZones[(int)timeZoneIdx].WindowsId;

            TimeZoneInfo tz = soTimeZones.Where(x => x.Id.Equals(id)).FirstOrDefault();

            // Any exception from the conversion is logged and the UTC input is returned. This
            // includes the one raised when no zone matched the id and tz is null.
            try
            {
                retTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, tz);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Error converting to local time: " + ex.Message);
            }

            return retTime;
        }

        private DateTime ConvertToUTC(DateTime ltcTime)
        {
            // Relabels the same ticks as Local, and this copy is the fallback result.
            DateTime retTime = new DateTime(ltcTime.Ticks, DateTimeKind.Local);

            if (soTimeZones == null)
                return retTime;
            if (timeZoneIdx >= timeZones.Count)
                return retTime;

            string id = timeZones[(int)timeZoneIdx].LinuxId;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                id = timeZones[(int)timeZoneIdx].WindowsId;

            TimeZoneInfo tz = soTimeZones.Where(x => x.Id.Equals(id)).FirstOrDefault();
            
            try
            {
                // With a matching zone, the ticks are read as wall-clock time in that zone, using
                // Kind Unspecified because ConvertTimeToUtc rejects a Local-kind value with a
                // non-local zone. Without a match, the system local zone converts the Local-kind
                // copy.
                retTime = tz != null ? TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(ltcTime, DateTimeKind.Unspecified), tz) : TimeZoneInfo.ConvertTimeToUtc(retTime);
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Error converting to UTC time: " + ex.Message);
            }

            return retTime;
        }
    }
}
