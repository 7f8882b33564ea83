using System;
using System.Diagnostics;

namespace Galletor.Framework.Log
{
    /// <summary>
    /// A log sink, e.g. UnityWindowLog or the engine console.
    /// </summary>
    public interface ILog
    {
        void Log(object message, string stackTrace, UnityEngine.Object context = null);

        void LogWarning(object message, string stackTrace, UnityEngine.Object context = null);

        void LogError(object message, string stackTrace, UnityEngine.Object context = null);

        void LogCustom(object message, string stackTrace, UnityEngine.Object context = null);

        void LogException(Exception exception, UnityEngine.Object context = null);
    }

    /// <summary>
    /// Sends each line, with the stack trace of the caller, to every ILog in Logs.
    /// </summary>
    public static class MLogger
    {
        private static ILog[] mLogs = new ILog[0];

        public static ILog[] Logs
        {
            get { return mLogs; }
            set { mLogs = value ?? new ILog[0]; }
        }

        public static void Log(object message)
        {
            foreach (var log in Logs) log.Log(message, Trace());
        }

        public static void LogWarning(object message)
        {
            foreach (var log in Logs) log.LogWarning(message, Trace());
        }

        public static void LogError(object message)
        {
            foreach (var log in Logs) log.LogError(message, Trace());
        }

        public static void LogCustom(object message)
        {
            foreach (var log in Logs) log.LogCustom(message, Trace());
        }

        public static void LogException(Exception exception)
        {
            foreach (var log in Logs) log.LogException(exception);
        }

        /// <summary>
        /// The first line is MLogger's own frame; sinks drop it.
        /// </summary>
        private static string Trace()
        {
            return new StackTrace(1, true).ToString();
        }
    }
}
