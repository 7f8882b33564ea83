using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using UnityEngine;

namespace Galletor.Hunter.Model.Friends
{
    /// <summary>
    /// Friend requests sent from other screens (ranking rows, arena rows).
    /// </summary>
    public class FriendModel : Singleton<FriendModel>
    {
        /// <summary>
        /// Sends a friend request to the player; the server's message is shown as a top message.
        /// </summary>
        public void AddFriend(int uid)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", uid);
            HTTP.JsonAct(UrlConfig.USER_APPLY, form, ret =>
            {
                if (!string.IsNullOrEmpty(ret.msg)) Singleton<TopMsgController>.Instance.showMsg(ret.msg);
            }, true, false);
        }
    }
}
