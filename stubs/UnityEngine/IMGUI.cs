// Stand-in for the Unity engine: IMGUI (GUI, GUILayout, GUIStyle, ...). What OnGUI draws in a frame is recorded for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class GuiRecord
    {
        internal static List<KeyValuePair<string, bool>> current = new List<KeyValuePair<string, bool>>(), last = new List<KeyValuePair<string, bool>>();
        internal static string press;
        internal static void Begin() { current = new List<KeyValuePair<string, bool>>(); }
        internal static void End() { last = current; press = null; }
        internal static void Label(string text) { current.Add(new KeyValuePair<string, bool>(text ?? "", false)); }
        internal static bool Button(string text)
        {
            text = text ?? "";
            current.Add(new KeyValuePair<string, bool>(text, true));
            if (!GUI.enabled || press != text) return false;
            press = null;
            GUI.changed = true;
            return true;
        }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public bool richText;
        public RectOffset margin = new RectOffset();
        public FontStyle fontStyle;
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static bool enabled = true, changed;

        public static void Label(Rect position, string text) { GuiRecord.Label(text); }
        public static bool Button(Rect position, string text) { return GuiRecord.Button(text); }
        /// <summary>The window's title is recorded as a label, then its contents are drawn at once.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            GuiRecord.Label(text);
            func(id);
            return clientRect;
        }
        /// <summary>
        /// Does nothing, so windows cannot be dragged, unlike Unity.
        /// </summary>
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        static readonly GUILayoutOption sOption = new GUILayoutOption();
        /// <summary>
        /// The width, and the height below, is ignored and one shared option is returned, unlike
        /// Unity, which sizes the element by it.
        /// </summary>
        public static GUILayoutOption Width(float width) { return sOption; }
        public static GUILayoutOption Height(float height) { return sOption; }
        public static void Label(string text, params GUILayoutOption[] options) { GuiRecord.Label(text); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GuiRecord.Label(content.text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GuiRecord.Button(text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>
        /// Returns the given position unchanged, unlike Unity, which returns it updated by
        /// scrolling input.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
