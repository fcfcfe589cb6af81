/*
 * Sets the system clock of a Linux machine (date -s).
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GalvoRo.Linux
{
    public static class DateTimeManager
    {
        /// <summary>
        /// Sets the system clock to dateTime; a UTC value is set as UTC, any other as local time.
        /// </summary>
        public static void SetDateTime(DateTime dateTime)
        {
            string value = dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            string args = (dateTime.Kind == DateTimeKind.Utc ? "-u " : string.Empty) + "-s \"" + value + "\"";

            ProcessStartInfo info = new ProcessStartInfo("date", args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("date exited with code " + p.ExitCode);
            }
        }
    }
}
