/*
 * The kinds of log entry, matching the five ILog methods.
 */
namespace UnityConsoleLog
{
    public enum LogLevel
    {
        Message,
        Warning,
        Exception,
        Error,
        Custom
    }
}
