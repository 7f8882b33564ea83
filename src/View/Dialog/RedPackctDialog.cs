/*
 * Dialog listing live red packets and the log of who grabbed them. Init marks the dialog as shown
 * on the HUD, fetches both lists and the end time in seconds, and rebuilds both grids. It then
 * schedules a poll that calls Init(true) again every 3 seconds until server time reaches that end.
 * A one-time alarm hides the HUD red-bag icon at the end, and CloseDlg clears the HUD flag and
 * cancels the poll.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using LitJson;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Activity/RedPackct/RedPackctDlg")]
    public class RedPackctDialog : DialogBase
    {
        public GameObject PackctGrid;
        public GameObject PackctLogGrid;
        public Button CloseMask;

        List<JsonData> _logList;
        List<JsonData> _redBagList;
        Alarm _alarm;
        Alarm _endAlarm;
        /// <summary>
        /// Server time in seconds; it is multiplied by 1000 for alarms.
        /// </summary>
        int endTime;

        protected override void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "Activity/chaojihongbao");
            CachedTransform.Find("backGround/Title/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init(bool isRefresh = false)
        {
            HUDController.Instance.hasRedBagDlgShow = true;
            HTTP.JsonAct("?act=User.showRedBag", null, delegate (GameResponse ret)
            {
                _logList = ret.data["logList"].asList();
                _redBagList = ret.data["redbagList"].asList();
                endTime = (int)ret.data["endTime"];

                SetRedBagList();
                SetLogList();
                RegisterAlarm();
                // The end alarm is created once per dialog instance, so the 3-second refreshes do
                // not register duplicates.
                if (null == _endAlarm)
                {
                    _endAlarm = new Alarm(endTime * 1000L, delegate
                     {
                         HUDController.Instance.ShowRedBagIcon(false);
                     });
                    TimeManager.Instance.RegisterAlarm(_endAlarm);
                }
            }, true, isRefresh);

            // Removing first keeps repeated Init calls from stacking CloseDlg.
            CloseMask.onClick.RemoveListener(CloseDlg);
            CloseMask.onClick.AddListener(CloseDlg);
        }

        void CloseDlg()
        {
            // Only the poll is cancelled, so the end alarm still hides the HUD icon after the
            // dialog closes.
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }
            HUDController.Instance.hasRedBagDlgShow = false;
            close();
        }

        /// <summary>
        /// 红包列表
        /// </summary>
        void SetRedBagList()
        {
            // Both grids are emptied before rebuilding, because Init reruns on every poll.
            DisplayUtils.DestoryAllChildren(PackctGrid.transform);

            for (int i = 0; i < _redBagList.Count; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RedPackct/PacketDetail", PackctGrid.transform);
                go.GetComponent<RedPackctDetail>().Init(_redBagList[i]);
            }
        }

        /// <summary>
        /// 领取记录列表
        /// </summary>
        void SetLogList()
        {
            DisplayUtils.DestoryAllChildren(PackctLogGrid.transform);

            for (int i = 0; i < _logList.Count; i++)
            {
                CreateLogDetail(_logList[i]);
            }
        }

        /// <summary>
        /// 生成记录item
        /// </summary>
        void CreateLogDetail(JsonData info)
        {
            GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RedPackct/PacketLogDetail", PackctLogGrid.transform);
            // Each log entry shows the grabber's name, the sender's name (toName) and the diamond
            // amount.
            go.transform.FindChild("InfoText").GetComponent<Text>().text = string.Format("玩家<color=#ffffff>{0}</color>抢到了\n土豪<color=#57F10B>{1}</color>的大红包获得", info["name"], info["toName"]);
            go.transform.FindChild("DiamondText").GetComponent<Text>().text = info["diamond"].ToString();
        }

        /// <summary>
        /// 开启定时
        /// </summary>
        void RegisterAlarm()
        {
            if (null != _alarm)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }

            // Once the end time has passed, no further poll is scheduled.
            if (TimeManager.NowServer >= endTime)
                return;

            // With a server time of 1000 s, the alarm fires at 1003000 ms.
            _alarm = new Alarm((TimeManager.NowServer + 3) * 1000L, delegate
            {
                // A tick that fires after the dialog has closed does nothing.
                if (!HUDController.Instance.hasRedBagDlgShow)
                    return;

                Init(true);
            });
            TimeManager.Instance.RegisterAlarm(_alarm);
        }
    }
}
