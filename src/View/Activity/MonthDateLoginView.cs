/*
 * Shows this month's login reward calendar. Init asks the server for each date's claim status and
 * the remaining resign count, and pairs each date with its static award data. It then builds the
 * grid with SetCalender and updates days 1 through DateNow with SetSingleIcon. The claimable day
 * claims DateNow directly. A missed day opens a confirmation dialog and, once it is accepted,
 * claims that date and spends one resign. Both claim paths set status 2 locally and redraw, so the
 * grid changes without a refetch.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using System.Collections.Generic;
using Galletor.Hunter.Util.Resource;
using Galletor.Hunter.Framework.Notice;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Activity;

namespace Galletor.Hunter.View.Activity
{
    public class MonthDateLoginView : MonoBehaviour
    {
        /// <summary>
        /// Parent of the calendar cells; cells are named by date so they can be found with
        /// FindChild.
        /// </summary>
        public GameObject WeekIconGrid;
        /// <summary>
        /// Keyed by day of month. SetCalender reads every day from 1 to the month length, so the
        /// server list must cover all of them or the lookup throws.
        /// </summary>
        private Dictionary<int, LoginAwardVO> LoginAward;
        /// <summary>
        /// Largest date with a nonzero status, and at least 1; dates after it are never passed to
        /// SetSingleIcon.
        /// </summary>
        private int DateNow;
        /// <summary>
        /// Remaining resigns, taken from the server and decremented locally after each resign
        /// claim.
        /// </summary>
        private int resignNum;

        /// <summary>
        /// DateNow is reset to 1 before the request, so it only rises from server data. On a failed
        /// response the message is logged and the grid is left as it was.
        /// </summary>
        public void Init()
        {
            DateNow = 1;
            WWWForm form = new WWWForm();
            form.AddField("type", 2);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.showGift",form,delegate(GameResponse ret){
                if (ret.code != RetCode.Success)
                {
                    MLogger.Log(ret.msg);
                    return;
                }
                LoginAward = new Dictionary<int, LoginAwardVO>();
                List<JsonData> dataList = ret.data["list"].asList();
                foreach (JsonData entry in dataList)
                {
                    LoginAwardVO awardVo = Singleton<StaticHttpData>.Instance.GetMonthLoginAward((int)entry["date"]);
                    awardVo.status = (int)entry["status"];
                    // Example: statuses 2, 2, 1, 0 for dates 1 to 4 give DateNow 3, since date 4
                    // has status 0.
                    if (awardVo.status != 0)
                    {
                        if (awardVo.date > DateNow)
                        {
                            DateNow = awardVo.date;
                        }
                    }
                    // Add throws if the server lists the same date twice.
                    LoginAward.Add((int)entry["date"], awardVo);
                }
                resignNum = (int)ret.data["resignNum"];
                // The grid must exist before SetSingleIcon, which looks cells up by name.
                SetCalender();
                for (int j = 0; j < DateNow; j++)
                {
                    SetSingleIcon(j + 1);
                }
            });
        }

        /// <summary>
        /// Rebuilds the grid from scratch: it clears the children, adds blank spacers so day 1
        /// lands under its weekday, then adds one cell per day. The month comes from the device
        /// clock, not the server.
        /// </summary>
        private void SetCalender()
        {
            DateTime now = DateTime.Now;
            DateTime StartDay = new DateTime(now.Year, now.Month, 1);
            //位移
            DisplayUtils.DestoryAllChildren(WeekIconGrid.transform);
            // DayOfWeek counts Sunday as 0, so a month that starts on a Wednesday gets three
            // spacers.
            for (int i = 0; i < (int)StartDay.DayOfWeek; i++)
            {
                // A bare RectTransform object only fills a grid slot; its scale is reset after
                // parenting to match the cells.
                GameObject spacer = new GameObject().AddComponent<RectTransform>().gameObject;
                spacer.transform.SetParent(WeekIconGrid.transform);
                spacer.transform.localScale = Vector3.one;
            }
            for (int i = 0; i < DateTime.DaysInMonth(now.Year, now.Month); i++)
            {
                GameObject obj = DisplayUtils.CreateUiToParent("GUI/Activity/MonthLoginIcon", WeekIconGrid.transform);
                // SetSingleIcon and PastIconClick both rely on this name to map a cell back to its
                // date.
                obj.name = (i + 1).ToString();
                obj.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "dataLast");
                LoginAwardVO Award = LoginAward[i + 1];
                // Exp rewards show the EXP icon, and any other reward shows the gift icon.
                if (Award.exp != 0)
                {
                    obj.transform.FindChild("Icon").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_60x60", typeof(Sprite)) as Sprite;
                }
                else
                {
                    obj.transform.FindChild("Icon").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gift_88x88", typeof(Sprite)) as Sprite;
                }
            }
        }

        /// <summary>
        /// Applies one date's status to its cell. Status 1 is highlighted with Choose and wired to
        /// NormalIconClick. Status 2 is dimmed, shows HasGet and cannot be clicked. Status 3 is
        /// dimmed and wired to the resign flow or to a message, depending on resignNum. Black and
        /// Text are hidden and listeners cleared first, so redrawing a cell never stacks handlers.
        /// Any other status gets only that reset.
        /// </summary>
        private void SetSingleIcon(int Date)
        {
            GameObject obj = WeekIconGrid.transform.FindChild(Date.ToString()).gameObject;
            LoginAwardVO Award = LoginAward[Date];
            obj.transform.FindChild("Black").gameObject.SetActive(false);
            obj.transform.FindChild("Text").gameObject.SetActive(false);
            obj.GetComponent<Button>().onClick.RemoveAllListeners();
            switch (Award.status)
            { 
                case 1:
                    obj.GetComponent<Button>().interactable = true;
                    obj.GetComponent<Button>().onClick.AddListener(NormalIconClick);
                    obj.transform.FindChild("Choose").gameObject.SetActive(true);
                    break;
                case 2:
                    obj.GetComponent<Button>().interactable = false;
                    obj.transform.FindChild("Choose").gameObject.SetActive(false);
                    obj.transform.FindChild("Black").gameObject.SetActive(true);
                    obj.transform.FindChild("Text").gameObject.SetActive(false);
                    obj.transform.FindChild("HasGet").gameObject.SetActive(true);
                    break;
                case 3:
                    obj.GetComponent<Button>().interactable = true;
                    obj.transform.FindChild("Black").gameObject.SetActive(true);
                    // The Text on a missed cell shows only while resigns remain; with none left, a
                    // click just shows a dialog.
                    if (resignNum > 0)
                    {
                        obj.transform.FindChild("Text").gameObject.SetActive(true);
                        obj.GetComponent<Button>().onClick.AddListener(PastIconClick);
                    }
                    else
                    {
                        obj.GetComponent<Button>().onClick.AddListener(delegate()
                        {
                            DialogSystem.Instance.ShowConfirmDialog("本月补签次数已用完");
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Claims the award for DateNow. When the award includes an item and the bag is full, no
        /// request is sent.
        /// </summary>
        private void NormalIconClick()
        {
            if (LoginAward[DateNow].item != string.Empty && Singleton<PackageModel>.Instance.IsFull)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common", "bag full"));
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("type", 2);
            form.AddField("date", DateNow);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", form, delegate(GameResponse ret)
            {
                if (ret.code != RetCode.Success)
                {
                    MLogger.Log(ret.msg);
                    return;
                }
                // The award dialog needs award data in the response; the status change below
                // happens either way.
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], "领取成功", "恭喜你！获得了");
                }
                // The cell is redrawn in its claimed look, and ActivityController gets the same
                // status plus a Refreshicon call.
                LoginAward[DateNow].status = 2;
                SetSingleIcon(DateNow);
                ActivityController.Instance.login_month_status = 2;
                ActivityController.Instance.Refreshicon();
            }
            );


        }

        /// <summary>
        /// Reads the pressed cell from the EventSystem's selected object and parses its name, set
        /// by SetCalender, as the date. The request is sent only from the dialog's confirm
        /// callback, after the same bag-full check as NormalIconClick.
        /// </summary>
        private void PastIconClick()
        {
            GameObject Obj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            int ClickDate = int.Parse(Obj.name);
            DialogSystem.Instance.ShowLoginAddDialog(LoginAward[ClickDate], delegate(){
                if (LoginAward[ClickDate].item != string.Empty && Singleton<PackageModel>.Instance.IsFull)
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common", "bag full"));
                    return;
                }
                WWWForm form = new WWWForm();
                form.AddField("type", 2);
                form.AddField("date", ClickDate);
                HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", form, delegate(GameResponse ret)
                {
                    // Any error ends the callback with nothing changed locally.
                    if (ret.IsError) return;
                    if (ret.data["award"] != null)
                    {
                        DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], "领取成功", "恭喜你！获得了");
                    }
                    LoginAward[ClickDate].status = 2;
                    resignNum--;
                    // Spending the last resign rebuilds the whole grid, so every remaining missed
                    // cell switches to the no-resigns handler; otherwise only the claimed cell is
                    // redrawn. Example: resignNum going from 1 to 0 triggers the full rebuild.
                    if (resignNum < 1)
                    {
                        SetCalender();
                        for (int j = 0; j < DateNow; j++)
                        {
                            SetSingleIcon(j + 1);
                        }
                    }
                    else
                    {
                        SetSingleIcon(ClickDate);
                    }                    
                });
            });
        }

        /// <summary>
        /// Fills the weekday header: child 0 gets one text and children 1 to 6 get num1 to num6, so
        /// the header needs at least seven children.
        /// </summary>
        void Awake()
        {
            transform.FindChild("TopWeekText").GetChild(0).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "data1");
            for (int i = 1; i < 7; i++)
            {
                transform.FindChild("TopWeekText").GetChild(i).GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "num" + i);
            }
        }
    }
}
