using UnityEngine;

namespace Galletor.Hunter.View
{
    /// <summary>
    /// One tab of a SelectBar. Subclasses show the selected state (LeaderTabItem tints its image).
    /// </summary>
    public class SelectItem : MonoBehaviour
    {
        public bool IsSelected { get; private set; }

        public virtual void SetSelected(bool selected)
        {
            IsSelected = selected;
        }
    }
}
