using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using LitJson;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// Endless challenge tab of the adventure screen: the current floor (its npc, level, recommended power and
    /// rewards), its challenge played on the combat screen ending in the win or loss dialog, the daily reset back to
    /// floor 1 and the mop-up of the floors cleared before.
    /// </summary>
    public class EndlessView : MonoBehaviour
    {
        public Text Txt_Title;
        public Image Img_Monster;
        public Text Txt_Npc;
        public Text Txt_Power;
        public Text Txt_Award;
        public Text Txt_Info;
        public Button Btn_Challenge;
        public Button Btn_Reset;
        public Button Btn_MopUp;
        public GameObject GO_ResetSucces;

        // null once every floor is cleared.
        private EndlessConfig _config;

        void Start()
        {
            Btn_Challenge.onClick.AddListener(() => { if (_config != null) DialogSystem.Instance.CombatJumpDialog("无尽试炼挑战", fight); });
            Btn_Reset.onClick.AddListener(() => HTTP.JsonAct(UrlConfig.ENDLESS_RESET, null, ret =>
            {
                if (ret.IsError)
                    return;
                SetData(ret.data);
                GO_ResetSucces.SetActive(true);
            }, true, true));
            Btn_MopUp.onClick.AddListener(() => HTTP.JsonAct(UrlConfig.ENDLESS_MOPUP, null, ret =>
            {
                if (ret.IsError)
                    return;
                SetData(ret.data);
                Singleton<UserModel>.Instance.RequestUserInfo();
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], LanguageSystem.Instance.getText("EndlessView", "sweep"),
                    LanguageSystem.Instance.getText("common", "get item2"));
            }, true, true));
        }

        public void UpdateView()
        {
            HTTP.JsonAct(UrlConfig.ENDLESS_MAIN, null, ret =>
            {
                if (!ret.IsError)
                    SetData(ret.data);
            }, true, true);
        }

        private void SetData(JsonData data)
        {
            int currId = (int)data["currId"], maxId = (int)data["maxId"];
            _config = StaticHttpData.Instance.GetEndless(currId);
            GO_ResetSucces.SetActive(false);
            Btn_Challenge.gameObject.SetActive(_config != null);
            Btn_MopUp.gameObject.SetActive(currId <= maxId);
            Txt_Info.text = string.Format("最高通关：第{0}层  今日重置次数：{1}", maxId, data["resetNum"]);
            if (_config == null)
            {
                Txt_Title.text = "无尽试炼已全部通关";
                Txt_Npc.text = Txt_Power.text = Txt_Award.text = "";
                return;
            }
            NpcVO npc = _config.NpcVO;
            Txt_Title.text = string.Format("无尽试炼 第{0}层", _config.id);
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/74X74/" + npc.icon);
            Txt_Npc.text = string.Format("{0} Lv.{1}", npc.name, _config.level);
            Txt_Power.text = string.Format("推荐战力：{0}", _config.power);
            Txt_Award.text = string.Format("经验：{0}\n金币：{1}", _config.exp, _config.gold);
        }

        /// <summary>
        /// The floor is fought as on the tower tab: the log plays on the combat screen, then the win dialog (this
        /// floor's rewards and the totals from floor 1) or the loss dialog shows.
        /// </summary>
        private void fight()
        {
            if (!CombatUIController.Instance.CanCombatSpecial)
                return;
            EndlessConfig config = _config;
            HTTP.JsonAct(UrlConfig.ENDLESS_FIGHT, null, ret =>
            {
                if (ret.IsError)
                    return;
                CombatLog log = ret.data["fightResult"].GetType<CombatLog>();
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveTowerData(log, () =>
                {
                    if (log.win == 1)
                        DialogSystem.Instance.Show(TowerWinDialog.Create(config));
                    else
                        DialogSystem.Instance.Show(TowerLosDialog.Create(config));
                }));
            }, true, true);
        }
    }
}
