/*
 * Forwards each log entry to the debugger output; Flush has nothing buffered to write.
 */
using GalvoRo.Logger.interfaces;

namespace GalvoRo.Logger.implementations
{
    public class DebugLogger : ILoggerAppender
    {
        public void AppendLog(LogEntry log)
        {
            System.Diagnostics.Debug.WriteLine(log);
        }
        public void Flush()
        {

        }
    }
}
