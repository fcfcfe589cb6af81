/*
 * File logger that writes one file a day.
 */
using System;

namespace GalvoRo.Logger.implementations.FileLoggers
{
    public class YearMonthDayLoggerLE : AbstractLogger
    {
        protected override DateTime? GetPeriodStart(DateTime localDate)
        {
            return localDate.Date;
        }
    }
}
