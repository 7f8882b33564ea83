// Stand-in for the Unity engine: Resources (data files next to the binaries, prefab descriptions, blank placeholders for missing art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Reads files from a Resources folder beside the running binaries, not from assets built into
    /// the player as Unity does.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
        static readonly string[] sExts = { ".json", ".txt", ".bytes" };
        static readonly string[] sKeys = { "name", "active", "components", "text", "fields", "children" };
        internal static void Clear() { sCache.Clear(); }

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FileOf(string path)
        {
            return sExts.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>
        /// A data file gives a TextAsset (a .json that is a prefab description gives a prefab); with no file a prefab
        /// gives a lenient placeholder, art a blank placeholder of the asked type, a TextAsset null. Untyped loads of a
        /// missing file guess the type from the folder ("Sounds/" audio, "Materials/" a material, else a prefab).
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            var key = type.FullName + ":" + path;
            if (sCache.TryGetValue(key, out var cached) && cached) return cached;
            var file = FileOf(path);
            Object r;
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Load(path, typeof(GameObject)) as GameObject;
                return go != null ? go.GetComponent(type) : null;
            }
            if (file != null && (type == typeof(Object) || type == typeof(GameObject)))
            {
                var bytes = File.ReadAllBytes(file);
                var desc = file.EndsWith(".json") ? Description(bytes) : null;
                r = desc != null ? Prefab(desc.Value, path) : type == typeof(GameObject) ? Placeholder(path) : new TextAsset(bytes) { name = Path.GetFileName(path) };
            }
            else if (type == typeof(TextAsset)) r = file != null ? new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } : null;
            else if (type == typeof(Object))
            {
                var top = path.Split('/')[0];
                // An untyped load of a missing path still returns a blank clip, a blank material
                // or a placeholder; Unity returns null when nothing is found at the path.
                r = top.StartsWith("Sound") || top.StartsWith("Audio") ? Blank(typeof(AudioClip), path) : top.StartsWith("Material") ? Blank(typeof(Material), path) : Placeholder(path);
            }
            else r = type == typeof(GameObject) ? Placeholder(path) : Blank(type, path);
            if (r != null) sCache[key] = r;
            return r;
        }

        static Object Blank(Type type, string path)
        {
            var name = Path.GetFileName(path);
            if (type == typeof(Sprite)) return new Sprite { texture = new Texture2D(64, 64) { name = name }, rect = new Rect(0, 0, 64, 64), name = name };
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(64, 64) { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type.IsAbstract || type.GetConstructor(World.AllFields, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        static GameObject Placeholder(string path)
        {
            var go = new GameObject(Path.GetFileName(path), true) { lenient = true };
            World.MakeRect(go);
            return go;
        }

        static JsonElement? Description(byte[] bytes)
        {
            try
            {
                var e = JsonDocument.Parse(bytes).RootElement;
                if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty("name", out var n) || n.ValueKind != JsonValueKind.String) return null;
                return e.EnumerateObject().All(p => sKeys.Contains(p.Name)) ? e : (JsonElement?)null;
            }
            catch (JsonException) { return null; }
        }

        static GameObject Prefab(JsonElement desc, string path)
        {
            var nodes = new List<KeyValuePair<GameObject, JsonElement>>();
            var root = Build(desc, null, nodes);
            foreach (var p in nodes)
            {
                if (p.Value.TryGetProperty("fields", out var fields))
                    foreach (var f in fields.EnumerateObject()) SetField(p.Key, f.Name, f.Value, path);
                foreach (var c in p.Key.comps.Skip(1).ToArray()) World.Fill(c);
            }
            return root;
        }

        static GameObject Build(JsonElement n, Transform parent, List<KeyValuePair<GameObject, JsonElement>> nodes)
        {
            var go = new GameObject(n.GetProperty("name").GetString(), true) { lenient = true };
            World.MakeRect(go);
            if (n.TryGetProperty("active", out var a)) go.mActive = a.ValueKind != JsonValueKind.False;
            if (parent != null) go.transform.SetParent(parent, false);
            nodes.Add(new KeyValuePair<GameObject, JsonElement>(go, n));
            if (n.TryGetProperty("children", out var kids)) foreach (var k in kids.EnumerateArray()) Build(k, go.transform, nodes);
            if (n.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var t = FindType(c.GetString());
                    if (t == null) Debug.LogError("Prefab description: unknown component " + c.GetString());
                    else World.Add(go, t, false);
                }
            if (n.TryGetProperty("text", out var text)) go.GetComponent<UI.Text>().text = text.GetString();
            return go;
        }

        static Type FindType(string name)
        {
            if (name.IndexOf('.') < 0)
                foreach (var ns in new[] { "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems." })
                {
                    var t = typeof(Object).Assembly.GetType(ns + name);
                    if (t != null) return t;
                }
            return AppDomain.CurrentDomain.GetAssemblies().Select(asm => asm.GetType(name)).FirstOrDefault(t => t != null);
        }

        static void SetField(GameObject go, string name, JsonElement value, string path)
        {
            foreach (var c in go.comps.Skip(1))
                for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var f = t.GetField(name, World.AllFields | BindingFlags.DeclaredOnly);
                    if (f == null) continue;
                    try { f.SetValue(c, Convert(value, f.FieldType, go.transform)); }
                    catch (Exception e) { Debug.LogError("Prefab description " + path + ": field " + name + ": " + e.Message); }
                    break;
                }
        }

        static object Convert(JsonElement v, Type type, Transform at)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var t = at.Find(v.GetString());
                return type == typeof(GameObject) ? t.gameObject : typeof(Transform).IsAssignableFrom(type) ? (object)t : t.gameObject.GetComponent(type);
            }
            var elem = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (elem != null && v.ValueKind == JsonValueKind.Array)
            {
                var items = v.EnumerateArray().Select(e => Convert(e, elem, at)).ToArray();
                var arr = Array.CreateInstance(elem, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return type.IsArray ? arr : Activator.CreateInstance(type, arr);
            }
            return JsonSerializer.Deserialize(v.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
        }

        /// <summary>Loads at once; a coroutine yielding the request resumes in the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load(path, typeof(T)), isDone = true }; }
        /// <summary>
        /// Empty in this stub, so nothing is freed; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
