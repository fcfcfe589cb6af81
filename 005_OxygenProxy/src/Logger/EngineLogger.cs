using GalvoRo;
using GalvoRo.Logger;
using GalvoRo.Logger.implementations.FileLoggers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OxygenProxy.Logger
{
    /// <summary>
    /// The engine's log: every entry that passes the filter goes to GalvoRo's LoggerEngine (whose appenders the
    /// program registers) and to a short list of last entries; messages for the screen are handed on through
    /// ShowMessageRequest and HideMessageRequest, which the program connects to its popup display.
    /// </summary>
    public static class EngineLogger
    {
        #region Events

        public delegate void ShowMessageEngineLogDelegate(MessageBoxType messageType, string message, int timeoutMsec);
        public static event ShowMessageEngineLogDelegate ShowMessageRequest;

        public delegate void HideMessageEngineLogDelegate();
        public static event HideMessageEngineLogDelegate HideMessageRequest;

        #endregion

        #region Constants

        public const int DefaultMessageTimeoutMsec = 3000;

        /// <summary>
        /// Timeout of a message that stays on screen until it is hidden.
        /// </summary>
        public const int PersistentMessageTimeoutMsec = -1;

        public const int LastLogEntriesMaxCount = 200;

        #endregion

        #region Private members

        private static readonly object entriesLock = new object();
        private static readonly List<LogEntry> lastLogEntries = new List<LogEntry>();
        private static int logFilter = -1;

        #endregion

        #region Public properties

        public static string LastError { get; set; } = string.Empty;

        /// <summary>
        /// A copy of the last entries written, oldest first.
        /// </summary>
        public static List<LogEntry> LastLogEntries
        {
            get
            {
                lock (entriesLock)
                {
                    return new List<LogEntry>(lastLogEntries);
                }
            }
        }

        /// <summary>
        /// The file that the first file logger of LoggerEngine writes now, or empty when none is registered.
        /// </summary>
        public static string TextLogPath
        {
            get
            {
                AbstractLogger logger = GetFileLogger();
                return logger == null ? string.Empty : logger.GetFileName(DateTime.Now);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Only entries whose type shares a bit with the filter are written (NONE and full system log ones always are).
        /// </summary>
        public static void SetLogFilter(int filter)
        {
            logFilter = filter;
        }

        public static void AddLog(ENUM_LogType type, string text)
        {
            AddLog(type, text, false, false);
        }

        public static void AddLog(ENUM_LogType type, string text, bool isFullSystemLog)
        {
            AddLog(type, text, isFullSystemLog, false);
        }

        /// <summary>
        /// Writes an entry; one of the full system log passes the filter, and showMessage puts the text on screen too.
        /// </summary>
        public static void AddLog(ENUM_LogType type, string text, bool isFullSystemLog, bool showMessage)
        {
            if (type == ENUM_LogType.ERROR || type == ENUM_LogType.EXCEPTION)
                LastError = text;

            if (isFullSystemLog || type == ENUM_LogType.NONE || ((int)type & logFilter) != 0)
            {
                LogEntry entry = new LogEntry(type, DateTime.UtcNow, text);

                lock (entriesLock)
                {
                    lastLogEntries.Add(entry);
                    if (lastLogEntries.Count > LastLogEntriesMaxCount)
                        lastLogEntries.RemoveAt(0);
                }

                LoggerEngine.Instance.AppendLog(entry);
            }

            if (showMessage)
                ShowMessage(GetMessageBoxType(type), text, DefaultMessageTimeoutMsec);
        }

        public static void AddLog(ENUM_LogType type, EngineLoggerMaskedEntry entry)
        {
            if (entry == null)
                return;

            AddLog(type, entry.IdValue + " " + entry.TextValue);
        }

        public static void AddLog(LOG_CODE code, string text)
        {
            AddLog(ENUM_LogType.DEBUG, "[" + code + "] " + text);
        }

        public static void ShowMessageAndAddLog(MessageBoxType type, string text)
        {
            ShowMessageAndAddLog(type, text, DefaultMessageTimeoutMsec, false);
        }

        public static void ShowMessageAndAddLog(MessageBoxType type, string text, int timeoutMsec)
        {
            ShowMessageAndAddLog(type, text, timeoutMsec, false);
        }

        public static void ShowMessageAndAddLog(MessageBoxType type, string text, int timeoutMsec, bool isFullSystemLog)
        {
            AddLog(GetLogType(type), text, isFullSystemLog);
            ShowMessage(type, text, timeoutMsec);
        }

        /// <summary>
        /// Shows a message that stays until HideMessage.
        /// </summary>
        public static void ShowPersistentMessage(MessageBoxType type, string text)
        {
            ShowMessageAndAddLog(type, text, PersistentMessageTimeoutMsec, true);
        }

        public static void HideMessage()
        {
            HideMessageRequest?.Invoke();
        }

        /// <summary>
        /// Writes text to its own file, named after name, beside the text log (or in the temp folder).
        /// </summary>
        public static void AddExtraLogOnSingleFile(string name, string text, out string path)
        {
            AbstractLogger fileLogger = GetFileLogger();
            string folder = fileLogger == null ? string.Empty : fileLogger.RootFolder;
            if (string.IsNullOrEmpty(folder))
                folder = Path.GetTempPath();

            SingleFileLoggerLE logger = new SingleFileLoggerLE() { RootFolder = folder, FileRootName = name };
            path = logger.GetFileName(DateTime.Now);

            try
            {
                logger.AppendLog(new LogEntry(ENUM_LogType.INFO, DateTime.UtcNow, text));
            }
            catch (Exception ex)
            {
                AddLog(ENUM_LogType.ERROR, "Cannot write " + path + ": " + ex.Message);
                path = string.Empty;
            }
        }

        #endregion

        #region Private methods

        private static void ShowMessage(MessageBoxType type, string text, int timeoutMsec)
        {
            ShowMessageRequest?.Invoke(type, text, timeoutMsec);
        }

        private static AbstractLogger GetFileLogger()
        {
            return LoggerEngine.Instance.Appenders.OfType<AbstractLogger>().FirstOrDefault();
        }

        private static ENUM_LogType GetLogType(MessageBoxType type)
        {
            switch (type)
            {
                case MessageBoxType.error:
                    return ENUM_LogType.ERROR;
                case MessageBoxType.warning:
                    return ENUM_LogType.WARNING;
                default:
                    return ENUM_LogType.INFO;
            }
        }

        private static MessageBoxType GetMessageBoxType(ENUM_LogType type)
        {
            switch (type)
            {
                case ENUM_LogType.ERROR:
                case ENUM_LogType.EXCEPTION:
                    return MessageBoxType.error;
                case ENUM_LogType.WARNING:
                    return MessageBoxType.warning;
                default:
                    return MessageBoxType.info;
            }
        }

        #endregion
    }
}
