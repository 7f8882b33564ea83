using UnityEngine;
using UnityEngine.EventSystems;

namespace Galletor.Hunter.Framework.Event
{
    /// <summary>
    /// Click listener on any GameObject; the pointer click reaches it through the EventSystem.
    /// </summary>
    public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
    {
        public delegate void VoidDelegate(GameObject go);

        public VoidDelegate onClick;

        public static EventTriggerListener Get(GameObject go)
        {
            var listener = go.GetComponent<EventTriggerListener>();
            if (listener == null) listener = go.AddComponent<EventTriggerListener>();
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null) onClick(gameObject);
        }
    }
}
