/*
 * Shows the single-server recharge rebate panel. Init reads the type 1 rebate entries from static
 * data, fetches the player's claim state and remaining seconds from the server, restarts the
 * countdown and rebuilds one detail row per entry the server also returned. Each row gets Init as
 * its callback, so a claim reruns the whole fetch. RefreshTime both draws the time text and serves
 * as the alarm callback, with _lastAlarm holding the pending alarm.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Activity
{
    public class SingleRebateView : MonoBehaviour
    {
        public Text TitleText;
        public Text RuleText;
        public GameObject Grid;
        private List<RechargeActivityVO> _singleServerRecharge;
        /// <summary>
        /// Seconds left, taken from the server and then lowered locally by each wait the countdown
        /// schedules.
        /// </summary>
        private int _remainTime;
        private List<LitJson.JsonData> _rechargeList;
        /// <summary>
        /// Pending countdown alarm; null means the next RefreshTime is the first tick after a
        /// fetch.
        /// </summary>
        private Framework.GameTime.Alarm _lastAlarm;


        public void Init()
        {
            _singleServerRecharge = Singleton<StaticHttpData>.Instance.GetRechargeByType(1);
            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "single rebate title");
            HTTP.JsonAct("?act=Recharge.main", null,
                ret =>
                {
                    _remainTime =
                        (int)ret.data["rechargeType"].asList().Find(re => (int)re["type"] == 1)["remainTime"];
                    _rechargeList = ret.data["rechargeList"].asList();
                    // A refetch after a claim counts afresh from the server's time.
                    OnDisable();
                    RefreshTime();
                    CreateRecharge();
                }, true, false);
        }

        private void RefreshTime()
        {
            TimeSpan ts = new TimeSpan(0);
            if (_remainTime > 0)
            {
                // The first tick waits only the leftover seconds so later ticks fall on whole
                // minutes: 3725 seconds shows 1 h 2 min, waits 5 s and leaves 3720, while exactly
                // 3600 waits a full 60 s.
                if (_lastAlarm == null)
                {
                    ts = new TimeSpan(0, 0, _remainTime);
                    int firstWait = ts.Seconds == 0 ? 60 : ts.Seconds;
                    _remainTime -= firstWait;
                    registerAlarm(TimeManager.NowServerMs + firstWait*1000);
                }
                else
                {
                    _remainTime -= 60;
                    ts = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60*1000);
                }
                
            }
            // With nothing left at entry no alarm is set and the text shows zero days, hours and
            // minutes.
            RuleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activity time", ts.Days, ts.Hours, ts.Minutes);
            RuleText.text += "\n" + Singleton<LanguageSystem>.Instance.getText("activity", "rebate rule");
        }
        
        private void CreateRecharge()
        {
            DisplayUtils.DestoryAllChildren(Grid.transform);
            for (int i = 0; i < _singleServerRecharge.Count; i++)
            {
                var obj = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/SingleRebateDetail", Grid.transform);
                // Static entries are paired with server entries by sid; a static entry the server
                // did not return has its new row destroyed at once.
                var item = _rechargeList.Find(r => (int)r["sid"] == _singleServerRecharge[i].sid);
                if (item != null)
                {
                    obj.GetComponent<SingleRebateDetail>().Init(_singleServerRecharge[i].sid, (int)item["status"], (int)item["receive_num"], Init);
                }
                else
                {
                    Destroy(obj);
                }
            }
        }

        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, RefreshTime);
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }
        /// <summary>
        /// Unity calls this when the view is disabled; dropping the alarm stops RefreshTime writing
        /// to a hidden panel, and nulling it makes the next RefreshTime align to the minute again.
        /// </summary>
        protected void OnDisable()
        {
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
                _lastAlarm = null;
            }
        }
    }
}
