/*
 * Watches the system clock from a 500 ms timer and lets settings code change the time, time zone
 * and NTP server. StartSync enables the timer, and Started only reports whether it is enabled, so
 * SetTime, and on some products SetTimeZone and SetNtpAddress, refuse to act before StartSync and
 * after Dispose. Each tick polls NTP status about once a second and raises a CPU check request
 * about every ten seconds. It also treats a wall-clock jump of more than ten seconds as a time
 * change and asks for a status printout when the local hour changes. Subclasses supply the clock
 * write and the NTP service setup.
 */
using System;
using System.Timers;
using GalvoRo;
using GalvoRo.Timing;
using System.Collections.Generic;
using OxygenEngine.Plugins;
using OxygenProxy.Logger;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;

namespace OxygenEngine.Model.Settings
{
  public abstract class AbstractTimeSynchronizer
  {
    #region Fields
    /// <summary>
    /// Its Enabled flag doubles as the started state, and it is null after Dispose.
    /// </summary>
    private Timer _tmrTimeContinuityChecker = new Timer(500);

    #endregion
    /// <summary>
    /// UTC wall-clock time of the previous tick; MinValue means no tick yet, so the first tick only
    /// stores a baseline instead of reporting a jump.
    /// </summary>
    private DateTime lastCheckedTimeUtc = DateTime.MinValue;
    private DateTime lastCheckedTimeLtc = DateTime.MinValue;
    /// <summary>
    /// These two are measured on MonotonicClock so clock jumps don't shift the check intervals;
    /// MinValue makes both checks run on the first tick.
    /// </summary>
    private DateTime lastNtpSyncCheck = DateTime.MinValue;
    private DateTime lastCPUTempCheck = DateTime.MinValue;

    protected List<TimeZoneEntry> timeZones;
    protected TimeSyncMode syncMode;
    protected int timeZoneIdx = 0;
    protected ReadOnlyCollection<TimeZoneInfo> soTimeZones = null;
    /// <summary>
    /// Set while a tick is handled; a tick arriving meanwhile returns at once.
    /// </summary>
    private bool timerContinuityRunning = false;

    public AbstractTimeSynchronizer(List<TimeZoneEntry> timeZones)
    {
      syncMode = TimeSyncMode.off;
      _tmrTimeContinuityChecker.Elapsed += _tmrTimeContinuityChecker_Elapsed;

      this.timeZones = timeZones;
    }

    public event SystemTimeSetEvent SystemTimeSet;
    public event SystemStatusPrintoutDelegate SystemStatusPrintoutRequest;
    public event NTPStatusChangedDelegate NTPStatusChanged;
    public event CpuCheckDelegate CpuCheckRequest;

    public virtual void StartSync()
    {
      if (Started) return;
      soTimeZones = TimeZoneInfo.GetSystemTimeZones();
      _tmrTimeContinuityChecker.Enabled = true;
    }


    public bool SetTime(DateTime dateTime)
    {
      // The public overload always asks the subclass to set the RTC as well.
      if (!Started) return false;
      return SetTime(dateTime, true);
    }

    protected abstract bool SetTime(DateTime dateTime, bool setRTC);

    public bool SetTimeZone(int timeZone)
    {
      // The index is stored even off Unix, where the call reports success without touching the
      // system. An index outside timeZones throws on the log line below, outside the try block.
      timeZoneIdx = timeZone;
      if (Environment.OSVersion.Platform != PlatformID.Unix) return true;

      EngineLogger.AddLog(GalvoRo.ENUM_LogType.DBG, "Setting timezone: " + timeZones[timeZone].DisplayName);
      try
      {
        // On the matched products the zone is set through TimeZoneHelper, and only once started.
        // On others the handler gets the zone's Linux id, and three seconds later a pool thread
        // clears the invariant culture cache again.
        if (Plugins.SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.TM001 | OxygenUpdater.Product.TX007 | OxygenUpdater.Product.TM002))
        {
          if (!Started) return false;
          TimeZoneHelper.SetTimeZoneLinux(timeZone);
        }
        else
        {
          SystemHelper.SetNtpHandlerTimeZone(timeZones[timeZone].LinuxId);
          System.Threading.Tasks.Task.Run(() =>
          {
            SystemHelper.Sleep(3000);
            System.Globalization.CultureInfo.InvariantCulture.ClearCachedData();
          }).ConfigureAwait(false);
        }
      }
      catch (Exception ex)
      {
        EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, "Error setting timezone: " + ex.Message);
        return false;
      }

