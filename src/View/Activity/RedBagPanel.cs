/*
 * Shows the red-bag savings activity. Init fetches the per-day diamonds, the seconds left and the
 * claim status. While time remains it lists the saved days, and otherwise it shows the end panel
 * with a claim button that is live only for an unclaimed, non-zero total. A countdown label
 * updates through TimeManager alarms that RefreshTime re-registers on each tick, and OnDisable
 * cancels the pending alarm.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Scene;
using System;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Activity
{
    public class RedBagPanel : MonoBehaviour
    {
        public GameObject notEndGO;
        public GameObject EndGO;
        public GameObject TopGrid;
        public GameObject BottonGrid;
        public ImgStrView AllDiamondView;
        public Text TitleText;
        public Text RuleText;
        public ImgStrView AllDiamondView2;
        public Button GetDiamondBtn;
        Alarm _lastAlarm;
        /// <summary>
        /// Seconds left, already reduced by the wait until the next scheduled tick.
        /// </summary>
        int _remainTime;

        public void Init()
        {
            HTTP.JsonAct("?act=User.showRedbagActivity", null, delegate (GameResponse ret)
            {
                int[] diamonds = ret.data["diamonds"].GetType<int[]>();
                _remainTime = (int)ret.data["lastTime"];
                // The branch below reads the server's time left, because RefreshTime has already
                // subtracted the first tick from _remainTime.
                RefreshTime();
                if ((int)ret.data["lastTime"] > 0)
                    SetRedBagGO(diamonds);
                else
                    SetEndPanel(diamonds, (int)ret.data["status"]);
            }, true, false);
        }

        void SetRedBagGO(int[] diamonds)
        {
            notEndGO.SetActive(true);
            EndGO.SetActive(false);
            DisplayUtils.DestoryAllChildren(TopGrid.transform);
            DisplayUtils.DestoryAllChildren(BottonGrid.transform);
            int totalDiamond = 0;   //总钻石数
            //将钻石分成 1，2，3，4  作为顶部（已存入）
            //          5，6，7    作为底部 (已存入)
            for (int i = 0; i < diamonds.Length; i++)
            {
                // Indexes 0 to 3 go to the top grid, and any index from 4 up goes to the bottom
                // grid.
                var obj = DisplayUtils.CreateUiToParent("GUI/Activity/RedBagDetail", i < 4 ? TopGrid.transform : BottonGrid.transform);
                obj.transform.FindChild("Day").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "sevenData", (i + 1).ToString())
                                                                    + Singleton<LanguageSystem>.Instance.getText("activity", "hasSave");
                obj.transform.FindChild("DiamondNum").GetComponent<Text>().text = diamonds[i] + Singleton<LanguageSystem>.Instance.getText("common", "diamond");
                totalDiamond += diamonds[i];
            }

            // 显示存在总数
            AllDiamondView.SetValue(totalDiamond, false, ImgStrView.PivotType.Left);
        }

        //倒计时
        void RefreshTime()
        {
            TimeSpan ts = new TimeSpan(0);
            // The first tick is aligned to whole minutes. For example, with 3725 s left (1 h 2 min
            // 5 s), cd is 5, the label shows 1 h 2 min, and the next tick comes in 5 s at 3720.
            // Each later tick subtracts 60 and shows the new value, so 3660 shows 1 h 1 min. A
            // count of 3600 has 0 seconds, so cd becomes 60.
            if (_remainTime > 0)
            {
                // A missing alarm means a fresh start, either from Init or after OnDisable cleared
                // it. A further Init while an alarm is pending takes the 60-second branch instead.
                if (_lastAlarm == null)
                {
                    ts = new TimeSpan(0, 0, _remainTime);
                    int cd = ts.Seconds == 0 ? 60 : ts.Seconds;
                    // After alignment the count stays a multiple of 60, so it reaches exactly 0.
                    // The tick at 0 leaves ts at zero and registers nothing further.
                    _remainTime -= cd;
                    registerAlarm(TimeManager.NowServerMs + cd * 1000L);
                }
                else
                {
                    _remainTime -= 60;
                    ts = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60 * 1000L);
                }
            }

            // Only days, hours and minutes are shown, and seconds are dropped.
            RuleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activity time", ts.Days, ts.Hours, ts.Minutes)
                + "\n" + Singleton<LanguageSystem>.Instance.getText("activity", "redbag rule");
        }
        void SetEndPanel(int[] diamonds, int state)
        {
            notEndGO.SetActive(false);
            EndGO.SetActive(true);
            int totalDiamond = 0;   //总钻石数
            foreach (int diamond in diamonds)
                totalDiamond += diamond;
            AllDiamondView2.SetValue(totalDiamond, false, ImgStrView.PivotType.Left);

            //有钻石且未领取
            if (state == 0 && totalDiamond > 0)
            {
                GetDiamondBtn.GetComponent<Image>().material = null;
                GetDiamondBtn.transform.FindChild("Image").GetComponent<Image>().material = null;
                GetDiamondBtn.onClick.RemoveAllListeners();
                GetDiamondBtn.onClick.AddListener(GetRedBagAward);
            }
            else
            {
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                GetDiamondBtn.GetComponent<Image>().material = mat;
                GetDiamondBtn.transform.FindChild("Image").GetComponent<Image>().material = mat;
                GetDiamondBtn.onClick.RemoveAllListeners();
            }
        }

        void GetRedBagAward()
        {
            // The response body is not read. The button is greyed and unhooked only in the lambda
            // handed to the confirmation dialog.
            HTTP.JsonAct("?act=User.getRedbagAward", null, delegate (GameResponse ret)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GiftItem", "received"),
                    () =>
                    {
                        Material mat = Resources.Load<Material>("Materials/Grey Material");
                        GetDiamondBtn.GetComponent<Image>().material = mat;
                        GetDiamondBtn.transform.FindChild("Image").GetComponent<Image>().material = mat;
                        GetDiamondBtn.onClick.RemoveAllListeners();
                    }, null);
            }, true, false);
        }

        //注册倒计时
        void registerAlarm(long time)
        {
            // Only one countdown alarm stays registered. The time is absolute server time in
            // milliseconds.
            if (null != _lastAlarm)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        protected void OnDisable()
        {
            if (null != _lastAlarm)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
                // Clearing the reference makes the next RefreshTime realign to the remaining
                // seconds.
                _lastAlarm = null;
            }
        }

        void Awake()
        {
            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "red bag title");

            // The sprite path goes through ResourceManager.GetPath, as for the other activity art.
            var path = ResourceManager.GetPath(false, true, "Activity/leijikeling");
            transform.Find("notEndGO/BottonAllGO/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}
