/*
 * Writes one or many STRUCT_Log records to a named file and reads a file back as a list of
 * records.
 */
using System;
using System.Collections.Generic;

namespace GalvoRo.Logger.implementations.FileLoggers
{
    public interface ILogWriter
    {
        bool WriteLog(STRUCT_Log logToWrite, string sFile);
        bool WriteLog(STRUCT_Log[] logToWrite, string sFile);
        List<STRUCT_Log> GetLogsList(String sFile);
    }
}
