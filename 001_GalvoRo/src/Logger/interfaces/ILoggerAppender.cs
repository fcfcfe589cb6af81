/*
 * Sink that accepts LogEntry records and can be asked to flush them.
 */
namespace GalvoRo.Logger.interfaces
{
    public interface ILoggerAppender
    {
        void AppendLog(LogEntry log);
        void Flush();
    }
}
