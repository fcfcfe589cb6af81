/*
 * One log line as an ILogWriter reads and writes it.
 */
using System;

namespace GalvoRo.Logger.implementations.FileLoggers
{
    public struct STRUCT_Log
    {
        public DateTime DateUTC;
        public ENUM_LogType LogType;
        public string Application;
        public string Message;
    }
}
