/*
 * A UTC clock that never goes back: the wall time at start plus the time a monotonic stopwatch
 * has counted since, so changes of the system clock do not move it.
 */
using System;
using System.Diagnostics;

namespace GalvoRo
{
    public static class MonotonicClock
    {
        private static readonly DateTime start = DateTime.UtcNow;
        private static readonly Stopwatch elapsed = Stopwatch.StartNew();

        public static DateTime UtcNow
        {
            get { return start.Add(elapsed.Elapsed); }
        }
    }
}
