/*
 * Drives the world boss tab. UpdateView asks WorldBossModel for fresh data, and show writes the
 * boss, hp, hours, state, own damage, rank, boost and rank list into the texts. The fight button
 * checks the model's killed and open flags before asking for a fight. CombatUIController replays
 * the returned log in a coroutine on M6Main, and its end callback reopens the WorldBoss module
 * through AdventureController. The boost button asks the model, redraws the tab and, on success,
 * reloads the user info.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// World boss tab of the adventure screen: the boss and its hp, the player's damage and rank, the damage ranks,
    /// the boost, and whether the boss is open now by the boss table's hours. After a fight the tab opens again, refreshed.
    /// </summary>
    public class WorldBossView : MonoBehaviour
    {
        /// <summary>
        /// One model is shared by every instance of this view; both click handlers return at once
        /// while its WorldBossVO is null.
        /// </summary>
        private static readonly WorldBossModel _model = Singleton<WorldBossModel>.Instance;

        public Text Txt_Name;
        public Text Txt_Hp;
        public Text Txt_Time;
        public Text Txt_State;
        public Text Txt_Damage;
        public Text Txt_Rank;
        public Text Txt_Inspire;
        public Text[] Txt_List;
        public Button Btn_Fight;
        public Button Btn_Inspire;

        void Start()
        {
            Btn_Fight.onClick.AddListener(clickFight);
            Btn_Inspire.onClick.AddListener(clickInspire);
        }

        public void UpdateView()
        {
            _model.RequestMain(show);
        }

        private void show()
        {
            WorldBossVO vo = _model.WorldBossVO;
            WorldBossVOVO boss = vo.worldBoss;
            Txt_Name.text = boss.Npc.name;
            // Hp below zero shows as 0: with boss.hp -120 and Npc.hp 5000 the text reads 0/5000.
            Txt_Hp.text = System.Math.Max(0, boss.hp) + "/" + boss.Npc.hp;
            Txt_Time.text = boss.WorldBoss.start_time + "-" + boss.WorldBoss.end_time;
            // Killed is checked before open, so a killed boss shows the killed text even within
            // its hours.
            Txt_State.text = _model.IsKilled ? "已被击杀" : _model.IsBossOpen ? "进行中" : "未开启";
            Txt_Damage.text = "我的伤害：" + vo.damage;
            Txt_Rank.text = "我的排名：" + (vo.rank > 0 ? vo.rank.ToString() : "未上榜");
            Txt_Inspire.text = "鼓舞：" + vo.Inspire;
            // Each text slot takes the rank entry of the same index; slots past the end of the
            // list, or every slot when list is null, are blanked so no old entry stays.
            for (int i = 0; i < Txt_List.Length; i++)
            {
                RankListItem item = vo.list != null && i < vo.list.Length ? vo.list[i] : null;
                Txt_List[i].text = item == null ? "" : item.rank + ". " + item.name + "  " + item.damage;
            }
        }

        private void clickFight()
        {
            if (_model.WorldBossVO == null)
                return;
            if (_model.IsKilled)
                DialogSystem.Instance.ShowConfirmDialog("世界BOSS已被击杀");
            else if (!_model.IsBossOpen)
                DialogSystem.Instance.ShowConfirmDialog("世界BOSS未开启");
            else if (CombatUIController.Instance.CanCombatSpecial)
                DialogSystem.Instance.CombatJumpDialog("世界BOSS挑战", () => _model.RequestFight(log =>
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveWorldBossData(log, () => AdventureController.Instance.Show(ModuleEnum.WorldBoss)))));
        }

        private void clickInspire()
        {
            if (_model.WorldBossVO == null)
                return;
            _model.RequestInspire(succ =>
            {
                // show runs before the message, so the boost text is already updated when the
                // message quotes the new Inspire value.
                show();
                DialogSystem.Instance.ShowConfirmDialog(succ ? "鼓舞成功，伤害提升" + _model.WorldBossVO.Inspire : "鼓舞失败");
                if (succ)
                    Singleton<UserModel>.Instance.RequestUserInfo();
            });
        }
    }
}