      FireTimeSetEvent();
      return true;
    }

    public bool SetNtpAddress(string ntpAddress)
    {
      if (Environment.OSVersion.Platform != PlatformID.Unix) return true;
      EngineLogger.AddLog(GalvoRo.ENUM_LogType.DBG, "Setting NTP Address " + ntpAddress);
      try
      {
        var content = new StringBuilder();
        // On the matched products the config file gets the given address as its only active server
        // line. Nothing is written before the Started check, so an unstarted synchronizer returns
        // false and leaves the file unchanged.
        if (Plugins.SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.TM001 | OxygenUpdater.Product.TX007 | OxygenUpdater.Product.TM002))
        {
          content.AppendLine("#server 0.pool.ntp.org iburst");
          content.AppendLine("#server 1.pool.ntp.org iburst");
          content.AppendLine("server " + ntpAddress);
          content.AppendLine("restrict -4 default kod notrap nomodify nopeer noquery");
          content.AppendLine("restrict -6 default kod notrap nomodify nopeer noquery");
          content.AppendLine("# Allow only time queries, at a limited rate, sending KoD when in excess.");
          content.AppendLine("# Allow all local queries (IPv4, IPv6)");
          content.AppendLine("restrict default nomodify nopeer noquery limited kod");
          content.AppendLine("restrict 127.0.0.1");
          content.AppendLine("restrict ::1");
          if (!Started) return false;
          File.WriteAllText("/etc/ntp.conf", content.ToString());
        }
        else
        {
          SystemHelper.SetNtpHandlerAddress(ntpAddress);
        }
      }
      catch(Exception ex)
      {
        EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, "Error setting NTP Address " + ex.Message);
        return false;
      }
      return true;
    }

    public TimeSyncMode SyncMode
    {
      get => syncMode;
      set
      {
        syncMode = value;
        // During deserialization only the field changes; the NTP service is set up on later
        // assignments.
        if (AbstractEngine.Deserializing) return;
        SetNTPService();
      }
    }

    protected abstract void SetNTPService();

    public bool Started
    {
      get
      {
        if (_tmrTimeContinuityChecker == null) return false;
        return _tmrTimeContinuityChecker.Enabled;
      }
    }

    public virtual void Dispose()
    {
      if (_tmrTimeContinuityChecker != null)
      {
        _tmrTimeContinuityChecker.Enabled = false;
        _tmrTimeContinuityChecker.Dispose();
        _tmrTimeContinuityChecker = null;
      }
    }

    /// <summary>
    /// Caches are cleared before notifying, so handlers that format or convert times see the new
    /// settings.
    /// </summary>
    protected void FireTimeSetEvent()
    {
      System.Globalization.CultureInfo.InvariantCulture.ClearCachedData();
      TimeZoneInfo.ClearCachedData();
      SystemTimeSet?.Invoke();
    }

    #region Events

    private void _tmrTimeContinuityChecker_Elapsed(object sender, ElapsedEventArgs e)
    {
      if (timerContinuityRunning) return;
      timerContinuityRunning = true;

      if (Math.Abs((MonotonicClock.UtcNow - lastNtpSyncCheck).TotalMilliseconds) > 1000)
      {
        lastNtpSyncCheck = MonotonicClock.UtcNow;
        if (SystemHelper.GetNTPStatus(out var act, out var sync)) NTPStatusChanged?.Invoke(act, sync);
      }

      if (Math.Abs((MonotonicClock.UtcNow - lastCPUTempCheck).TotalMilliseconds) > 10000)
      {
        lastCPUTempCheck = MonotonicClock.UtcNow;
        CpuCheckRequest?.Invoke();
      }

      if (lastCheckedTimeUtc == DateTime.MinValue)
      {
        lastCheckedTimeUtc = DateTime.UtcNow;
        timerContinuityRunning = false;
        return;
      }

      try
      {
        // Ticks come every 500 ms, so elapsed is normally near 500. Example: last tick
        // 12:00:00.000 UTC, now 12:00:15.500, gives 15500, over the limit; a backwards jump below
        // -10000 counts the same.
        var elapsed = (DateTime.UtcNow - lastCheckedTimeUtc).TotalMilliseconds;
        if (elapsed > 10000 || elapsed < -10000)
        {
          // The timer is stopped while the jump is logged and the event fires, so Started reads
          // false in that window.
          _tmrTimeContinuityChecker.Enabled = false;
          double CPU = Plugins.Communication.MixerInterfaceDiagnosticReport.Instance.CurrentCpuLoad;
          string cpu = string.Empty;
          if (CPU > -1)
            cpu = " - CPU usage " + CPU.ToString("0.0") + '%';
          EngineLogger.AddLog(GalvoRo.ENUM_LogType.DBG, $"System clock synchronized: {elapsed.ToString("0.0")} msec lastCheck={lastCheckedTimeUtc}.{lastCheckedTimeUtc.ToString("fff")} UtcNow={DateTime.UtcNow}.{DateTime.UtcNow.ToString("fff")} {cpu}", isFullSystemLog: true);
          FireTimeSetEvent();

          _tmrTimeContinuityChecker.Enabled = true;
        }

        // No printout on the first pass. A local change from 13:59 to 14:00 raises the request
        // with false.
        if (lastCheckedTimeLtc != DateTime.MinValue)
        {
          var nextTimeLtcValue = DateTime.Now;
          if (lastCheckedTimeLtc.Hour != nextTimeLtcValue.Hour)
          {
            SystemStatusPrintoutRequest?.Invoke(false);
          }
        }
        lastCheckedTimeLtc = DateTime.Now;

      }
      catch (Exception ex)
      {
        EngineLogger.AddLog(GalvoRo.ENUM_LogType.ERROR, "Exception in time continuity check: " + ex.Message);
      }
      finally
      {
        // Runs even after an exception, so the next tick measures from now and the flag is always
        // cleared.
        lastCheckedTimeUtc = DateTime.UtcNow;
        timerContinuityRunning = false;
      }

    }


    #endregion

    #region Delegates
    public delegate void CpuCheckDelegate();
    public delegate void SystemStatusPrintoutDelegate(bool endOfDay);
    public delegate void NTPStatusChangedDelegate(bool active, bool sync);
    public delegate void SystemTimeSetEvent();
    #endregion
  }

}
