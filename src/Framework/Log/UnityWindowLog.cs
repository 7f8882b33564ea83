/*
 * Routes every ILog call into a single on-screen log window and tags each message with its
 * LogLevel. The window component sits in a static field shared by all instances, so only the first
 * construction creates it.
 */
using UnityEngine;
using System;
using UnityConsoleLog;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Framework.Log
{
    class UnityWindowLog : ILog
	{
		public static UnityWindowLogGUI window = null;
		
		public UnityWindowLog ()
		{
			createWindow ();
		}
		
		private UnityWindowLogGUI createWindow ()
		{
			if(window != null)
				return window;
			
			// The host object is hidden from the hierarchy, is not saved with the scene, and is
			// kept across scene loads.
			GameObject windowObject = new GameObject("UnityWindowLog");
            windowObject.hideFlags = HideFlags.HideAndDontSave;

            window = windowObject.AddComponent<UnityWindowLogGUI>();
			
			MonoBehaviour.DontDestroyOnLoad(windowObject);
			
			return window;
		}


        public void Log(object message, string stackTrace, UnityEngine.Object context = null)
        {
            window.LogLine(LogLevel.Message, message, stackTrace);
        }

        public void LogWarning(object message, string stackTrace, UnityEngine.Object context = null)
        {
            window.LogLine(LogLevel.Warning, message, stackTrace);
        }
        
        public void LogException(System.Exception exception, UnityEngine.Object context = null)
        {
            // An exception is passed on as its Message and StackTrace, and the window keeps that
            // trace whole.
            window.LogLine(LogLevel.Exception, exception.Message, exception.StackTrace);
        }

        public void LogError(object message, string stackTrace, UnityEngine.Object context = null)
        {
            window.LogLine(LogLevel.Error, message, stackTrace);
        }

        public void LogCustom(object message, string stackTrace, UnityEngine.Object context = null)
		{
			window.LogLine(LogLevel.Custom, message, stackTrace);
        }
    }
}
