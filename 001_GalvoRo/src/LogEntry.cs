/*
 * One log line: its type, UTC time, the application that wrote it and the text.
 */
using System;
using System.Linq;
using System.Reflection;

namespace GalvoRo
{
    public class LogEntry
    {
        public ENUM_LogType LogType { get; set; }

        public DateTime DateUTC { get; set; }

        public string Application { get; set; }

        public string Message { get; set; }

        public LogEntry(ENUM_LogType type, DateTime dateUtc, string message)
        {
            this.LogType = type;
            this.DateUTC = dateUtc;
            this.Message = message;
        }

        public override string ToString()
        {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}", this.DateUTC.ToLocalTime(), LogEntry.GetTypeName(this.LogType), this.Application, this.Message);
        }

        /// <summary>
        /// The first declared name of the type, so an alias member prints as the member it stands for.
        /// </summary>
        private static string GetTypeName(ENUM_LogType type)
        {
            FieldInfo field = typeof(ENUM_LogType).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => (ENUM_LogType)f.GetValue(null) == type);
            return field != null ? field.Name : type.ToString();
        }
    }
}
