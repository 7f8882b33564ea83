using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Social
{
    /// <summary>
    /// Social screen: the Friend and Worship tabs (each with a child "Icon/Choose") and BottomGO,
    /// which holds the content view of the chosen tab.
    /// </summary>
    [RequirePrefab("GUI/Social/SocialView")]
    public class SocialView : SceneBase
    {
        public Button FriendBtn;
        public Button WorshipBtn;
        public GameObject BottomGO;
    }
}
