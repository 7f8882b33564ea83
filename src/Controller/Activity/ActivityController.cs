/*
 * Keeps the activity flags and drives the activity screen. Every flag setter calls Refreshicon,
 * which pushes each flag to its red dot through ShowIconTipsController. Init registers the same
 * conditions as validators. Button clicks, bound in OnBind, go through showPanel, which activates
 * one child panel of the view by class name and hides the others.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.View.Activity;

namespace Galletor.Hunter.Controller.Activity
{
    /// <summary>
    /// The activity screen: each ActivityView button shows its panel (a child of the view named after the
    /// panel class) and calls its Init. Also keeps the activity flags of initGame and their red dots.
    /// </summary>
    public class ActivityController : BasicSceneController<ActivityView>
    {
        /// <summary>
        /// One shared instance, built when the type is initialised.
        /// </summary>
        private static readonly ActivityController mInstance = new ActivityController();

        public static ActivityController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Backing fields for the flags below. Set them through the properties so that the red dots
        /// refresh.
        /// </summary>
        private int _login_month_status;
        private int _login_week_status;
        private bool _day_recharge;
        private bool _recharge;
        private bool _day_consume;
        private bool _artifactReward;

        /// <summary>1 = today's monthly gift claimable.</summary>
        public int login_month_status { get { return _login_month_status; } set { _login_month_status = value; Refreshicon(); } }
        /// <summary>1 = today's seven-day gift claimable.</summary>
        public int login_week_status { get { return _login_week_status; } set { _login_week_status = value; Refreshicon(); } }
        /// <summary>
        /// Each setter refreshes all activity red dots, not just its own.
        /// </summary>
        public bool day_recharge { get { return _day_recharge; } set { _day_recharge = value; Refreshicon(); } }
        public bool recharge { get { return _recharge; } set { _recharge = value; Refreshicon(); } }
        public bool day_consume { get { return _day_consume; } set { _day_consume = value; Refreshicon(); } }
        public bool artifactReward { get { return _artifactReward; } set { _artifactReward = value; Refreshicon(); } }
        /// <summary>CD-key module switch (1 open, 0 closed).</summary>
        public int cd_key_module;

        /// <summary>
        /// Registers one validator per button with the red-dot controller. Each lambda reads the
        /// live property, so later flag changes are seen by the same validator.
        /// </summary>
        public void Init()
        {
            ShowIconTipsController tips = ShowIconTipsController.Instance;
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Top_SevenLoginBtn.ToString(), data => login_week_status == 1);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Top_MonthLoginBtn.ToString(), data => login_month_status == 1);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_DayRecharge.ToString(), data => day_recharge);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_Recharge.ToString(), data => recharge);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_DayConsume.ToString(), data => day_consume);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Activity_ArtifactReward.ToString(), data => artifactReward);
            // The HUD activity button's dot is on when any activity flag is set.
            tips.RegisterValidate(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), data => hasNotice());
        }

        /// <summary>
        /// Re-evaluates the activity red dots from the current flags.
        /// </summary>
        public void Refreshicon()
        {
            ShowIconTipsController tips = ShowIconTipsController.Instance;
            // The login statuses count only when exactly 1. Any other value clears the dot.
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_Top_SevenLoginBtn.ToString(), login_week_status == 1);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_Top_MonthLoginBtn.ToString(), login_month_status == 1);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_DayRecharge.ToString(), day_recharge);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_Recharge.ToString(), recharge);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_DayConsume.ToString(), day_consume);
            tips.CallNotice(ShowIconTipsController.ButtonName.Activity_ArtifactReward.ToString(), artifactReward);
            tips.CallNotice(ShowIconTipsController.ButtonName.HUD_ActivityBtn.ToString(), hasNotice());
        }

        public override void Show()
        {
            base.Show();
            // Opening the screen always lands on the monthly login panel and runs its Init again.
            showPanel<MonthDateLoginView>().Init();
        }

        protected override void OnBind(ActivityView view)
        {
            base.OnBind(view);
            // Each listener runs the panel's Init on every click, so a panel refreshes whenever it
            // is picked again.
            view.MonthLogin.onClick.AddListener(() => showPanel<MonthDateLoginView>().Init());
            view.SevenLogin.onClick.AddListener(() => showPanel<SevenLoginView>().Init());
            view.AttriRewardBtn.onClick.AddListener(() => showPanel<AdvanceDayView>().Init());
            view.AllServerRebateBtn.onClick.AddListener(() => showPanel<AllServerRebateView>().Init());
            view.SingleRebateBtn.onClick.AddListener(() => showPanel<SingleRebateView>().Init());
            view.RedBagBtn.onClick.AddListener(() => showPanel<RedBagPanel>().Init());
            // ExchangeGift, TreasureBtn, ConsumeRebateBtn and ArtifactReturnBtn have no panel in the game.
        }

        /// <summary>
        /// The panels showPanel switches between. A type missing from this list is not hidden when
        /// another panel is shown.
        /// </summary>
        private static readonly Type[] PanelTypes =
        {
            typeof(MonthDateLoginView), typeof(SevenLoginView), typeof(AdvanceDayView),
            typeof(AllServerRebateView), typeof(SingleRebateView), typeof(RedBagPanel),
        };

        /// <summary>
        /// Activates the panel of type T (child of the view named after T) and hides the other panels.
        /// </summary>
        private T showPanel<T>() where T : MonoBehaviour
        {
            // Child names must equal the class names, such as MonthDateLoginView. If a child is
            // missing, FindChild gives null and this line throws.
            foreach (Type type in PanelTypes)
            {
                View.transform.FindChild(type.Name).gameObject.SetActive(type == typeof(T));
            }
            // T's child is looked up again to hand its component to the caller, which then calls
            // Init.
            return View.transform.FindChild(typeof(T).Name).GetComponent<T>();
        }

        private bool hasNotice()
        {
            // Same conditions as the individual dots: week or month status 1, or any of the four
            // bools true.
            return login_week_status == 1 || login_month_status == 1 || day_recharge || recharge || day_consume || artifactReward;
        }
    }
}
