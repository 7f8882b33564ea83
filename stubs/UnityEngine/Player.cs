// Stand-in for the Unity engine: the player loop and the host API (frames, tree, click, type, the tester's console).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        /// <summary>Runs once a frame after the coroutines (the DOTween stand-in registers its tween update here).</summary>
        public static event Action TweenUpdate;
        /// <summary>Runs at Reset, before the scene is cleared.</summary>
        public static event Action Resetting;

        /// <summary>A fresh scene: every object destroyed, Time at zero, a new EventSystem. PlayerPrefs stay.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            Coroutine.Clear();
            World.Clear();
            Coroutine.Clear();
            Resources.Clear();
            EventSystem.Clear();
            GuiRecord.Begin();
            GuiRecord.End();
            Time.Reset();
            Application.quitRequested = false;
            new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        static void Broadcast(string message)
        {
            foreach (var mb in World.behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) World.Call(mb, message);
        }

        /// <summary>One frame of 1/30 s: Start, FixedUpdate, Update, coroutines, tweens, LateUpdate, OnGUI, end-of-frame coroutines, destroys.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (var mb in World.behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                var pause = World.FindMethod(mb.GetType(), "OnApplicationPause", 1);
                if (pause != null) World.Invoke(mb, pause, new object[] { false });
                World.Call(mb, "Start");
            }
            while (Time.sFixed + Time.FixedStep <= Time.sTime + 1e-6)
            {
                Time.sFixed += Time.FixedStep;
                Broadcast("FixedUpdate");
            }
            Broadcast("Update");
            Coroutine.Run(false);
            try { TweenUpdate?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            Broadcast("LateUpdate");
            GuiRecord.Begin();
            Broadcast("OnGUI");
            GuiRecord.End();
            Coroutine.Run(true);
            World.FlushDestroy();
        }

        /// <summary>Frames for that much game time.</summary>
        public static void Wait(float seconds) { WaitUntil(() => false, seconds); }

        /// <summary>Frames until cond holds or maxSeconds of game time passed. While HTTP requests are open, frames keep pace with real time.</summary>
        public static bool WaitUntil(Func<bool> cond, float maxSeconds)
        {
            double end = Time.sUnscaled + maxSeconds - 1e-6;
            while (true)
            {
                if (cond()) return true;
                if (Time.sUnscaled >= end) return false;
                if (WWW.Busy) Thread.Sleep(33);
                Step();
            }
        }

        /// <summary>The active object at a path of names from a root object, e.g. "Canvas/SceneLayer/LoginView(Clone)/LoginBtn".</summary>
        public static GameObject Find(string path)
        {
            return string.IsNullOrEmpty(path) ? null : World.FindPath("/" + path.Trim('/'));
        }

        /// <summary>
        /// The active objects under the root "Canvas" (or under path), two spaces of indent a level:
        /// name, then "text" of a Text, input="..." of an InputField, isOn=true|false, value=n of a Slider, and [click]
        /// ([disabled] when its Selectable is not interactable) where a pointer handler sits. Then what OnGUI drew last
        /// frame under the pseudo root "GUI" (labels, buttons with [click]). Null when path is not found.
        /// </summary>
        public static string Tree(string path = null)
        {
            var sb = new StringBuilder();
            if (path == null || path == "GUI")
            {
                if (path == null)
                {
                    var canvas = World.roots.FirstOrDefault(r => r.name == "Canvas" && r.activeInHierarchy);
                    foreach (var r in canvas != null ? new[] { canvas } : World.roots.Where(r => r.activeInHierarchy).ToArray()) Dump(r, 0, sb);
                }
                if (GuiRecord.last.Count > 0)
                {
                    sb.Append("GUI\n");
                    // A label of several lines (the log window's) is listed a line at a time.
                    foreach (var e in GuiRecord.last)
                        foreach (var line in e.Key.Contains('\n') ? e.Key.Split('\n').Where(l => l.Length > 0) : new[] { e.Key })
                            sb.Append("  ").Append(Escape(line)).Append(e.Value ? " [click]" : "").Append('\n');
                }
                return sb.ToString();
            }
            var go = Find(path);
            if (go == null) return null;
            Dump(go, 0, sb);
            return sb.ToString();
        }

        static string Escape(string s)
        {
            s = s.Replace("\\", "\\\\").Replace("\r", "").Replace("\n", "\\n").Replace("\"", "\\\"");
            return s.Length > 200 ? s.Substring(0, 200) + "..." : s;
        }

        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (var c in go.comps)
            {
                if (c is Behaviour b && !b.enabled) continue;
                if (c is Text t) sb.Append(" \"").Append(Escape(t.text)).Append('"');
                else if (c is InputField i) sb.Append(" input=\"").Append(Escape(i.text)).Append('"');
                else if (c is Toggle tg) sb.Append(" isOn=").Append(tg.isOn ? "true" : "false");
                else if (c is Slider sl) sb.Append(" value=").Append(sl.value.ToString(CultureInfo.InvariantCulture));
            }
            if (ExecuteEvents.CanHandleEvent<IPointerClickHandler>(go) || ExecuteEvents.CanHandleEvent<IPointerDownHandler>(go) || ExecuteEvents.CanHandleEvent<IPointerUpHandler>(go))
                sb.Append(go.comps.OfType<Selectable>().Any(s => s.enabled && !s.IsInteractable()) ? " [disabled]" : " [click]");
            sb.Append('\n');
            foreach (var k in go.transform.mKids.ToArray())
                if (k.gameObject.activeInHierarchy) Dump(k.gameObject, depth + 1, sb);
        }

        /// <summary>
        /// A pointer click as the EventSystem delivers it: selection, pointer down (nearest handler upwards), up, click.
        /// "GUI/label" presses an OnGUI button in the next frame. False when not found, inactive, or input is off
        /// (no enabled EventSystem).
        /// </summary>
        public static bool Click(string path)
        {
            if (path != null && path.StartsWith("GUI/"))
            {
                var label = path.Substring(4);
                if (!GuiRecord.last.Any(e => e.Value && e.Key == label)) return false;
                GuiRecord.press = label;
                return true;
            }
            var go = Find(path);
            var es = EventSystem.current;
            if (go == null || es == null || !es.isActiveAndEnabled) return false;
            var data = new PointerEventData(es) { button = PointerEventData.InputButton.Left, clickCount = 1, clickTime = Time.unscaledTime, eligibleForClick = true };
            data.pointerCurrentRaycast = data.pointerPressRaycast = new RaycastResult { gameObject = go };
            data.pointerEnter = data.rawPointerPress = go;
            es.SetSelectedGameObject(ExecuteEvents.GetEventHandler<ISelectHandler>(go) ?? go, data);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed ?? clickHandler;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (data.pointerPress != null && data.pointerPress == clickHandler) ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
            data.pointerPress = null;
            return true;
        }

        /// <summary>Types into the InputField at path as the keyboard would: text set (onValueChanged), then onEndEdit.</summary>
        public static bool Type(string path, string text)
        {
            var go = Find(path);
            var input = go == null ? null : go.comps.OfType<InputField>().FirstOrDefault();
            if (input == null || !input.isActiveAndEnabled || !input.IsInteractable()) return false;
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(go);
            try
            {
                input.text = text ?? "";
                input.onEndEdit.Invoke(input.text);
            }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        /// <summary>
        /// The tester's console: frames at about 30 a second; between frames one command a line from input:
        /// tree [path], click path, type path text, wait seconds, quit. End of input quits after about a second.
        /// </summary>
        public static void RunConsole(TextReader input, TextWriter output)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                try { string l; while ((l = input.ReadLine()) != null) lines.Add(l); }
                catch (IOException) { }
                lines.CompleteAdding();
            }) { IsBackground = true, Name = "console input" };
            reader.Start();
            var clock = Stopwatch.StartNew();
            var frame = TimeSpan.FromSeconds(Time.Step);
            var next = clock.Elapsed;
            while (!Application.quitRequested)
            {
                var left = next - clock.Elapsed;
                if (lines.TryTake(out var line, left > TimeSpan.Zero ? left : TimeSpan.Zero))
                {
                    if (!Execute(line, output)) break;
                    next = clock.Elapsed;
                    continue;
                }
                if (lines.IsCompleted)
                {
                    for (int i = 0; i < 30 && !Application.quitRequested; i++) { Thread.Sleep(frame); Step(); }
                    WaitUntil(() => !WWW.Busy || Application.quitRequested, 10);
                    break;
                }
                if (clock.Elapsed < next) continue;
                Step();
                next = clock.Elapsed + frame;
            }
            foreach (var mb in World.behaviours.ToArray())
                if (mb.awoken && !mb.destroyed) World.Call(mb, "OnApplicationQuit");
            output.Flush();
        }

        static bool Execute(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0) return true;
            int sp = line.IndexOf(' ');
            var cmd = sp < 0 ? line : line.Substring(0, sp);
            var rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "tree":
                    output.Write(Tree(rest.Length == 0 ? null : rest) ?? "not found\n");
                    break;
                case "click":
                    output.WriteLine(Click(rest) ? "ok" : "not found");
                    break;
                case "type":
                    string path, text;
                    if (rest.StartsWith("\""))
                    {
                        int q = rest.IndexOf('"', 1);
                        path = q < 0 ? rest.Substring(1) : rest.Substring(1, q - 1);
                        text = q < 0 ? "" : rest.Substring(q + 1).TrimStart();
                    }
                    else
                    {
                        int s = rest.IndexOf(' ');
                        path = s < 0 ? rest : rest.Substring(0, s);
                        text = s < 0 ? "" : rest.Substring(s + 1);
                    }
                    output.WriteLine(Type(path, text) ? "ok" : "not found");
                    break;
                case "wait":
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) Wait(seconds);
                    else output.WriteLine("usage: wait <seconds>");
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + cmd + " (tree [path], click <path>, type <path> <text>, wait <seconds>, quit)");
                    break;
            }
            output.Flush();
            return true;
        }
    }
}
