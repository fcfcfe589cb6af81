/*
 * File logger that writes one file a year.
 */
using System;

namespace GalvoRo.Logger.implementations.FileLoggers
{
    public class YearLoggerLE : AbstractLogger
    {
        protected override DateTime? GetPeriodStart(DateTime localDate)
        {
            return new DateTime(localDate.Year, 1, 1);
        }
    }
}
