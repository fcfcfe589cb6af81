/*
 * File logger that writes one file a month.
 */
using System;

namespace GalvoRo.Logger.implementations.FileLoggers
{
    public class YearMonthLoggerLE : AbstractLogger
    {
        protected override DateTime? GetPeriodStart(DateTime localDate)
        {
            return new DateTime(localDate.Year, localDate.Month, 1);
        }
    }
}
