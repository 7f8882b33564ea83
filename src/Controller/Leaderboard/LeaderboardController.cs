/*
 * Drives the arena leaderboard screen: a tab bar selects one of four sections, and each tab either
 * reuses cached challenge data, fetches a page of the total ranking, opens the arena shop, or
 * shows the reward view. Button handlers wired in OnBind cover refreshing, paging, the
 * diamond-priced outbreak and the shop. ValidateShowTipNotic decides whether the HUD leaderboard
 * icon shows a notice. When a cooldown is still running, it schedules a single alarm that re-runs
 * the same check later. Init must run so model changes push updates to the view and the HUD icon.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Leaderboard;

namespace Galletor.Hunter.Controller.Leaderboard
{
    public class LeaderboardController : BasicSceneController<LeaderboardView>
    {
        /// <summary>
        /// Holds the current tab; it is cast from and to the tab bar's selected index, so enum
        /// order must match tab order.
        /// </summary>
        private LeaderboardType _type;
        /// <summary>
        /// Zero-based page of the total ranking; reset to 0 whenever that tab is selected.
        /// </summary>
        private int _totalListPage;
        private static readonly LeaderboardModel _model = Singleton<LeaderboardModel>.Instance;
        // ReSharper disable once InconsistentNaming
        public bool arena_guide = false; 

        /// <summary>
        /// Stores the requested tab before the general Show, which selects it on the tab bar.
        /// </summary>
        public void Show(LeaderboardType type)
        {
            _type = type;
            this.Show();
        }

        public override void Show()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            View.SBar.Init();
            // Removing the handler before adding it keeps repeated Show calls from stacking
            // duplicate handlers.
            View.SBar.SelectedChanged -= SBar_SelectedChanged;
            View.SBar.SelectedChanged += SBar_SelectedChanged;
            // The handler is invoked directly after setting the index, so the selected tab's
            // content loads on every Show.
            View.SBar.SelectedIndex = (int)_type;
            SBar_SelectedChanged();

            // When the flag is set, a guide tip appears; confirming it posts the guide update to
            // the server.
            if (arena_guide)
            {
                DialogSystem.Instance.ShowTipsDialog("试试与其他玩家PK！\n获胜能赢<color=#E41401>钻石</color>哦！", 220, () =>
                {
                    WWWForm wwwForm = new WWWForm();
                    wwwForm.AddField("type", "arena_guide");
                    HTTP.JsonAct("?act=User.updateGuide", wwwForm, (ret) =>
                    {
                        // The flag clears only once the server answers, so the tip shows again on
                        // later Show calls until then.
                        arena_guide = false;
                    }, true, false);
                });
            }

        }

        private void SBar_SelectedChanged()
        {
            _type = (LeaderboardType)View.SBar.SelectedIndex;
            switch (_type)
            {
                case LeaderboardType.Challenge:
                    // Challenge data is fetched only when nothing is cached or the model marks it
                    // dirty; otherwise the cached data is shown at once.
                    if (_model.ChallengeVO == null || _model.IsChallengeDirty)
                        _model.RequestChallengeList(ShowViewType);
                    else
                        ShowViewType();
                    break;
                case LeaderboardType.TotalList:
                    // The total ranking is always refetched from page 0, and the page counter
                    // resets only after the response arrives.
                    _model.RequestTotalList(delegate(List<LeaderChallengeEnemyVO> list)
                    {
                        ShowViewType();
                        _totalListPage = 0;
                        View.UpdateTotalView(list, _totalListPage);
                    }, 0);
                    break;
                // The exchange tab opens the arena shop and does not switch this view's section.
                case LeaderboardType.Exchage:
                    ShopController.Instance.InitShop(ShopController.ShopType.Arena, ShopController.SubNormalShopType.Normal);
                    break;
                case LeaderboardType.Reward:
                    ShowViewType();
                    break;
            }
        }

        private void ShowViewType()
        {
            View.Show(_type);
        }

        protected override void OnBind(LeaderboardView view)
        {
            base.OnBind(view);
            View.Btn_Refresh.onClick.AddListener(() => _model.RequestChallengeList(ShowViewType));
            View.Btn_Outbreak.onClick.AddListener(() =>
            {
                // The cost grows with the outbreak count: with outBreakCash 50 and outBreak 3,
                // cost is 50 + 3*20 = 110 diamonds.
                var cost = _model.ChallengeVO.outBreakCash;
                cost += _model.ChallengeVO.outBreak * 20;
                DialogSystem.Instance.ShowAffirmDialog("爆发后有<color=#E41401>10%</color>的概率提升全属性<color=#57F10B>10%</color>" 
                    + "\n爆发将消耗<color=#FF7800>" + cost + "钻石</color>（最多爆发<color=#57F10B>10次</color>）"
                    , "潜力爆发", () =>
                        {
                            // The diamond check uses the cost captured when the button was
                            // clicked, and it runs only after the player confirms.
                            if (Singleton<UserModel>.Instance.Diamond < cost)
                                DialogSystem.Instance.ShowAffirmDialog("您的钻石不足，是否需要进行充值？", "确认充值");
                            else
                                Singleton<LeaderboardModel>.Instance.RequestOutbreak(delegate(int flag)
                                {
                                    View.UpdateOutbreak();
                                    Singleton<TopMsgController>.Instance.showMsg(flag == 0 ? "爆发失败" : "爆发成功");
                                });
                        });
          });

            // The adjacent page is requested first, and the counter moves only inside the
            // callback; a failed or missing response leaves the page unchanged.
            view.Btn_Next.onClick.AddListener(() => _model.RequestTotalList(delegate(List<LeaderChallengeEnemyVO> list)
            {
                _totalListPage++;
                View.UpdateTotalView(list, _totalListPage);
            }, _totalListPage+1));

            view.Btn_Prev.onClick.AddListener(() => _model.RequestTotalList(delegate(List<LeaderChallengeEnemyVO> list)
            {
                _totalListPage--;
                View.UpdateTotalView(list, _totalListPage);
            }, _totalListPage - 1));
            view.ExchangeBtn.onClick.AddListener(() =>
            {
                ShopController.Instance.InitShop(ShopController.ShopType.Arena,
                    ShopController.SubNormalShopType.Normal);
            });
            view.Btn_OutBreakImg.onClick.AddListener(() => view.ShowOutBreakTips());

        }

        public static LeaderboardController Instance
        {
            get { return mInstance; }
        }

        private static readonly LeaderboardController mInstance = new LeaderboardController();

        /// <summary>
        /// Returns whether the HUD leaderboard icon should show a notice: only when the system is
        /// unlocked, battles remain and no cooldown is pending. A pending cooldown returns false
        /// and schedules a recheck.
        /// </summary>
        public bool ValidateShowTipNotic(JsonData jd)
        {
            if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
            {
                return false;
            }
            if (_model.ChallengeVO == null)
            {
                if (jd == null)
                    return false;
                // Without cached challenge data, the remaining battles and cooldown come from the
                // supplied JSON; a null argument yields false.
                var cdtime = (int)jd["cdtime"];
                var remainTimes = (int) jd["remainBattleTimes"];
                if (remainTimes <= 0)
                    return false;
                if (cdtime <= 0)
                    return true;
                // The alarm time is the server time plus the cooldown, scaled by 1000: NowServer
                // 1000 and cdtime 30 give 1030000.
                registerAlarm((TimeManager.NowServer + cdtime)*1000);

                return false;
            }
            if (_model.ChallengeVO.remainBattleTimes <= 0)
                return false;
            if (!_model.NeedClearCd)
                return true;
            // The recheck is scheduled one unit after the cooldown end, scaled by 1000 as a long.
            var endTime = (_model.ChallengeVO.CdEndTime + 1)*1000L;
            registerAlarm(endTime);
            return false;
        }


        private Alarm _lastAlarm;

        /// <summary>
        /// Keeps at most one pending alarm by unregistering the previous one. When it fires, the
        /// check re-runs with a null argument, which relies on cached challenge data.
        /// </summary>
        private void registerAlarm(long time)
        {
            if (_lastAlarm != null)
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            _lastAlarm = new Alarm(time, () =>
            {
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(),
                    ValidateShowTipNotic(null));
            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        /// <summary>
        /// Each call adds another ChallengeDataChanged handler, so one change would then update the
        /// view and notice more than once.
        /// </summary>
        public void Init()
        {
            _model.ChallengeDataChanged += ()=> {
                                                    View.UpdateChallengeView(_model.ChallengeVO);
                                                    ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(),
                    ValidateShowTipNotic(null));
            };
             ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_LeaderBoardBtn.ToString(), ValidateShowTipNotic);

        }
    }
}
