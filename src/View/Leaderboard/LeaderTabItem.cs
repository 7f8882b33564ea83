/*
 * Marks a leaderboard tab as selected by tinting its child "Image" yellow, or white when it is not
 * selected.
 */
using UnityEngine;

namespace Galletor.Hunter.View.Leaderboard
{
    public class LeaderTabItem : SelectItem
    {
        private UnityEngine.UI.Image _image;
        // Use this for initialization
        void Awake()
        {
            _image = transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
        }

        public override void SetSelected(bool selected)
        {
            _image.color = selected ? Color.yellow : Color.white;
        }
    }

}
