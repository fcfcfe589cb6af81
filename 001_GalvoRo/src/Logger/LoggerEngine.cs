/*
 * A single process-wide logging hub: callers get it through Instance and register appenders. Each
 * message is then wrapped in a LogEntry stamped with UTC time and passed to every appender in the
 * order they were registered. Adding, logging and flushing share one lock, so one entry reaches
 * all appenders before the next entry starts.
 */
using GalvoRo.Logger.interfaces;
using System;
using System.Collections.Generic;

namespace GalvoRo.Logger
{
    public class LoggerEngine
    {
        private readonly Object objLockList = new Object();
        private readonly List<ILoggerAppender> listDumpers = new List<ILoggerAppender>();

        private LoggerEngine() { }
        static LoggerEngine instance;
        private static readonly Object objLockInstance = new Object();

        public static LoggerEngine Instance
        {
            get
            {
                lock (objLockInstance)
                {
                    if (instance == null)
                        instance = new LoggerEngine();
                    return instance;
                }
            }
        }

        public void ClearAppenders()
        {
            lock (objLockList)
            {
                if (listDumpers != null)
                    listDumpers.Clear();
            }
        }

        public void AddAppender(ILoggerAppender dumper)
        {
            lock (objLockList)
            {
                listDumpers.Add(dumper);
            }
        }

        /// <summary>
        /// Calling this with no arguments still produces an INFO entry with empty content.
        /// </summary>
        public void AppendLog(String sContent = "")
        {
            AppendLog(sContent, ENUM_LogType.INFO);
        }

        public void AppendLog(String sContent, ENUM_LogType logType)
        {
            AppendLog(new LogEntry(logType, DateTime.UtcNow, sContent));
        }

        public void AppendError(String sContent)
        {
            AppendLog(new LogEntry(ENUM_LogType.ERROR, DateTime.UtcNow, sContent));
        }

        public void AppendLog(LogEntry logEntry)
        {

            lock (objLockList)
            {
                foreach (ILoggerAppender d in listDumpers)
                {
                    // An appender that throws is skipped silently, so the remaining appenders
                    // still receive the entry.
                    try
                    {
                        d.AppendLog(logEntry);
                    }
                    catch
                    {
                    }
                }
            }
        }

        public void Flush()
        {
            lock (objLockList)
            {
                // No exception is caught here, so a failing Flush reaches the caller and later
                // appenders are not flushed.
                foreach (ILoggerAppender d in listDumpers)
                {
                    d.Flush();
                }
            }
        }

        public IEnumerable<ILoggerAppender> Appenders
        {
            get
            {
                lock (objLockList)
                {
                    // This returns a snapshot copy of the internal list.
                    return new List<ILoggerAppender>(listDumpers);
                }
            }
        }
    }
}
