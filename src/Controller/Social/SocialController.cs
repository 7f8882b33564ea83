/*
 * Drives the social screen, which has two tabs, friends and worship, sharing one bottom content
 * area. Init shows the view, sets the HUD bar, and opens the tab selected by type. Each tab switch
 * moves the "Icon/Choose" highlight to the clicked button, destroys the current content, and
 * builds that tab's prefab under BottomGO. ChooseBtn holds the highlighted button between
 * switches.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Controller;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Social;
using Galletor.Hunter.View.Social;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Market;

namespace Galletor.Hunter.Controller.Social
{
    public class SocialController : BasicSceneController<SocialView>
    {
        #region 属性
        public enum SocialType {
          Worship,
          Friend
        }

        private static readonly SocialController mInstance = new SocialController();
        public static SocialController Instance {
            get { return mInstance; }
        }
        private GameObject ChooseBtn;
        /// <summary>
        /// Recorded only by Init; clicking a tab button does not update it.
        /// </summary>
        private SocialType currentType;
        #endregion

        #region 创建方法
        /// <summary>
        /// Defaults open the friends tab; worshiptype is used only when type is Worship.
        /// </summary>
        public void Init(SocialType type  = SocialType.Friend,WorshipType worshiptype=WorshipType.lv)
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns|HUDViewState.Bottom);
            currentType = type;
            switch (currentType)
            {
                case SocialType.Friend:
                    SetFriendView();
                    break;
                case SocialType.Worship:
                    SetWorshipView(worshiptype);
                    break;
                default:
                    break;

            }
        }

        private void SetFriendView()
        {
            
            // The old highlight is turned off only when a different button was highlighted before;
            // the first call finds ChooseBtn null and skips this step.
            if (ChooseBtn != View.FriendBtn.gameObject && ChooseBtn!=null)
                ChooseBtn.transform.FindChild("Icon/Choose").gameObject.SetActive(false);
            ChooseBtn = View.FriendBtn.gameObject;
            ChooseBtn.transform.FindChild("Icon/Choose").gameObject.SetActive(true);
            // Old tab content is destroyed before the new prefab is created, so BottomGO holds
            // only the active tab's content.
            DisplayUtils.DestoryAllChildren(View.BottomGO.transform);
            GameObject content = CreateUi("GUI/Social/FriendsView", View.BottomGO);
            content.GetComponent<FriendsView>().Init();
            }
        private void SetWorshipView(WorshipType type)
        {
            if (ChooseBtn != View.WorshipBtn.gameObject && ChooseBtn != null)
                ChooseBtn.transform.FindChild("Icon/Choose").gameObject.SetActive(false);
            ChooseBtn = View.WorshipBtn.gameObject;
            ChooseBtn.transform.FindChild("Icon/Choose").gameObject.SetActive(true);
            DisplayUtils.DestoryAllChildren(View.BottomGO.transform);
            GameObject content = CreateUi("GUI/Social/Worship/WorshipView", View.BottomGO);
            // Opens the worship content on its first page, filtered by the given worship type.
            content.GetComponent<WorshipView>().ShowFirstPage(type);
        }
        #endregion

        #region override
        protected override void OnBind(SocialView view)
        {
            base.OnBind(view);
            view.FriendBtn.onClick.AddListener(SetFriendView);
            // A worship tab click always opens with WorshipType.lv, whatever type Init was given.
            view.WorshipBtn.onClick.AddListener(() => SetWorshipView(WorshipType.lv));
        }

    /// <summary>
    /// 创建预设UI
    /// </summary>
    /// <param name="prefabPath"></param>
    /// <returns></returns>
    public GameObject CreateUi(string prefabPath, GameObject parent)
    {
        // Same helper as in the smelt controller: it instantiates a Resources prefab under the
        // parent, resets the local transform, and sets a zero sizeDelta so the size follows the
        // anchors.
        UnityEngine.Object prefab = Resources.Load(prefabPath);
        var newUi = GameObject.Instantiate(prefab) as GameObject;
        if (parent != null)
            newUi.transform.SetParent(parent.transform);
        newUi.transform.localScale = Vector3.one;
        newUi.transform.localPosition = Vector3.zero;
        newUi.transform.localEulerAngles = Vector3.zero;
        newUi.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        return newUi;
    }
        #endregion
    }
}
