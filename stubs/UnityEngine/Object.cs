// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour (the object model).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId;
        internal readonly int id = ++sNextId;
        internal bool destroyed;
        string mName = "";
        public HideFlags hideFlags;

        public virtual string name { get { return mName; } set { mName = value ?? ""; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
        public override int GetHashCode() { return id; }
        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool x = Dead(a), y = Dead(b); return x || y ? x && y : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) World.QueueDestroy(obj, Time.time + t); }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) World.DestroyNow(obj); }
        /// <summary>
        /// Empty in this stub, so the call has no effect; in Unity it keeps the target alive when a
        /// new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return World.Clone(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return World.Clone(original, parent, false, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return World.Clone(original, null, true, t => { t.position = position; t.rotation = rotation; });
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        /// <summary>Active objects; those made by the host or the game come before placeholder-made ones.</summary>
        internal static Object[] FindObjectsOfType(Type type)
        {
            var all = World.AllObjects().Where(g => g.activeInHierarchy).OrderBy(g => g.lenient);
            if (type == typeof(GameObject)) return all.ToArray<Object>();
            return all.SelectMany(g => g.comps).Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)).ToArray<Object>();
        }

        internal virtual Object CloneAsset()
        {
            var o = (Object)MemberwiseClone();
            typeof(Object).GetField("id", World.AllFields).SetValue(o, ++sNextId);
            o.name = name + "(Clone)";
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool mActive = true, lenient, asset;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            comps.Add(new Transform { mGo = this });
            if (!asset) World.roots.Add(this);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActive; } }
        public bool activeInHierarchy { get { return !asset && !destroyed && mActive && (transform.mParent == null || transform.mParent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (mActive == value || destroyed) return;
            bool was = activeInHierarchy;
            mActive = value;
            if (was != activeInHierarchy) World.ActiveChanged(this, !was);
        }

        public Component AddComponent(Type type) { return World.Add(this, type, true); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            // On a lenient object, a missing component that World.CanAdd accepts is added and
            // returned here; Unity's GetComponent returns null when the component is absent.
            if (lenient && World.CanAdd(type)) return AddComponent(type);
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return World.Below(this, includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.mParent)
                if (t.gameObject.activeInHierarchy || asset) foreach (var c in t.gameObject.comps) if (c is T r) return r;
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { World.Send(new[] { this }, methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var l = new List<GameObject>();
            for (var t = transform; t != null; t = t.mParent) l.Add(t.gameObject);
            World.Send(l, methodName, value, options);
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            World.Send(World.Below(this, false).ToList(), methodName, parameter, options);
        }

        public static GameObject Find(string name) { return World.FindPath(name); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// In this stub any tag without an active match gives null; Unity throws when the tag is
        /// not defined in the tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return World.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
    }

    public class Component : Object
    {
        internal GameObject mGo;
        public GameObject gameObject { get { return mGo; } }
        public Transform transform { get { return mGo.transform; } }
        public override string name { get { return mGo.name; } set { mGo.name = value; } }
        public string tag { get { return mGo.tag; } set { mGo.tag = value; } }
        /// <summary>The Unity 4 shortcut for GetComponent&lt;Camera&gt;().</summary>
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Component GetComponent(Type type) { return mGo.GetComponent(type); }
        public T GetComponent<T>() { return mGo.GetComponent<T>(); }
        public T[] GetComponents<T>() { return mGo.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGo.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return mGo.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return mGo.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGo.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGo.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGo.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { mGo.SendMessage(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGo.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGo.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && mGo.activeInHierarchy) World.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return mEnabled && mGo != null && mGo.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = World.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in routines.ToArray()) if (c.method == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Only the one-type constructor exists here; Unity's RequireComponent also has
        /// constructors taking two and three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
