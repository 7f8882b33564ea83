/*
 * Shows the sibling object named Intro while the pointer is held on this object and hides it again
 * on release, so the tip is visible only during a press.
 */
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
	using UnityEngine.EventSystems;

	public class BattleNumTips : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
	{
		#region Implementation of IPointerDownHandler
	
		public void OnPointerDown(PointerEventData eventData)
		{
			transform.parent.FindChild("Intro").gameObject.SetActive(true);
		}

		#endregion
	
		#region Implementation of IPointerUpHandler
	
		public void OnPointerUp(PointerEventData eventData)
		{
			transform.parent.FindChild("Intro").gameObject.SetActive(false);
		}

		#endregion
	}
}
