/*
 * Sends each ILog call to the Unity console: messages and custom entries as plain logs, warnings
 * and errors at their own levels, and exceptions through Debug.LogException.
 */
using System;
using Galletor.Framework.Log;
using UnityEngine;

namespace UnityConsoleLog
{
    /// <summary>
    /// The ILog that writes to the engine console (Debug.Log*).
    /// </summary>
    public class ConsoleLog : ILog
    {
        public void Log(object message, string stackTrace, UnityEngine.Object context = null)
        {
            // Only message is handed on; Debug.Log records a stack trace of its own.
            Debug.Log(message);
        }

        public void LogWarning(object message, string stackTrace, UnityEngine.Object context = null)
        {
            Debug.LogWarning(message);
        }

        public void LogError(object message, string stackTrace, UnityEngine.Object context = null)
        {
            Debug.LogError(message);
        }

        public void LogCustom(object message, string stackTrace, UnityEngine.Object context = null)
        {
            // Custom entries have no console level of their own, so they show as plain messages.
            Debug.Log(message);
        }

        public void LogException(Exception exception, UnityEngine.Object context = null)
        {
            Debug.LogException(exception);
        }
    }
}
