/*
 * File logger that writes one single file.
 */
using System;

namespace GalvoRo.Logger.implementations.FileLoggers
{
    public class SingleFileLoggerLE : AbstractLogger
    {
        protected override DateTime? GetPeriodStart(DateTime localDate)
        {
            return null;
        }
    }
}
