// Stand-in for the Unity engine: the scene graph (roots, messages by reflection, AddComponent, Instantiate, Destroy, placeholder prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class World
    {
        internal const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> pending = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static int sFillDepth;

        internal static IEnumerable<GameObject> AllObjects() { return roots.ToArray().SelectMany(r => Below(r, true)); }

        internal static IEnumerable<GameObject> Below(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !(go.asset ? go.mActive : go.activeInHierarchy)) yield break;
            yield return go;
            foreach (var k in go.transform.mKids.ToArray())
                foreach (var g in Below(k.gameObject, includeInactive)) yield return g;
        }

        internal static Transform Child(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.mKids.FirstOrDefault(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>The first active object at the path below t, trying each of same-named siblings (a hidden dialog under a shown one).</summary>
        static Transform ActiveChild(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t.gameObject.activeInHierarchy ? t : null;
            if (parts[i].Length == 0) return ActiveChild(t, parts, i + 1);
            foreach (var k in t.mKids.Where(k => k.name == parts[i]).ToArray())
            {
                var found = ActiveChild(k, parts, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>GameObject.Find: a path from a root object (or from any object), active objects only.</summary>
        internal static GameObject FindPath(string path)
        {
            bool rootOnly = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            var starts = roots.Where(r => r.name == parts[0]).Concat(rootOnly ? Enumerable.Empty<GameObject>() : AllObjects().Where(g => g.name == parts[0]));
            foreach (var s in starts)
            {
                var t = ActiveChild(s.transform, parts, 1);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(AllFields | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return methods[key] = m;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>Calls a message (no parameters) on a behaviour, as Unity does; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Behaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message, 0);
            if (m == null) return;
            var r = Invoke(b, m, null);
            if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
        }

        internal static void Send(IList<GameObject> gos, string name, object value, SendMessageOptions options)
        {
            int hits = 0;
            foreach (var go in gos)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.comps.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    var m = FindMethod(c.GetType(), name, 1);
                    if (m != null) { hits++; Invoke(c, m, new[] { value }); continue; }
                    m = FindMethod(c.GetType(), name, 0);
                    if (m != null) { hits++; Invoke(c, m, null); }
                }
            }
            if (hits == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !typeof(Transform).IsAssignableFrom(t) && !t.ContainsGenericParameters;
        }

        internal static void MakeRect(GameObject go)
        {
            var old = go.transform;
            if (old is RectTransform) return;
            var r = new RectTransform { mGo = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, mParent = old.mParent, mKids = old.mKids };
            foreach (var k in r.mKids) k.mParent = r;
            if (r.mParent != null) r.mParent.mKids[r.mParent.mKids.IndexOf(old)] = r;
            go.comps[0] = r;
            old.destroyed = true;
        }

        internal static Component Add(GameObject go, Type type, bool fill)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a concrete Component type");
                return null;
            }
            // In this stub, asking for a Transform returns the existing transform, whereas Unity
            // refuses a second Transform and returns null. Asking for a RectTransform replaces the
            // plain Transform, as in Unity.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) MakeRect(go);
                return go.transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (rc.m_Type0 == typeof(RectTransform)) MakeRect(go);
                else if (CanAdd(rc.m_Type0) && !go.comps.Any(rc.m_Type0.IsInstanceOfType)) Add(go, rc.m_Type0, fill);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGo = go;
            go.comps.Add(c);
            InitSerialized(c, 0);
            if (go.lenient && fill) Fill(c);
            if (c is MonoBehaviour mb && !go.asset)
            {
                behaviours.Add(mb);
                if (go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool on)
        {
            if (go.asset) return;
            foreach (var c in go.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (on) { if (!mb.awoken) Wake(mb); else if (mb.enabled) Call(mb, "OnEnable"); }
                else { if (mb.awoken && mb.enabled) Call(mb, "OnDisable"); mb.StopAllCoroutines(); }
            }
            foreach (var k in go.transform.mKids.ToArray()) if (k.gameObject.mActive) ActiveChanged(k.gameObject, on);
        }

        // ---- serialized fields (what Instantiate copies and AddComponent initialises) ----
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serialized.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(AllFields | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, 0))
                        l.Add(f);
            return serialized[type] = l.ToArray();
        }

        static bool Serializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t == typeof(decimal)) return true;
            if (depth > 0 && (t.IsArray || IsList(t))) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), depth + 1);
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0], depth + 1);
            if (t.IsGenericType || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            // Any struct counts as serializable here, as does decimal. Unity's serializer needs
            // [Serializable] on custom structs and does not serialize decimal.
            if (t.IsValueType) return true;
            return typeof(Events.UnityEventBase).IsAssignableFrom(t) || !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object New(Type t)
        {
            return t.GetConstructor(AllFields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>As Unity's serializer: serialized strings, arrays, lists and serializable classes are never null.</summary>
        static void InitSerialized(object o, int depth)
        {
            // Nested serializable classes are filled in only to depth 6 here, and CopyValue gives
            // null past that depth. Unity's serializer stops at a depth of 10.
            if (depth > 6) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsValueType) { var n = New(t); if (!IsList(t)) InitSerialized(n, depth + 1); f.SetValue(o, n); }
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) n.Add(CopyValue(e, map, depth));
                return n;
            }
            if (v.GetType().IsValueType && v.GetType().Namespace == "UnityEngine") return v;
            if (depth > 6) return null;
            var c = New(v.GetType());
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        /// <summary>Placeholder prefabs: a view component's empty GameObject/Transform/Component fields get children named after the fields.</summary>
        internal static void Fill(Component c)
        {
            if ((c.GetType().Namespace ?? "").StartsWith("UnityEngine") || sFillDepth > 3) return;
            sFillDepth++;
            try
            {
                foreach (var f in SerializedFields(c.GetType()))
                {
                    var t = f.FieldType;
                    if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) || f.GetValue(c) as Object != null) continue;
                    if (t != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(t) && !CanAdd(t)) continue;
                    var child = c.transform.Find(f.Name);
                    if (t == typeof(RectTransform)) MakeRect(child.gameObject);
                    f.SetValue(c, t == typeof(GameObject) ? child.gameObject : typeof(Transform).IsAssignableFrom(t) ? (object)child.gameObject.transform : child.gameObject.GetComponent(t));
                }
            }
            finally { sFillDepth--; }
        }

        internal static Transform MakeChild(Transform parent, string name)
        {
            var g = new GameObject(name, true) { lenient = true };
            if (parent is RectTransform) MakeRect(g);
            g.transform.SetParent(parent, false);
            g.asset = parent.gameObject.asset;
            return g.transform;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            if (src.transform.mParent != null && (worldStays || parent == null)) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            foreach (var kv in map.ToArray()) if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
            root.transform.SetParent(parent, worldStays);
            place?.Invoke(root.transform);
            foreach (var g in Below(root, true))
            {
                g.asset = false;
                behaviours.AddRange(g.comps.OfType<MonoBehaviour>());
            }
            if (parent == null) roots.Add(root);
            if (root.activeInHierarchy) ActiveChanged(root, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, mActive = src.mActive, lenient = src.lenient };
            map[src] = go;
            if (src.transform is RectTransform) MakeRect(go);
            CopyFields(src.transform, go.transform, null);
            map[src.transform] = go.transform;
            foreach (var c in src.comps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.mGo = go;
                go.comps.Add(n);
                map[c] = n;
            }
            foreach (var k in src.transform.mKids)
            {
                var kc = CopyTree(k.gameObject, map).transform;
                kc.mParent = go.transform;
                go.transform.mKids.Add(kc);
            }
            return go;
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object o, float at) { pending.Add(new KeyValuePair<Object, float>(o, at)); }

        internal static void FlushDestroy()
        {
            var due = pending.Where(p => p.Value <= Time.time).ToList();
            pending.RemoveAll(due.Contains);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                Kill(go, go.activeInHierarchy);
                var p = go.transform.mParent;
                if (p != null) p.mKids.Remove(go.transform); else roots.Remove(go);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (o is Component c)
            {
                KillComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject go, bool active)
        {
            foreach (var c in go.comps.ToArray()) KillComponent(c, active);
            foreach (var k in go.transform.mKids.ToArray()) Kill(k.gameObject, active && k.gameObject.mActive);
            go.destroyed = true;
        }

        static void KillComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                {
                    if (active && mb.enabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static void Clear()
        {
            foreach (var r in roots.ToArray()) DestroyNow(r);
            roots.Clear();
            behaviours.Clear();
            pending.Clear();
        }
    }
}
