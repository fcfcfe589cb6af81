/*
 * The time zones of this system, and the setting of the system time zone on Linux.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GalvoRo.Timing
{
    public static class TimeZoneHelper
    {
        /// <summary>
        /// The time zones that the system knows, in its own order.
        /// </summary>
        public static List<TimeZoneEntry> timeZones = LoadTimeZones();

        /// <summary>
        /// Makes the zone at index of timeZones the system time zone (timedatectl).
        /// </summary>
        public static void SetTimeZoneLinux(int index)
        {
            if (timeZones == null || index < 0 || index >= timeZones.Count)
                throw new ArgumentOutOfRangeException("index");

            ProcessStartInfo info = new ProcessStartInfo("timedatectl", "set-timezone " + timeZones[index].LinuxId);
            info.UseShellExecute = false;
            using (Process p = Process.Start(info))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("timedatectl exited with code " + p.ExitCode);
            }
        }

        private static List<TimeZoneEntry> LoadTimeZones()
        {
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            return TimeZoneInfo.GetSystemTimeZones().Select(tz => new TimeZoneEntry
            {
                DisplayName = tz.DisplayName,
                LinuxId = windows ? string.Empty : tz.Id,
                WindowsId = windows ? tz.Id : string.Empty
            }).ToList();
        }
    }
}
