/*
 * Appends each log entry as one text line to a file under RootFolder. The file name is
 * FileRootName with its date tokens (%Y four-digit year, %y two-digit year, %m month, %d day)
 * taken from the start of the period the entry falls in, plus FileExtension; each subclass sets
 * the period, so a new file begins with every year, month or day, or never.
 */
using System;
using System.IO;
using GalvoRo.Logger.interfaces;

namespace GalvoRo.Logger.implementations.FileLoggers
{
    public abstract class AbstractLogger : ILoggerAppender
    {
        private readonly object fileLock = new object();

        #region Public properties

        public string Application { get; set; } = string.Empty;

        public string FileExtension { get; set; } = "txt";

        /// <summary>
        /// File name without extension; may hold the date tokens %Y, %y, %m and %d.
        /// </summary>
        public string FileRootName { get; set; } = "%y%m%d_log";

        public string RootFolder { get; set; } = string.Empty;

        #endregion

        #region Public methods

        public void AppendLog(LogEntry log)
        {
            if (log == null)
                return;

            LogEntry line = new LogEntry(log.LogType, log.DateUTC, log.Message);
            line.Application = string.IsNullOrEmpty(log.Application) ? this.Application : log.Application;

            string file = this.GetFileName(log.DateUTC.ToLocalTime());

            lock (this.fileLock)
            {
                string folder = Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                File.AppendAllText(file, line.ToString() + Environment.NewLine);
            }
        }

        public void Flush()
        {
        }

        /// <summary>
        /// Full path of the file that an entry written at localDate goes to.
        /// </summary>
        public string GetFileName(DateTime localDate)
        {
            DateTime? period = this.GetPeriodStart(localDate);
            string name = this.FileRootName ?? string.Empty;

            name = name.Replace("%Y", period.HasValue ? period.Value.ToString("yyyy") : string.Empty)
                       .Replace("%y", period.HasValue ? period.Value.ToString("yy") : string.Empty)
                       .Replace("%m", period.HasValue ? period.Value.ToString("MM") : string.Empty)
                       .Replace("%d", period.HasValue ? period.Value.ToString("dd") : string.Empty);

            if (!string.IsNullOrEmpty(this.FileExtension))
                name += "." + this.FileExtension.TrimStart('.');

            return Path.Combine(this.RootFolder ?? string.Empty, name);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// First day of the period that holds localDate, or null when the log is one single file.
        /// </summary>
        protected abstract DateTime? GetPeriodStart(DateTime localDate);

        #endregion
    }
}
