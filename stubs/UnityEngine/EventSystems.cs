// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, pointer events, handler interfaces, EventTrigger, ExecuteEvents).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> sAll = new List<EventSystem>();
        bool mSelecting;
        public static EventSystem current { get { return sAll.Count > 0 ? sAll[0] : null; } set { sAll.Remove(value); if (value != null) sAll.Insert(0, value); } }
        public GameObject currentSelectedGameObject { get; private set; }

        protected void OnEnable() { if (!sAll.Contains(this)) sAll.Add(this); }
        protected void OnDisable() { sAll.Remove(this); }
        internal static void Clear() { sAll.Clear(); }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call made while a selection is under way returns silently here, unlike
            // Unity, which logs an error before returning.
            if (mSelecting || selected == currentSelectedGameObject) return;
            mSelecting = true;
            ExecuteEvents.Execute(currentSelectedGameObject, pointer, ExecuteEvents.deselectHandler);
            currentSelectedGameObject = selected;
            ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            mSelecting = false;
        }
    }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is ignored, unlike Unity, where the event data keeps a
        /// reference to it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { public GameObject gameObject; }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter, rawPointerPress, pointerPress;
        public RaycastResult pointerCurrentRaycast, pointerPressRaycast;
        public bool eligibleForClick;
        public int clickCount;
        public float clickTime;
        public Vector2 position, delta;
        public InputButton button;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        /// <summary>
        /// Event data that is not a PointerEventData reaches the handler as null through the
        /// as-cast, here and in the two lines below, unlike Unity, which throws an
        /// ArgumentException.
        /// </summary>
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown(d as PointerEventData);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp(d as PointerEventData);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick(d as PointerEventData);
        public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
        public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);

        static IEnumerable<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            return go.comps.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);
        }
        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return go != null && go.activeInHierarchy && Handlers<T>(go).Any(); }

        /// <summary>Calls the handler on every component of target that implements T; exceptions are logged as Unity does.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var hs = Handlers<T>(target).ToList();
            foreach (var h in hs)
            {
                if (h is Object o && o.destroyed) continue;
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return hs.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            var go = GetEventHandler<T>(root);
            if (go != null) Execute(go, eventData, callbackFunction);
            return go;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7, UpdateSelected = 8,
        Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    /// <summary>
    /// Only pointer down, up and click reach the entries here, so entries for any other
    /// EventTriggerType are never invoked, unlike Unity's EventTrigger, which handles every type.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers { get { return m_Delegates ?? (m_Delegates = new List<Entry>()); } set { m_Delegates = value; } }
        [Obsolete("Please use triggers instead")]
        public List<Entry> delegates { get { return triggers; } set { triggers = value; } }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }
}
