/*
 * Keeps the main screen's player bar in step with UserModel and turns the guide highlights on its
 * buttons on or off. OnStart subscribes UpdatePlayerBar to userVOChanged, draws the bar once and
 * sets the highlights, and OnDispose removes that subscription. SetHudBtn compares the player's
 * level with unlock levels from StaticHttpData and each controller's pending-guide flag. The
 * level-up and battle-gain effects run on DOTween, and the level-up banner also waits on
 * M6Main.DelayExecute.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.HUD
{
    /// <summary>
    /// Main screen: top buttons, player bar, bottom menu, scrolling notice and the level-up and
    /// battle-gain effects. The player bar follows UserModel.
    /// </summary>
    [RequirePrefab("GUI/HUD/HUDView")]
    public class HUDView : MonoView
    {
        public Button Btn_Friends;
        public Button Btn_Society;
        public Button Btn_Email;
        public Button Btn_Activity;
        public Button Btn_Adventure;
        public Button Btn_Recharge;
        public Button Btn_Recharge2;
        public Button Btn_Index;
        public Button Btn_Attribut;
        public Button Btn_Martial;
        public Button Btn_Package;
        public Button Btn_Leaderboard;
        public Button Btn_Store;
        public Button Btn_Head;
        public Button FirstRechargeBtn;
        public Button RedBagButton;

        public GameObject GO_TopBtns;
        public GameObject GO_PlayerBar;
        public GameObject GO_Bottom;
        public GameObject GO_Gift;

        public Text NoticeText;
        public Text Txt_SocietyName;

        public Text Txt_Name;
        public Text Txt_Level;
        public Text Txt_Gold;
        public Text Txt_Diamond;
        public Image Img_VipNum;
        public Image Img_Head;

        public GameObject GO_LevelUp;
        public Text Txt_BattleGet;

        protected override void OnStart()
        {
            base.OnStart();
            // This pairs with the removal in OnDispose; without it, later user changes would still
            // call into a disposed view.
            UserModel.Instance.userVOChanged += UpdatePlayerBar;
            UpdatePlayerBar();
            SetHudBtn();
        }

        protected override void OnDispose()
        {
            UserModel.Instance.userVOChanged -= UpdatePlayerBar;
            base.OnDispose();
        }

        /// <summary>
        /// Shows the signed-in player's name, level, gold, diamonds, VIP digit, head and guild.
        /// </summary>
        public void UpdatePlayerBar()
        {
            UserModel user = UserModel.Instance;
            // Until user info arrives, the bar keeps whatever text the prefab has, and a later
            // userVOChanged fills it in.
            if (!user.HasUserInfo) return;
            Txt_Name.text = user.UserName;
            Txt_Level.text = string.Format("LV.{0}", user.Level);
            Txt_Gold.text = user.Gold.ToString();
            Txt_Diamond.text = user.Diamond.ToString();
            Img_VipNum.overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + user.Viplv);
            // Sex 2 gives the woman head, 3 the barbarian head, and any other value the man head.
            Img_Head.overrideSprite = Resources.Load<Sprite>(user.Sex == 2 ? "icon/woman_74" : (user.Sex == 3 ? "icon/barbarian_74" : "icon/man_74"));
            // A player without a guild gets an empty label rather than empty brackets.
            Txt_SocietyName.text = string.IsNullOrEmpty(user.SocietyName) ? string.Empty : string.Format("<color=#E30BFD>【{0}】</color>", user.SocietyName);
        }

        /// <summary>
        /// Refreshes the player bar and the guide highlights: a guide button is highlighted while
        /// its guide is pending and its module is unlocked.
        /// </summary>
        public void SetHudBtn()
        {
            UpdatePlayerBar();
            // Without user info the level counts as 0, so a highlight shows only for a module
            // whose unlock level is 0 or below.
            int level = UserModel.Instance.HasUserInfo ? UserModel.Instance.Level : 0;
            setGuide(Btn_Leaderboard, LeaderboardController.Instance.arena_guide && level >= unlockLv(ModuleEnum.Leaderboard));
            // The Adventure button unlocks at the lowest of its six modules' levels; for example,
            // levels 20, 25, 30, 35, 40 and 45 give 20. A missing module counts as int.MaxValue,
            // so it never lowers the minimum.
            int adventureLv = Math.Min(Math.Min(Math.Min(unlockLv(ModuleEnum.Tower), unlockLv(ModuleEnum.Questions)), Math.Min(unlockLv(ModuleEnum.Endless), unlockLv(ModuleEnum.WorldBoss))), Math.Min(unlockLv(ModuleEnum.SenceCopy), unlockLv(ModuleEnum.Abattoir)));
            setGuide(Btn_Adventure, AdventureController.Instance.huanjing_guide && level >= adventureLv);
            // Guilds open at level 30 (SocietyController's create and apply checks).
            setGuide(Btn_Society, SocietyController.Instance.sociaty_guide && level >= 30);
        }

        private static int unlockLv(ModuleEnum module)
        {
            UnlockSystemVO vo = Singleton<StaticHttpData>.Instance.GetUnlockSystem(module);
            // A module without an unlock entry returns int.MaxValue, so the level check fails and
            // its guide is never highlighted.
            return vo == null ? int.MaxValue : vo.unlock_lv;
        }

        private static void setGuide(Button btn, bool show)
        {
            // Each button passed here needs a HUDclick component, which owns the highlight image.
            HUDclick click = btn.GetComponent<HUDclick>();
            if (show) click.ShowAlfaImage();
            else click.HideAlfaImage();
        }

        /// <summary>
        /// Pops the level-up banner, holds it for a second, hides it, then calls back.
        /// </summary>
        public void ShowLevelUpEffect(Action callback)
        {
            GO_LevelUp.SetActive(true);
            Transform t = GO_LevelUp.transform;
            // Starting at 0.1 scale makes the banner grow to full size over 0.3 s, so the callback
            // runs about 1.3 s after the call.
            t.localScale = new Vector3(0.1f, 0.1f, 1f);
            t.DOScale(Vector3.one, 0.3f).OnComplete(() =>
            {
                M6Main.Instance.DelayExecute(1f, () =>
                {
                    GO_LevelUp.SetActive(false);
                    if (callback != null) callback();
                });
            });
        }

        /// <summary>
        /// Floats the battle gain text 60 units up over 1.5 s, then hides it.
        /// </summary>
        public void ShowBattleGet(string text)
        {
            Txt_BattleGet.text = text;
            Txt_BattleGet.gameObject.SetActive(true);
            Transform t = Txt_BattleGet.transform;
            // Resetting to the origin on each call makes a new gain text start from the bottom
            // again, even if an earlier float is still running.
            t.localPosition = Vector3.zero;
            t.DOLocalMoveY(60f, 1.5f).OnComplete(() => Txt_BattleGet.gameObject.SetActive(false));
        }
    }
}
