/*
 * Loads the friend data with one request and builds two lists from it. In the friend list the
 * agree and refuse buttons are hidden; in the received requests they are shown. Each list is
 * cleared and rebuilt from ItemPrefab copies. Agreeing or refusing posts the row's uid and, on
 * success, calls Init again, which reloads both lists and the friend count from the server.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Social
{
    /// <summary>
    /// Friend list shown in the Friend tab of the social screen (prefab "GUI/Social/FriendsView"):
    /// the friends and the friend requests received, each request with agree and refuse.
    /// </summary>
    public class FriendsView : MonoBehaviour
    {
        public Transform FriendGrid;
        public Transform ApplyGrid;
        /// <summary>Row template: Name, Level, Power texts, AgreeBtn and RefuseBtn.</summary>
        public GameObject ItemPrefab;
        public Text FriendNumText;

        public void Init()
        {
            HTTP.JsonAct(UrlConfig.USER_GETFRIEND, null, ret =>
            {
                // this == null uses Unity's destroyed-object check, so a reply that arrives after
                // the view is destroyed is dropped.
                if (ret.IsError || this == null) return;
                List<JsonData> friends = ret.data["list"].asList();
                // The number shown counts friends only, not pending requests.
                FriendNumText.text = friends.Count.ToString();
                SetList(FriendGrid, friends, false);
                SetList(ApplyGrid, ret.data["applyList"].asList(), true);
            }, true, true);
        }

        private void SetList(Transform grid, List<JsonData> list, bool isApply)
        {
            // Init runs again after every agree or refuse, so old rows must go before the new ones
            // are added.
            DisplayUtils.DestoryAllChildren(grid);
            foreach (JsonData vo in list)
            {
                GameObject item = Instantiate(ItemPrefab);
                item.name = vo["name"].ToString();
                item.SetActive(true);
                item.transform.SetParentTo(grid);
                item.transform.FindChild("Name").GetComponent<Text>().text = vo["name"].ToString();
                item.transform.FindChild("Level").GetComponent<Text>().text = "LV." + vo["lv"];
                item.transform.FindChild("Power").GetComponent<Text>().text = vo["power"].ToString();
                string uid = vo["uid"].ToString();
                SetButton(item.transform.FindChild("AgreeBtn"), isApply, UrlConfig.USER_AGREE, uid);
                SetButton(item.transform.FindChild("RefuseBtn"), isApply, UrlConfig.USER_REFUSE, uid);
            }
        }

        /// <summary>
        /// Friend rows get listeners too, but with the buttons hidden they can't be clicked.
        /// </summary>
        private void SetButton(Transform btn, bool show, string act, string uid)
        {
            btn.gameObject.SetActive(show);
            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                WWWForm form = new WWWForm();
                form.AddField("uid", uid);
                HTTP.JsonAct(act, form, ret => { if (!ret.IsError) Init(); }, true, true);
            });
        }
    }
}
