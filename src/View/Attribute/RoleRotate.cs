using UnityEngine;
using UnityEngine.EventSystems;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Turns the shown hero around its vertical axis while it is dragged sideways.
	/// </summary>
	public class RoleRotate : MonoBehaviour, IDragHandler
	{
		public void OnDrag(PointerEventData eventData) {
			transform.Rotate(0, -eventData.delta.x, 0);
		}
	}
}
