/*
 * Holds one shared file logger. Instance creates a YearMonthLoggerLE on first use, and GetLogger
 * replaces the shared instance with a new logger of the requested type.
 */
using System;

namespace GalvoRo.Logger.implementations.FileLoggers
{
    public static class LoggerFactory
    {
        private static AbstractLogger _Instance;
        public static AbstractLogger Instance { get { if (_Instance == null) _Instance = new YearMonthLoggerLE(); return _Instance; } }

        public static AbstractLogger GetLogger(Type typLogger)
        {
            // Every call builds a new logger, even for the type already held. Any type not listed
            // here, including null, falls back to YearMonthLoggerLE.
            if (typeof(SingleFileLoggerLE) == typLogger) _Instance = new SingleFileLoggerLE();
            else if (typeof(YearLoggerLE) == typLogger) _Instance = new YearLoggerLE();
            else if (typeof(YearMonthDayLoggerLE) == typLogger) _Instance = new YearMonthDayLoggerLE();
            else if (typeof(YearMonthLoggerLE) == typLogger) _Instance = new YearMonthLoggerLE();
            else _Instance = new YearMonthLoggerLE();

            return _Instance;
        }
    }
}
