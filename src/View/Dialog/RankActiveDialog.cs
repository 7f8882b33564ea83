/*
 * Dialog for the current ranking activity. Init requests the activity from the server, maps its
 * activitype index to a WorshipType and looks up the matching static reward data. It then fills
 * the title, the first-place name, the reward grids for three places and the countdown. Update
 * redraws the countdown each time another minute has passed. The view-rank button opens the social
 * worship view for the same type and closes the dialog.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using System;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.GameTime;
using LitJson;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Social;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Activity/RankActiviDlg")]
    public class RankActiveDialog : DialogBase
    {
        public Text TitleText;
        public Text LastTimeText;
        public Text RankText;
        public Button ViewRankBtn;
        public GameObject FirstGrid;
        public Text SecondRankText;
        public GameObject SecondGrid;
        public Text ThirdRankText;
        public GameObject ThirdGrid;

        /// <summary>
        /// Compared against TimeManager.NowServer, so it holds a server timestamp in seconds.
        /// </summary>
        private int endTime;
        private WorshipType currentType;
        /// <summary>
        /// Indexed by the server's activitype: index 0 is none, 1 is lv and so on up to 6 for
        /// fight; any index past 6 throws.
        /// </summary>
        private WorshipType[] types = new WorshipType[]{ WorshipType.none, WorshipType.lv, WorshipType.likewise ,WorshipType.mount ,WorshipType.eternal ,WorshipType.godhood ,WorshipType.fight};
        private RankActiveVO _rankActive;
        /// <summary>
        /// Seconds remaining at the last countdown redraw; Update compares against it.
        /// </summary>
        private int lastTime;

        /// <summary>
        /// Everything is filled inside the callback, so the dialog shows no data until the response
        /// arrives. Listeners are cleared before adding, so repeated Init calls leave one handler.
        /// </summary>
        public void Init()
        {
            HTTP.JsonAct("?act=Ranking.rankactivi", null, delegate(GameResponse ret)
            {
                currentType = types[(int)ret.data["activitype"]];
                _rankActive = Singleton<StaticHttpData>.Instance.GetRankActiveByType((int)ret.data["activitype"]);
                endTime = (int)ret.data["countdown"];
                // The first-place name goes into the rank1 text.
                SetInfoView(ret.data["firstname"].GetType<string>());
                SetGridInfo();
                SetCountDownTime();
                ViewRankBtn.onClick.RemoveAllListeners();
                ViewRankBtn.onClick.AddListener(delegate()
                {
                    SocialController.Instance.Init(SocialController.SocialType.Worship, currentType);
                    close();
                });
            });

        }

        /// <summary>
        /// Sets the title and the rank label for the current type, then fills rank1 with that label
        /// and the first-place name.
        /// </summary>
        private void SetInfoView(string name)
        {
            string rankName = string.Empty;
            // Types without a case, including none, leave the title unchanged and rankName empty.
            switch (currentType)
            {
                case WorshipType.lv:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "level_activity");
                    rankName = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "level");
                    break;
                case WorshipType.fight:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "fight_activity");
                    rankName = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "fight");
                    break;
                case WorshipType.likewise:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "likewise_activity");
                    rankName = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "likewise");
                    break;
                case WorshipType.mount:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "mount_activity");
                    rankName = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "mount");
                    break;
                case WorshipType.eternal:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "eternal_activity");
                    rankName = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "eternal");
                    break;
                case WorshipType.godhood:
                    TitleText.text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "godhood_activity");
                    rankName = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "godhood");
                    break;
            }
            RankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank1",rankName,name);
        }

        private void SetGridInfo()
        {
            // First place gets only an item list; second and third also get a rank text.
            SetItemGrid(_rankActive.item_1, FirstGrid);
            // ranking_2 and ranking_3 must each have at least two fields separated by ';', or the
            // ranks[1] access throws.
            string[] ranks = _rankActive.ranking_2.Split(';');
            SecondRankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank", ranks[0], ranks[1]);
            SetItemGrid(_rankActive.item_2, SecondGrid);
            ranks = _rankActive.ranking_3.Split(';');
            ThirdRankText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "rank", ranks[0], ranks[1]);
            SetItemGrid(_rankActive.item_3, ThirdGrid);
        }

        /// <summary>
        /// Parses a ';' list of reward entries, each split on '_'. Three or more parts mean id,
        /// level and more, with a count of 1; two parts mean id and count. Example: "1001_5" gives
        /// item 1001 ×5, and "2001_3_1" gives item 2001 at level 3 with count 1. Empty entries,
        /// such as the one after a trailing ';', are skipped, and a one-part entry throws on
        /// parts[1].
        /// </summary>
        private void SetItemGrid(string item, GameObject grid)
        {
            DisplayUtils.DestoryAllChildren(grid.transform);
            string[] entries = item.Split(';');
            foreach (string entry in entries)
            {
                if (string.IsNullOrEmpty(entry))
                {
                    continue;
                }
                string[] parts = entry.Split('_');
     
                PackageInfoVO PIitem = new PackageInfoVO();
                PIitem.itemId = int.Parse(parts[0]);
                PIitem.num = 1;
                if (parts.Length > 2)
                {
                    PIitem.level = int.Parse(parts[1]);
                }
                else
                {
                    PIitem.num = int.Parse(parts[1]);
                }
                GameObject iconObj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", grid.transform);
                // PIitem is declared inside the loop, so each icon's closure opens the tips for
                // its own entry.
                iconObj.GetComponent<ItemIconView>().Init(PIitem, delegate(PackageInfoVO clickInfo, object obj)
                {
                    DialogSystem.Instance.ShowItemTipsDialog(PIitem);
                });
            }
        }

        /// <summary>
        /// Shows whole days, hours and minutes of the remaining seconds and drops the seconds.
        /// Example: 90061 seconds shows 1 day, 1 hour and 1 minute.
        /// </summary>
        private void SetCountDownTime()
        {
            lastTime = endTime - TimeManager.NowServer;
            TimeSpan t = new TimeSpan(0, 0, 0, lastTime);
            LastTimeText.text = string.Format(Singleton<LanguageSystem>.Instance.getReplaceTxt("RankActiveDialog", "LastTimeText", t.Days, t.Hours, t.Minutes));
        }

        /// <summary>
        /// Redraws once the remaining time is more than 60 seconds below the last redrawn value, so
        /// the text changes about once a minute instead of every frame.
        /// </summary>
        protected void Update()
        {
            if (endTime - TimeManager.NowServer < lastTime - 60)
            {
                SetCountDownTime();
            }
        }

        /// <summary>
        /// Localized static texts and the button image are set when the dialog object wakes,
        /// without using any of Init's data.
        /// </summary>
        protected override void Awake()
        {
            CachedTransform.FindChild("RuleText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "rule");
            CachedTransform.FindChild("TipsText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "tips");
            CachedTransform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips"); 

            var path = ResourceManager.GetPath(false, true, "Activity/zi_chakanbangdan");
            base.transform.Find("FirstBG/ViewRankBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}
