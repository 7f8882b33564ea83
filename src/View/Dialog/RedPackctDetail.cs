/*
 * Represents one red packet in the red-packet dialog. Init shows the sender's name and keeps the
 * packet id, and the button posts that id to the rob action. It then shows the diamonds grabbed as
 * a top message.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Dialog
{
    public class RedPackctDetail : MonoBehaviour
    {
        public Text RedPackctText;
        public Button RobRedPackctButton;
        int RedPackctID;

        void Awake(){
            var path = ResourceManager.GetPath(false, true, "Activity/qianghongbao");
            transform.Find("Button/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }


        public void Init(LitJson.JsonData info)
        {
            var name = info["name"].GetType<string>();
            RedPackctText.text = string.Format("土豪玩家<color=#57F10B>{0}</color>发了个大红包！", name);
            // The id is cast from JSON as an int and is sent as the "id" form field.
            RedPackctID = (int)info["id"];
            RobRedPackctButton.onClick.AddListener(RobRedPackct);
        }

        /// <summary>
        /// 领取红包事件
        /// </summary>
        void RobRedPackct()
        {
            WWWForm form = new WWWForm();
            form.AddField("id", RedPackctID);

            HTTP.JsonAct("?act=User.robRedBag", form, delegate (GameResponse ret)
            {
                // The "diamond" field of the response is read as an int and shown in green.
                int num = (int)ret.data["diamond"];
                Singleton<TopMsgController>.Instance.showMsg(string.Format("<color=#57F10B>抢到 {0} 钻</color>", num));
            }, true, false);
        }
    }
}
