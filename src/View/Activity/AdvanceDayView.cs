/*
 * Shows the artifact advancement reward activity. Init requests ArtifactReward.main, builds the
 * title from the artifact type plus a localized suffix, starts a countdown, and fills Grid with
 * one AdvanceDayDetail row per list entry. The countdown is held in _remainTime as seconds and
 * advanced by a single TimeManager alarm that RefreshTime re-registers. OnDisable removes that
 * alarm.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.GameTime;
using System;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Activity
{
    public class AdvanceDayView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;

        private int _remainTime;
        private Alarm _lastAlarm;

        public void Init()
        {
            HTTP.JsonAct("?act=ArtifactReward.main", null, ret =>
            {
                // The artifact name key is "artifact name" followed by the type value, so type 2
                // looks up "artifact name2".
                string title = Singleton<LanguageSystem>.Instance.getText("artifact", "artifact name" + ret.data["type"]) + Singleton<LanguageSystem>.Instance.getText("activity", "artifact reward name");

                TitleText.text = title;

                _remainTime = (int)ret.data["remainTime"];
                RefreshTime();

                CreateList(ret.data["list"].asList());

            }, true);
        }

        private void CreateList(System.Collections.Generic.List<LitJson.JsonData> rewardList)
        {
            // Old rows are destroyed first, so a repeated Init replaces the list instead of
            // appending to it.
            DisplayUtils.DestoryAllChildren(Grid.transform);
            for (int i = 0; i < rewardList.Count; i++)
            {
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/AdvanDayDetail", Grid.transform);
                obj.GetComponent<AdvanceDayDetail>().Init((int)rewardList[i]["sid"], (int)rewardList[i]["status"]);
            }
        }

        private void RefreshTime()
        {
            TimeSpan remainTimeSpan = new TimeSpan(0);
            // Once _remainTime is 0 or less, the span stays zero, the text shows 0 and no further
            // alarm is registered.
            if (_remainTime > 0)
            {
                // A null _lastAlarm marks the first call, which waits only the leftover seconds so
                // that later ticks fall on whole minutes. For example, 3725 s shows 0 d 1 h 2 min,
                // subtracts 5 and fires in 5 s; each later call subtracts 60 and shows the result,
                // such as 3660 s as 1 h 1 min. If the seconds part is exactly 0, the first wait is
                // a full minute.
                if (_lastAlarm == null)
                {
                    remainTimeSpan = new TimeSpan(0, 0, _remainTime);

                    int firstWait = remainTimeSpan.Seconds == 0 ? 60 : remainTimeSpan.Seconds;
                    _remainTime -= firstWait;
                    registerAlarm(TimeManager.NowServerMs + firstWait * 1000);
                }
                else
                {
                    _remainTime -= 60;
                    remainTimeSpan = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60000);
                }


            }

            RuleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activity time", remainTimeSpan.Days, remainTimeSpan.Hours, remainTimeSpan.Minutes);
            RuleText.text += "\n" + Singleton<LanguageSystem>.Instance.getText("activity", "artifact reward rule");
        }

        private void registerAlarm(long time)
        {
            // The previous alarm is unregistered before the new one is added, so at most one alarm
            // is pending.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        protected void OnDisable()
        {
            // Clearing _lastAlarm makes the next RefreshTime take the first-call path again.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
                _lastAlarm = null;
            }
        }
    }
}
