/*
 * Draws a draggable IMGUI window that shows every line written through LogLine as one growing
 * block of colored rich text. LogLine appends the message, its trimmed stack trace and a color
 * tag, then pushes the scroll position to the bottom. OnGUI redraws the window on each GUI event,
 * and the window's buttons minimize or restore it, fill the screen, or close it.
 */
using UnityEngine;
using System.Collections;
using UnityConsoleLog;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Log;

namespace Galletor.Hunter.Framework.Log
{
    internal class UnityWindowLogGUI : MonoBehaviour
    {
        /// <summary>
        /// MINI_SIZE and NORMAL_SIZE are the two sizes the "-" button switches between; the
        /// starting rect matches neither of them.
        /// </summary>
        private readonly Vector2 MINI_SIZE = new Vector2(25f, 25f);
        private readonly Vector2 NORMAL_SIZE = new Vector2(296f, 180f);
        private readonly GUIStyle guiStyle = new GUIStyle()
        {
            richText = true,
            margin = new RectOffset(4, 4, 1, 1),
            fontStyle = FontStyle.Bold
        };
        public Vector2 scrollPosition = Vector2.zero;

        public UnityWindowLogGUI() : base() { }

        Rect windowRect = new Rect(20, 20, 300, 200) ;
        GUIContent logContent = new GUIContent();

        public void LogLine(LogLevel level, object message, string stackTrace)
        {
            if (stackTrace != null)
            {
                if (level != LogLevel.Exception)
                {
                    // For other levels, the first line of the trace (the logger's own frame) is
                    // dropped. If no line break is found, the whole trace is kept.
                    stackTrace = stackTrace.Substring(stackTrace.IndexOf(System.Environment.NewLine) + System.Environment.NewLine.Length);
                }
                message = message + System.Environment.NewLine + stackTrace;
            }
            // Each level gets its own color tag, and richText on the style makes the tags render
            // instead of showing as text. Levels outside the switch are added without a tag.
            switch (level)
            {
                case LogLevel.Message:
                    message = "<color=white>" + message + "</color>";
                    break;
                case LogLevel.Warning:
                    message = "<color=yellow>" + message + "</color>";
                    break;
                case LogLevel.Exception:
                    message = "<color=purple>" + message + "</color>";
                    break;
                case LogLevel.Error:
                    message = "<color=red>" + message + "</color>";
                    break;
                case LogLevel.Custom:
                    message = "<color=lime>" + message + "</color>";
                    break;
                default:
                    break;
            }
            logContent.text += message + System.Environment.NewLine;
            // The scroll view clamps float.MaxValue to its end, which keeps the newest line
            // visible.
            scrollPosition.y = float.MaxValue;
        }

        void OnGUI()
        {
            windowRect = GUI.Window(0, windowRect, DoMyWindow, "UnityWindowLog");
        }

        void DoMyWindow(int windowID)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("-", GUILayout.Width(20), GUILayout.Height(20)))
            {
                // A window at any size other than MINI_SIZE collapses to it, and only a minimized
                // window goes back to NORMAL_SIZE, so from the initial 300x200 the first press
                // minimizes.
                if (windowRect.size == MINI_SIZE)
                {
                    windowRect.size = NORMAL_SIZE;
                }
                else
                {
                    windowRect.size = MINI_SIZE;
                }
            }
            if (GUILayout.Button("+", GUILayout.Width(20), GUILayout.Height(20)))
            {
                windowRect = new Rect(0,0, Screen.width, Screen.height);
            }
			
			if (GUILayout.Button("x", GUILayout.Width(20), GUILayout.Height(20)))
			{
				// Closing first removes every logger whose exact type is UnityWindowLog from
				// MLogger.Logs and then destroys the window, so later log calls no longer reach
				// the destroyed component.
				ArrayList keptLogs = new ArrayList();
				foreach (ILog log in Galletor.Framework.Log.MLogger.Logs)
				{
					if (log.GetType() != typeof(UnityWindowLog)) keptLogs.Add(log);
				}
				Galletor.Framework.Log.MLogger.Logs = (ILog[])keptLogs.ToArray(typeof(ILog));
				Destroy(this.gameObject);
			}
			
            GUILayout.EndHorizontal();
            // The scroll view is slightly smaller than the window so that it fits inside the frame
            // below the button row.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(windowRect.width - 4), GUILayout.Height(windowRect.height - 25));
            GUILayout.Label(logContent, guiStyle);
            GUILayout.EndScrollView();
            GUILayout.EndVertical();
            // A drag rect far larger than the window turns the window's whole area into a drag
            // handle.
            GUI.DragWindow(new Rect(0, 0, 10000, 10000));
        }

    }
}
