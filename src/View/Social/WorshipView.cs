/*
 * Runs the worship leaderboard screen with six category tabs and pages of ten rows. ShowFirstPage
 * binds every button and selects a tab; SetButton moves the highlight and Init fetches that
 * category's ranking. The response fills the full list, the ids already worshipped today and the
 * player's own rank, and then the rows, pager, worship counter and own rank are drawn. Paging only
 * slices the fetched list without another request. Rows share the daily worship count through
 * GetWorshipTime and SetWorshipTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Player;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Social
{
    public class WorshipView: MonoView
    {
        /// <summary>
        /// 按钮
        /// </summary>
        public Button LevelBtn;
        public Button BattleNumBtn;
        public Button LikewiseBtn;
        public Button EternalBtn;
        public Button MountBtn;
        public Button GodHoodBtn;

        /// <summary>
        /// 排行列表
        /// </summary>
        public GameObject RankListGrid;

        public Text MyRankText;
        /// <summary>
        /// 膜拜次数
        /// </summary>
        public Text LastWorshipTimeText;

        public Text PageText;
        public Button LeftBtn;
        public Button RightBtn;
        /// <summary>
        /// Full ranking of the current category; pages are cut from it locally.
        /// </summary>
        private List<WorshipVO> currentList;
        /// <summary>
        /// 已被膜拜过的id
        /// </summary>
        private List<int> WorshipList;
        private int myRank;
        private WorshipType currentType;
        private int currentPage;
        /// <summary>
        /// Tab currently highlighted through its Select child.
        /// </summary>
        private GameObject chooseBtn;
        protected override void Awake()
        {
            // Sets label sprites for the tab images under BtnGrid from paths ResourceManager
            // resolves.
            String path = ResourceManager.GetPath(false, true, "Activity/zi_dengji");
            CachedTransform.Find("BtnGrid/LevelBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Activity/zi_shenge");
            CachedTransform.Find("BtnGrid/GodHoodBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Activity/zi_shenqi");
            CachedTransform.Find("BtnGrid/LikewiseBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Activity/zi_shenshou");
            CachedTransform.Find("BtnGrid/EternalBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Activity/zi_zhanli");
            CachedTransform.Find("BtnGrid/BattleNumBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }


        public void ShowFirstPage(WorshipType type = WorshipType.lv)
        {
            // Listeners are bound before selecting, so a tab is only chosen once the buttons are
            // wired; the level tab is the default.
            OnBind();
            switch (type)
            {
                case WorshipType.lv:
                    SetButton(LevelBtn.gameObject,WorshipType.lv);
                    break;
                case WorshipType.fight:
                    SetButton(BattleNumBtn.gameObject, WorshipType.fight);
                    break;
                case WorshipType.likewise:
                    SetButton(LikewiseBtn.gameObject, WorshipType.likewise);
                    break;
                case WorshipType.mount:
                    SetButton(MountBtn.gameObject, WorshipType.mount);
                    break;
                case WorshipType.eternal:
                    SetButton(EternalBtn.gameObject, WorshipType.eternal);
                    break;
                case WorshipType.godhood:
                    SetButton(GodHoodBtn.gameObject, WorshipType.godhood);
                    break;
            }
        }

        private void Init(WorshipType type)
        {
            currentType = type;
            // A new category always starts on page 1; the category is sent by its enum name, for
            // example fight.
            currentPage = 1;
            WWWForm wwf = new WWWForm();
            wwf.AddField("type", type.ToString());
            HTTP.JsonAct("?act=Ranking.main", wwf, ret =>
            {
                currentList = ret.data["list"].GetType<WorshipVO[]>().ToList();
                // The worshipped ids must be in place before SetRankGrid, which checks each row's
                // uid against them.
                WorshipList = ret.data["worship"].GetType<int[]>().ToList();
                myRank = (int) ret.data["myrank"];
                SetRankGrid();
                SetPage();
                SetWorshipTime();
                SetMyRank();
            },true,false);
        }

        private void SetPage()
        {
            // Rounds up: 25 entries give 3 pages, 20 give 2, and an empty list gives 0, which
            // hides the right button.
            int totalPage = currentList.Count%10 == 0 ? currentList.Count/10 : currentList.Count/10 + 1;
            if (currentPage >= totalPage)
            {
                RightBtn.gameObject.SetActive(false);
            }
            else
            {
                RightBtn.gameObject.SetActive(true);
            }
            // Page 1 hides the left button, so ClickLeftBtn never takes the page below 1.
            if (currentPage == 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                LeftBtn.gameObject.SetActive(true);
            }
            PageText.text = string.Format("{0}/{1}",currentPage,totalPage);
        }

        private void SetMyRank()
        {
            // A rank of 0 or less means the player is not on the list, shown as localized text in
            // red.
            if (myRank > 0)
            {
                MyRankText.text = string.Format("<color=#57F10B>{0}</color>",myRank);
            }
            else
            {
                MyRankText.text = string.Format("<color=#E41401>{0}</color>", Singleton<LanguageSystem>.Instance.getText("activity", "not on list"));
            }
        }

        public int GetWorshipTime()
        {
            return WorshipList.Count;
        }

        /// <summary>
        /// A uid of 0 only redraws the counter; any other uid is appended before counting.
        /// </summary>
        public void SetWorshipTime(int uid = 0)
        {
            if (uid != 0)
            {
                WorshipList.Add(uid);
            }
            var color = "#57F10B";
            // Red from 10 worships on, the same point where a row refuses to worship.
            if (WorshipList.Count > 9)
            {
                color = "#E41401";
            }
            LastWorshipTimeText.text = string.Format(Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "worship time", color, WorshipList.Count));
        }
        /// <summary>
        /// 设置排行列表
        /// </summary>
        private void SetRankGrid()
        {
            DisplayUtils.DestoryAllChildren(RankListGrid.transform);
            // Page 3 covers indexes 20 to 29; the loop stops early at the end of the list, and i +
            // 1 gives each row's absolute rank.
            var start = (currentPage - 1)*10;
            for (int i = start; i < start + 10; i++)
            {
                if (i >= currentList.Count)
                {
                    break;
                }
                var row = DisplayUtils.CreateUiToParent("GUI/Social/Worship/WorshipRankDetail", RankListGrid.transform);
                row.GetComponent<WorshipRankDetail>().Init(currentType, currentList[i], WorshipList.Contains(currentList[i].uid), i + 1,this);
            }
        }
        /// <summary>
        /// No bounds check here; SetPage hides the button on the first page.
        /// </summary>
        private void ClickLeftBtn()
        {
            currentPage --;
            SetPage();
            SetRankGrid();
        }
        /// <summary>
        /// No bounds check here; SetPage hides the button on the last page.
        /// </summary>
        private void ClickRightBtn()
        {
            currentPage++;
            SetPage();
            SetRankGrid();
        }

        private void SetButton(GameObject btn,WorshipType type)
        {
            // Pressing the selected tab while the view is active and enabled is ignored; otherwise
            // the same tab refetches.
            if (chooseBtn == btn && isActiveAndEnabled)
            {
                return;
            }
            if (chooseBtn != null)
            {
                chooseBtn.transform.FindChild("Select").gameObject.SetActive(false);
            }
            chooseBtn = btn;
            chooseBtn.transform.FindChild("Select").gameObject.SetActive(true);
            Init(type);
        }

        protected void OnBind()
        {
            // Each button is cleared before binding, so repeated ShowFirstPage calls leave one
            // handler per button.
            LevelBtn.onClick.RemoveAllListeners();
            LevelBtn.onClick.AddListener(() =>
            {
                SetButton(LevelBtn.gameObject, WorshipType.lv);
            });
            BattleNumBtn.onClick.RemoveAllListeners();
            BattleNumBtn.onClick.AddListener(() =>
            {
                SetButton(BattleNumBtn.gameObject, WorshipType.fight);
            });
            LikewiseBtn.onClick.RemoveAllListeners();
            LikewiseBtn.onClick.AddListener(() =>
            {
                SetButton(LikewiseBtn.gameObject, WorshipType.likewise);
            });
            EternalBtn.onClick.RemoveAllListeners();
            EternalBtn.onClick.AddListener(() =>
            {
                SetButton(EternalBtn.gameObject, WorshipType.eternal);
            });
            MountBtn.onClick.RemoveAllListeners();
            MountBtn.onClick.AddListener(() =>
            {
                SetButton(MountBtn.gameObject, WorshipType.mount);
            });
            GodHoodBtn.onClick.RemoveAllListeners();
            GodHoodBtn.onClick.AddListener(() =>
            {
                SetButton(GodHoodBtn.gameObject, WorshipType.godhood);
            });
            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(ClickLeftBtn);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(ClickRightBtn);
        }
    }
}
