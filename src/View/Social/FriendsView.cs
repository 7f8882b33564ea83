using System;
using UnityEngine;

namespace Galletor.Hunter.View.Social
{
    /// <summary>
    /// Friend list shown in the Friend tab of the social screen (prefab "GUI/Social/FriendsView").
    /// </summary>
    public class FriendsView : MonoBehaviour
    {
        public void Init()
        {
            throw new NotImplementedException("social: friend list (User.getFriends, apply, agree, refuse, delFriend)");
        }
    }
}
