using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galletor.Hunter.View
{
    /// <summary>
    /// Click handler added at run time to list rows; hands the clicked GameObject to onClickExt.
    /// </summary>
    public class ButtonExt : MonoBehaviour, IPointerClickHandler
    {
        public event Action<GameObject> onClickExt;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClickExt != null)
                onClickExt(gameObject);
        }
    }
}
