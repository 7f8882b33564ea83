/*
 * Fills one row of the worship leaderboard. WorshipView creates the row and calls Init with the
 * ranking category, the player's record, whether this player was already worshipped today, the
 * row's 1-based rank and itself. Init draws the shared fields (rank badge, VIP icon, level and
 * name, worship count, button state) and then the one column that depends on the category.
 * Pressing worship posts to the server; on success the row raises its own count, greys the button
 * and reports the uid to the parent, which keeps the shared daily count. Tapping the row opens a
 * menu to view the player or add them as a friend.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Social;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.View.Social
{
    public class WorshipRankDetail :MonoBehaviour
    {
        public GameObject RankImageGo;
        public Text RankText;
        public GameObject VipGo;
        public Image VipLv;
        public Text UserInfoText;
        public Text WorshipText;
        public Text UserRankInfoText;
        public GameObject UserBattleNumGO;
        public ImgStrView UserBattleNumISV;
        public Button WorshipButton;
        public Text AddExpText;
        /// <summary>
        /// Eleven entries indexed by level, so the levels used below are read as indexes 0 through
        /// 10.
        /// </summary>
        private string[] numText = new string[] { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };
        private WorshipVO worshipInfo;
        private WorshipType worshipType;
        private WorshipView _view;
        /// <summary>
        /// 1-based position in the whole ranking, passed in by the parent as list index plus one.
        /// </summary>
        private int userRank;

        // Use this for initialization
        void Awake()
        {
            // Sets the worship button label and the power label sprites from the path
            // ResourceManager resolves, on children found by fixed path.
            String path = ResourceManager.GetPath(false, true, "Activity/zi_mobai");
            transform.Find("WorshipBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path= ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli");
            transform.Find("Power/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init(WorshipType type, WorshipVO info,bool hasWorship,int rank,WorshipView parent)
        {
            worshipType = type;
            worshipInfo = info;
            userRank = rank;
            _view = parent;
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            SetCommonInfo(hasWorship);
            SetSpecialInfo();
            // Rows are created fresh in WorshipView.SetRankGrid and initialised once there, so
            // this listener is added once per row.
            GetComponent<Button>().onClick.AddListener(ShowUserInfo);
        }

        private void SetCommonInfo(bool hasWorship)
        {
            
            // Ranks 1 to 3 use a badge image: the child named after the rank is shown, for example
            // child "2" for rank 2; rank 4 and below use plain text.
            if (userRank < 4)
            {
                RankImageGo.gameObject.SetActive(true);
                RankImageGo.transform.FindChild(userRank.ToString()).gameObject.SetActive(true);
                RankText.gameObject.SetActive(false);
            }
            else
            {
                RankImageGo.gameObject.SetActive(false);
                RankText.gameObject.SetActive(true);
                RankText.text = userRank.ToString();
            }
            if (worshipInfo.viplv > 0)
            {
                VipGo.transform.FindChild("VIP").gameObject.SetActive(false);
                VipGo.transform.FindChild("VIP2").gameObject.SetActive(true);
            }
            // The sprite is chosen by the VIP level number, for example icon/VipNum/3 for level 3.
            VipLv.overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + worshipInfo.viplv);
            UserInfoText.text = string.Format("<color=#57F10B>LV{0}</color> {1}",worshipInfo.lv,worshipInfo.name);
            WorshipText.text = string.Format("<color=#F8C888>被膜拜:</color><color=#57F10B>{0}次</color>", worshipInfo.worship);
            // Already worshipped rows get the grey material on the button and its label and cannot
            // be pressed.
            if (hasWorship)
            {
                WorshipButton.interactable = false;
                WorshipButton.GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
                WorshipButton.transform.FindChild("Image").GetComponent<Image>().material = Resources
                    .Load<Material>("Materials/Grey Material");
            }
            else
            {
                WorshipButton.interactable = true;
                WorshipButton.GetComponent<Image>().material = null;
                WorshipButton.transform.FindChild("Image").GetComponent<Image>().material = null;
                // Clearing listeners first keeps a single worship handler if this branch runs
                // again on the same row.
                WorshipButton.onClick.RemoveAllListeners();
                WorshipButton.onClick.AddListener(WorshipBtnClick);
            }
        }

        private void SetSpecialInfo()
        {
            switch (worshipType)
            {
                case WorshipType.lv:
                    SetLv();
                    break;
                case WorshipType.fight:
                    SetBattleNum();
                    break;
                case WorshipType.likewise:
                    SetLikewise();
                    break;
                case WorshipType.eternal:
                    SetEternal();
                    break;
                case WorshipType.mount:
                    SetMount();
                    break;
                case WorshipType.godhood:
                    SetGodHood();
                    break;
            }
        }
        private void WorshipBtnClick()
        {
            // The parent's list holds the ids worshipped today, so a count above 9 means ten
            // worships are used and no request is sent.
            if (_view.GetWorshipTime() > 9)
            {
                DialogSystem.Instance.ShowConfirmDialog("今日膜拜次数已用完");
                return;
            }
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("puid",worshipInfo.uid);
            HTTP.JsonAct("?act=Ranking.worShipOpt", wwwForm, ret =>
            {
                // The count is raised locally instead of refetching; SetCommonInfo(true) redraws
                // it and disables the button, and the parent appends the uid and refreshes its
                // counter text.
                worshipInfo.worship++;
                SetCommonInfo(true);
                _view.SetWorshipTime(worshipInfo.uid);
                ShowAddExp();
            }, true, false);
        }

        private void ShowUserInfo()
        {
            var mousePos = Input.mousePosition;
            // Five flags handed as they stand to the member button list dialog.
            var state = new[] {true, false, false,false, true};
            DialogSystem.Instance.ShowSocietyMemberBtnList(mousePos, null, name =>
            {
                switch (name)
                {
                    case MemberBtnListDialog.ButtonName.ViewInfo:
                        // The callback reopens the worship tab on this row's category once the
                        // player view is done.
                        AttributeController.Instance.ShowUser(worshipInfo.uid.ToString(), () =>
                        {
                            SocialController.Instance.Init(SocialController.SocialType.Worship, worshipType);
                        });
                        break;
                    case MemberBtnListDialog.ButtonName.AddFriend:
                        Singleton<FriendModel>.Instance.AddFriend(worshipInfo.uid);
                        break;
                }
            }, state);
        }

        private void ShowAddExp()
        {
            // The text rises 20 local units over half a second from wherever it sits now, then
            // hides.
            var y = AddExpText.transform.localPosition.y;
            AddExpText.gameObject.SetActive(true);
            AddExpText.transform.DOLocalMoveY(y + 20, 0.5f).OnComplete(() => AddExpText.gameObject.SetActive(false));
        }
        /// <summary>
        /// 等级
        /// </summary>
        private void SetLv()
        {
            // Shows the guild name in purple, or a placeholder in grey when the record has no
            // guild name.
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            var sociatyName = string.IsNullOrEmpty(worshipInfo.sociatyName) ? "暂无工会" : worshipInfo.sociatyName;
            UserRankInfoText.text = string.Format("<color=#57F10B>公会</color> <color={0}>{1}</color>",
                string.IsNullOrEmpty(worshipInfo.sociatyName) ? "#B8B8B8" : "#E30BFD", sociatyName);
        }

        /// <summary>
        /// 战斗力
        /// </summary>
        private void SetBattleNum()
        {
            // Power is drawn with the image-digit view instead of the shared text field, so the
            // two are toggled opposite ways.
            UserRankInfoText.gameObject.SetActive(false);
            UserBattleNumGO.gameObject.SetActive(true);
            UserBattleNumISV.SetValue(worshipInfo.score);
        }
        /// <summary>
        /// 神器
        /// </summary>
        private void SetLikewise()
        {
            // Looks up the artifact record by the id in the player's record; its level picks the
            // numeral from numText.
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            var artifact = Singleton<StaticHttpData>.Instance.GetArtifact(worshipInfo.likewise);
            UserRankInfoText.text = string.Format("<color=#57F10B>神器</color> <color=#FF7800>【{0}阶】{1}</color>", numText[artifact.level], artifact.name);
        }
        /// <summary>
        /// 神兽
        /// </summary>
        private void SetEternal()
        {
            // Same lookup as SetLikewise, keyed by the record's eternal id.
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            var artifact = Singleton<StaticHttpData>.Instance.GetArtifact(worshipInfo.eternal);
            UserRankInfoText.text = string.Format("<color=#57F10B>神兽</color> <color=#FF7800>【{0}阶】{1}</color>", numText[artifact.level], artifact.name);
        }
        /// <summary>
        /// 神魂
        /// </summary>
        private void SetMount()
        {
            // Same lookup as SetLikewise, keyed by the record's mount id.
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            var artifact = Singleton<StaticHttpData>.Instance.GetArtifact(worshipInfo.mount);
            UnityEngine.Debug.Log(worshipInfo.mount);
            UserRankInfoText.text = string.Format("<color=#57F10B>神魂</color> <color=#FF7800>【{0}阶】{1}</color>", numText[artifact.level], artifact.name);
        }

        /// <summary>
        /// 神格
        /// </summary>
        private void SetGodHood()
        {
            // God level picks a numeral from numText, while the star count is printed as a plain
            // number.
            UserRankInfoText.gameObject.SetActive(true);
            UserBattleNumGO.gameObject.SetActive(false);
            UserRankInfoText.text = string.Format("<color=#57F10B>神格</color> <color=#FF7800>{0}阶{1}星</color>", numText[worshipInfo.godlv], worshipInfo.star);
        }
    }
}
