/*
 * Writes each log entry to the console in a colour chosen by its type, then restores the console's
 * previous foreground colour. Errors are red, warnings yellow, debug green, and every other type
 * white.
 */
using System;
using GalvoRo.Logger.interfaces;

namespace GalvoRo.Logger.implementations
{
    public class ColoredConsoleLogger : ILoggerAppender
    {
        public void AppendLog(LogEntry log)
        {
            ConsoleColor acolor = Console.ForegroundColor;
            ConsoleColor color = ConsoleColor.White;

            if (log.LogType == ENUM_LogType.ERROR) color = ConsoleColor.Red;
            else if (log.LogType == ENUM_LogType.WARNING) color = ConsoleColor.Yellow;
            else if (log.LogType == ENUM_LogType.DEBUG) color = ConsoleColor.Green;

            Console.ForegroundColor = color;
            // Each line is tab-separated: the UTC timestamp converted to local time, then the
            // type, the application and the message.
            Console.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}", log.DateUTC.ToLocalTime(), log.LogType, log.Application, log.Message));             
               
            // Puts back the colour saved at the start, so text written to the console later is not
            // tinted by this entry.
            Console.ForegroundColor = acolor;
        }

        public void Flush()
        {

        }
    }
}
