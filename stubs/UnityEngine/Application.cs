// Stand-in for the Unity engine: Debug, Application, PlayerPrefs, SystemInfo, Screen, Input, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output, prefixed with their LogType and without a stack trace,
        /// whereas Unity sends them to its console and log file.
        /// </summary>
        static void Write(LogType type, object message) { Console.Out.WriteLine("[" + type + "] " + (message ?? "Null")); }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        internal static bool quitRequested;
        /// <summary>
        /// The folder of the running executable, whereas Unity gives the project's Assets folder in
        /// the editor or the player's data folder in a build.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>Ends the tester's console after the current frame.</summary>
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>Kept in playerprefs.json in the working folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> sPrefs;
        static string File { get { return Path.Combine(Environment.CurrentDirectory, "playerprefs.json"); } }
        static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                if (sPrefs != null) return sPrefs;
                try { sPrefs = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)) : null; }
                catch (JsonException) { sPrefs = null; }
                return sPrefs ?? (sPrefs = new Dictionary<string, JsonElement>());
            }
        }
        static void Set(string key, object value) { Prefs[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Only the machine and user names feed this hash, so each user account on one
                // machine gets its own id, unlike Unity, which derives it from the device's
                // hardware.
                var id = Environment.MachineName + "|" + Environment.UserName;
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(id))).Replace("-", "").ToLowerInvariant();
            }
        }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int maxTextureSize { get { return 4096; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable fields, unlike Unity, whose read-only properties report the window's
        /// current size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    /// <summary>No device: nothing is ever pressed (clicks come through the host's click command).</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButtonUp(int button) { return false; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>src imports this namespace but calls nothing in it; the stand-in has one scene, the one the host builds.</summary>
    public static class SceneManager { }
}
