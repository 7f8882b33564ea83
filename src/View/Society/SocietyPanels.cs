/*
 * Four guild panels fill their texts from a SocietyVO, SocietyController or SocietyManorModel.
 * SocietyMemberPanel rebuilds the member rows from the list it is given. SocietyInfoPanel shows
 * the notice and flips the join-approval setting by request, passing the reply's value to
 * SocietyController.SetApplyOpen. SocietySencePanel requests the dungeon state before drawing, and
 * SocietyManorPanel reads the fight window the model already holds.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Society
{
    /// <summary>My guild: info and member list (Sociaty.getSociaty).</summary>
    public class SocietyMemberPanel : MonoBehaviour
    {
        public Text NameText;
        public Text LevelText;
        public Text LeaderText;
        public Text PowerText;
        public Text MemberNumText;
        public Transform MemberGrid;
        /// <summary>Row template: Name, Level and Power texts.</summary>
        public GameObject MemberPrefab;

        public void InitSocietyMember(SocietyVO info, List<UserVO> members)
        {
            var controller = SocietyController.Instance;
            NameText.text = info.name;
            // Level, leader and power come from SocietyController; only the name is read from
            // info.
            LevelText.text = "LV." + controller.GetSocietyLv();
            LeaderText.text = controller.GetLeaderName();
            PowerText.text = controller.GetAllBattleNum().ToString();
            MemberNumText.text = members.Count.ToString();
            // Old rows are destroyed first, so calling this again does not stack rows.
            DisplayUtils.DestoryAllChildren(MemberGrid);
            foreach (UserVO member in members)
            {
                GameObject row = Instantiate(MemberPrefab);
                row.name = member.name;
                row.SetActive(true);
                row.transform.SetParentTo(MemberGrid);
                row.transform.FindChild("Name").GetComponent<Text>().text = member.name;
                row.transform.FindChild("Level").GetComponent<Text>().text = "LV." + member.lv;
                row.transform.FindChild("Power").GetComponent<Text>().text = member.MilitaryPower.ToString();
            }
        }
    }

    /// <summary>Guild management: the notice and the join approval switch (Sociaty.updateNeedApply).</summary>
    public class SocietyInfoPanel : MonoBehaviour
    {
        public Text NoticeText;
        public Text ApplyText;
        public Button ApplyBtn;

        private SocietyVO _info;

        public void InitPostView(SocietyVO info)
        {
            // The click reads _info.needApply at click time and sends the opposite: 1 sends 0, and
            // any other value sends 1. This panel never writes that field itself.
            _info = info;
            NoticeText.text = string.IsNullOrEmpty(info.notice) ? "暂无公告" : info.notice;
            SetApplyOpen(info.needApply);
            ApplyBtn.onClick.RemoveAllListeners();
            ApplyBtn.onClick.AddListener(() =>
            {
                WWWForm form = new WWWForm();
                form.AddField("needApply", _info.needApply == 1 ? 0 : 1);
                HTTP.JsonAct(UrlConfig.SOCIATY_UPDATEAPPLY, form, ret =>
                {
                    // The shown state follows the needApply in the reply, through
                    // SocietyController, not the value that was sent.
                    if (!ret.IsError) SocietyController.Instance.SetApplyOpen((int)ret.data["needApply"]);
                }, true, true);
            });
        }

        public void SetApplyOpen(int needApply)
        {
            // Only 1 shows the approval-needed text; any other value, 0 included, shows the
            // no-approval text.
            ApplyText.text = needApply == 1 ? "加入需要审核" : "加入无需审核";
        }
    }

    /// <summary>Guild dungeon (Sociaty.showFight): the guild's floor and the fights left today.</summary>
    public class SocietySencePanel : MonoBehaviour
    {
        public Text SenceText;
        public Text RemainText;

        public void InitSence(SocietyVO info)
        {
            HTTP.JsonAct(UrlConfig.SOCIATY_SHOWFIGHT, null, ret =>
            {
                // this != null drops a reply that arrives after the panel is destroyed.
                if (!ret.IsError && this != null) InitWithJson(info, ret.data);
            }, true, true);
        }

        /// <summary>
        /// Draws from fight data already at hand, without the request InitSence makes. data must
        /// hold "sence" and "remainNum".
        /// </summary>
        public void InitWithJson(SocietyVO info, JsonData data)
        {
            SenceText.text = string.Format("{0} 公会副本 第{1}层", info.name, data["sence"]);
            RemainText.text = string.Format("今日剩余挑战次数: {0}", data["remainNum"]);
        }
    }

    /// <summary>Guild territory (GulidFight.*): the day's fight window from initGame.</summary>
    public class SocietyManorPanel : MonoBehaviour
    {
        public Text TimeText;

        public void Init()
        {
            var model = SocietyManorModel.Instance;
            // A ManorStartTime of 0 means no window. Otherwise both timestamps are shown as hours
            // and minutes, e.g. 20:00-21:00.
            TimeText.text = model.ManorStartTime == 0 ? "领地战未开启" : string.Format("领地战时间: {0:HH:mm}-{1:HH:mm}",
                TimeUtil.TimestampDateTime(model.ManorStartTime), TimeUtil.TimestampDateTime(model.ManorEndTime));
        }
    }
}
