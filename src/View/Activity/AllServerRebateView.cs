/*
 * Shows the all-server recharge rebate activity. Init takes the type 2 recharge definitions from
 * StaticHttpData, then requests Recharge.main. From the response it reads the remaining time of
 * the type 2 entry and the player's rechargeList, starts the countdown, and builds a
 * RebateDetailView for each definition whose sid appears in that list. The countdown works as in
 * AdvanceDayView: _remainTime in seconds, one TimeManager alarm at a time re-registered by
 * RefreshTime and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using LitJson;
using System.Collections.Generic;
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Activity
{
    public class AllServerRebateView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;

        private List<RechargeActivityVO> _allServerRecharge;
        private int _remainTime;
        private List<JsonData> _rechargeList;
        private Alarm _lastAlarm;

        public void Init()
        {
            // The type 2 here must match the type 2 used in the rechargeType lookup below. This
            // static list sets the order of the rows.
            _allServerRecharge = Singleton<StaticHttpData>.Instance.GetRechargeByType(2);
            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "all rebate title");

            HTTP.JsonAct("?act=Recharge.main", null, ret =>
            {
                // Find returns null when no entry has type 2, and indexing that null for
                // "remainTime" then throws.
                _remainTime = (int)ret.data["rechargeType"].asList().Find(re =>
                {
                    if ((int)re["type"] == 2)
                    {
                        return true;
                    }
                    return false;
                })["remainTime"];

                _rechargeList = ret.data["rechargeList"].asList();

                RefreshTime();

                CreateRecharge();
            }, true);
        }

        private void RefreshTime()
        {
            TimeSpan remainTimeSpan = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    // For example, from 130 s the first call shows 2 min, subtracts 10 and fires
                    // in 10 s. The next call drops to 60 s, shows 1 min and fires 60 s later; the
                    // call after that reaches 0 s and shows 0 min with one last alarm, and the
                    // count then stops.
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
            RuleText.text += "\n" + Singleton<LanguageSystem>.Instance.getText("activity", "rebate rule");
        }

        private void CreateRecharge()
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);

            // Each row is instantiated before matching, and a row whose sid is missing from the
            // server's list is destroyed at once, so only definitions the server reports are
            // shown.
            for (int i = 0; i < _allServerRecharge.Count; i++)
            {
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/RebateDetail", Grid.transform);
                // The lambda captures the loop variable i, but Find runs synchronously inside this
                // iteration, so it sees the current index.
                var item = _rechargeList.Find(r =>
                {
                    if ((int)r["sid"] == _allServerRecharge[i].sid)
                    {

                        return true;

                    }
                    return false;
                });
                if (item != null)
                {
                    obj.GetComponent<RebateDetailView>().Init(_allServerRecharge[i].sid, (int)item["status"], 0);
                }
                else
                {
                    GameObject.Destroy(obj);
                }
            }
        }

        private void registerAlarm(long time)
        {
            // Removing the old alarm first keeps a single pending RefreshTime callback.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        protected void OnDisable()
        {
            // Nulling _lastAlarm sends the next RefreshTime through the first-call path, which
            // realigns it to whole minutes.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
                _lastAlarm = null;
            }
        }
    }


}
