/*
 * Requests the initial game state through USER_INITGAME, keeps the reply as InitData and hands its
 * fields to many controllers and models. It also keeps a registry of red-dot markers
 * (ShowTipsIconItem), each bound to a name, and a name may carry a rule that turns JSON into show
 * or hide. RegisterValidate and RegisterNotice evaluate the rule against InitData straight away,
 * and CallNotice pushes a result to every marker bound to a name. Until the init reply arrives
 * InitData is null, so rules must accept null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Framework;
using LitJson;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Societies;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Controller.LordWar;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.Controller.Common
{
    public class ShowIconTipsController
    {
        public enum ButtonName
        {
            HUD_CombatBtn,
            HUD_FactionBtn,
            HUD_EmailBtn,
            HUD_ActivityBtn,
            HUD_AdventureBtn,
            HUD_AttributeBtn,
            HUD_MartialBtn,
            HUD_PackageBtn,
            HUD_LeaderBoardBtn,
            ComBat_BossBtn,
            Adventure_Top_WorldBossBtn,
            Adventure_WorldBossBtn,
            Activity_Top_SevenLoginBtn,
            Activity_Top_MonthLoginBtn,
            Attri_Mount,
            Attri_Likewise,
            Attri_Eternal,
            Attri_Advance,
            Attri_GodHead,
            Pack_Smelt,
            Pack_String,
            Pack_String_String,
            Pack_String_Advence,
            Society_Sign,
            Activity_DayRecharge,
            Activity_Recharge,
            Activity_DayConsume,
            Activity_ArtifactReward,
            Adventure_Tower,
            Adventure_UnlimitedBoss,
            Adventure_SenceCopy,
            CombatUI_Chat
        }

        private static Action tk;

        /// <summary>
        /// Maps each marker to the one name it listens on; rebinding a marker replaces its name,
        /// and many markers may share one name.
        /// </summary>
        private readonly Dictionary<ShowTipsIconItem, string> _tipIcons = new Dictionary<ShowTipsIconItem, string>();
        /// <summary>
        /// Holds one rule per name; a later registration under the same name replaces the earlier
        /// one.
        /// </summary>
        private readonly Dictionary<string, Func<JsonData, bool>> _showValidates = new Dictionary<string, Func<JsonData, bool>>();

        #region 动态刷新按钮

        /// <summary>
        /// 按钮显示  
        /// </summary>
        public event Action<ButtonName[]> CanShowIcon;

        /// <summary>
        /// 动态刷新 按钮的隐藏
        /// </summary>
        public event Action<ButtonName[]> CanHideIcon;

        /// <summary>
        /// 动态刷新顶栏消息红点，没有数据参数用这个
        /// </summary>
        public event Action HasNewIcon;

        #endregion

        /// <summary>
        /// Only starts the request; all the state below is filled in when the reply callback runs.
        /// </summary>
        public void Init()
        {
            initGame();
        }

        //控制器向外界发送通知
        /// <summary>
        /// 动态顶栏消息红点
        /// </summary>
        public void HasNewIconShow()
        {
            // The event is raised without a null check, so at least one handler must be subscribed
            // before this is called.
            HasNewIcon();
        }

        private void initGame()
        {
            HTTP.JsonAct(UrlConfig.USER_INITGAME, null, (GameResponse ret) =>
            {
                // InitData is stored before any controller Init below runs, so from then on
                // RegisterValidate and RegisterNotice evaluate rules against the reply instead of
                // null.
                InitData = ret.data;
                //七天登陆初始化
                ActivityController.Instance.login_month_status = (int)ret.data["login_month_status"];
                ActivityController.Instance.login_week_status = (int)ret.data["login_week_status"];
                //扫荡
                CombatUIController.Instance.QuickFightNum = (int)ret.data["remainQuickFightNum"];
                //初始化每日答题
                Singleton<QuestionsModel>.Instance.QuestionsVO = ret.data["questions"].GetType<QuestionsVO>();
                Singleton<QuestionsModel>.Instance.Init();
                Singleton<WorldBossModel>.Instance.RegionAlarm();//初始化世界boss的提醒
                //控制器初始化
                AdventureController.Instance.Init();
                LeaderboardController.Instance.Init();
                AttributeController.Instance.Init();
                PackageController.Instance.Init();
                CombatUIController.Instance.Init();
                MailController.Instance.Init();
                MartialController.Instance.Init();
                ActivityController.Instance.Init();
                SocietyController.Instance.InitSociety();
                //活动图标
                if (ret.data["mainNotice"] != null)
                    SetActivityIcon(ret.data["mainNotice"]);

                // A positive NewHand value starts the tutorial after a 0.3 delay through
                // M6Main.DelayExecute; zero or below shows the offline fight dialog instead.
                if (Singleton<UserModel>.Instance.NewHand > 0)
                {
                    M6Main.Instance.DelayExecute(0.3f, () =>
                    {
                        NewHandsController.Instance.Init(Singleton<UserModel>.Instance.NewHand);
                    });
                }
                else
                    DialogSystem.Instance.ShowOffLineFight();

                if (ret.data["guide"] != null)
                {
                    // Each guide flag becomes true only when the server sends 0 and false for any
                    // other value; SetHudBtn runs after all six flags are set.
                    PackageController.Instance.equip_levelup_guide = (int)ret.data["guide"]["equip_levelup"] == 0;
                    PackageController.Instance.inlay_guide = (int)ret.data["guide"]["inlay_guide"] == 0;
                    AttributeController.Instance.artifact_advance = (int)ret.data["guide"]["artifact_advance"] == 0;
                    LeaderboardController.Instance.arena_guide = (int)ret.data["guide"]["arena_guide"] == 0;
                    AdventureController.Instance.huanjing_guide = (int)ret.data["guide"]["huanjing_guide"] == 0;
                    SocietyController.Instance.sociaty_guide = (int)ret.data["guide"]["sociaty_guide"] == 0;
                    HUDController.Instance.View.SetHudBtn();
                }

                if (ret.data["abattoir"] != null)
                {
                    Singleton<AbattoirModel>.Instance.InitAbattoir((int)ret.data["abattoir"]["startTime"], (int)ret.data["abattoir"]["endTime"]);
                }
                //天赐初始化
                if (ret.data["godHood"] != null)
                {
                    GodHeadVO godHead = new GodHeadVO();
                    godHead.godHood = ret.data["godHood"].GetType<GodHeadInfo>();
                    godHead.equip = null;
                    GodHeadController.Instance.GodHead = godHead;
                }

                // The society id is passed as its decimal text, so 42 becomes "42".
                ChatManager.Instance.JoinLeagueChannel(Singleton<UserModel>.Instance.SocietyId.ToString());
                ChatManager.Instance.JoinWorldChannel();
                HUDController.Instance.FirstGiftStatue = (int)ret.data["first_recharge_gift"];
                HUDController.Instance.CheckToFirstRechargeBtn(true);

                if (ret.data["openActivi"] != null)
                {
                    // A value of 1 shows the rank activity button and any other number hides it;
                    // when the key is absent the button is left untouched.
                    if ((int)ret.data["openActivi"] == 1)
                        CombatUIController.Instance.ShowRankActiviBtn(true);
                    else
                        CombatUIController.Instance.ShowRankActiviBtn(false);
                }
                //红包
                HUDController.Instance.SetRedBagTime(ret.data["redBagEndTime"] != null ? (int)ret.data["redBagEndTime"] : 0);

                /**** 任务相关的活动 ****/

                int buyGoldNum = ret.data["buyGoldNum"] != null ? ret.data["buyGoldNum"].GetType<int>() : 0;
                // 是否开启 【累充 充值送礼】 活动
                bool rechargeMonthActivity = false;   //累充 充值送礼
                // When the key is absent the flag stays false; when present, its value is cast
                // straight to bool.
                if (ret.data["rechargeMonthActivity"] != null)  //月累充
                {
                    rechargeMonthActivity = (bool)ret.data["rechargeMonthActivity"];
                }
                // 是否开启 【成长基金】 活动
                bool growthActivity = false;
                // growth_activity wins over rechargeMonth_activity; with neither present
                // growthActivity stays false.
                if (ret.data["growth_activity"] != null)
                {
                    growthActivity = ret.data["growth_activity"].GetType<bool>();
                }
                else if (ret.data["rechargeMonth_activity"] != null)
                {
                    growthActivity = ret.data["rechargeMonth_activity"].GetType<bool>();
                }
                // buyGoldNum falls back to 0 when absent, and all three values reach
                // ShopController in one call.
                ShopController.Instance.InitConfigData(buyGoldNum, growthActivity, rechargeMonthActivity);

                //field cd_key_module 活动开关(1开 0关闭)
                if (ret.data["cd_key_module"] != null)
                {
                    // Stored as the raw number; an absent key leaves the earlier value in place.
                    ActivityController.Instance.cd_key_module = (int)ret.data["cd_key_module"];
                }

                if (ret.data["gulidFight"] != null)
                {
                    // Start and end times are replaced only when gulidFight is present.
                    SocietyManorModel.Instance.ManorStartTime = (int)ret.data["gulidFight"]["startTime"];
                    SocietyManorModel.Instance.ManorEndTime = (int)ret.data["gulidFight"]["endTime"];
                }

                HUDController.Instance.CheckToShowGift();
                if (ret.data["setUp"] != null)
                {
                    // Auto smelting is on only for the value 1, and the quality list below is read
                    // only in that case.
                    SystemSettingModel.Instance.autoSmeltSwitch = (int)ret.data["setUp"]["is_auto_smelting"] == 1;
                    if ((int)ret.data["setUp"]["is_auto_smelting"] == 1)
                    {
                        string smeltingQuality = ret.data["setUp"]["smelting_quality"].GetType<string>();
                        // Quality ids are joined by underscores, so "0_2" splits into {"0","2"}
                        // and turns on the white and blue switches. These switches are only ever
                        // set to true here, so a quality missing from the list keeps whatever
                        // value it had.
                        string[] qualityIds = smeltingQuality.Split('_');
                        if (qualityIds.Contains("0")) SystemSettingModel.Instance.autoSmeltWhiteSwith = true;
                        if (qualityIds.Contains("1")) SystemSettingModel.Instance.autoSmeltGreenSwith = true;
                        if (qualityIds.Contains("2")) SystemSettingModel.Instance.autoSmeltBlueSwith = true;
                        if (qualityIds.Contains("3")) SystemSettingModel.Instance.autoSmeltPurpleSwith = true;
                    }
                    // special_effect drives effectImgSwitch and sound_effect drives effectSwitch;
                    // each is on only for the value 1.
                    SystemSettingModel.Instance.musicSwitch = (int)ret.data["setUp"]["music"] == 1;
                    SystemSettingModel.Instance.effectImgSwitch = (int)ret.data["setUp"]["special_effect"] == 1;
                    SystemSettingModel.Instance.effectSwitch = (int)ret.data["setUp"]["sound_effect"] == 1;
                }

                // Both chat limits keep their previous values when their keys are absent.
                if (ret.data["chatInterval"] != null)
                    MainInterfaceController.Instance.chatInterval = (int)ret.data["chatInterval"];
                //聊天等级限制
                if (ret.data["chatLimitLv"] != null)
                    MainInterfaceController.Instance.chatLimitLv = (int)ret.data["chatLimitLv"];

            }, true, false);
        }

        //刷新顶栏活动红点
        public void SetActivityIcon(JsonData mainNotice)
        {
            // Each flag is overwritten only when its key is present, so a partial mainNotice keeps
            // the other flags from earlier calls.
            if (mainNotice["day_recharge"] != null)
            {
                ActivityController.Instance.day_recharge = (bool)mainNotice["day_recharge"];
            }
            if (mainNotice["recharge"] != null)
            {
                ActivityController.Instance.recharge = (bool)mainNotice["recharge"];
            }
            if (mainNotice["day_consume"] != null)
            {
                ActivityController.Instance.day_consume = (bool)mainNotice["day_consume"];
            }
            if (mainNotice["artifactReward"] != null)
            {
                ActivityController.Instance.artifactReward = (bool)mainNotice["artifactReward"];
            }
            if (mainNotice["tower"] != null)
            {
                AdventureController.Instance.tower = (bool)mainNotice["tower"];
            }
            if (mainNotice["unlimitedBoss"] != null)
            {
                AdventureController.Instance.unlimitedBoss = (bool)mainNotice["unlimitedBoss"];
            }
            if (mainNotice["senceCopy"] != null)
            {
                AdventureController.Instance.senceCopy = (bool)mainNotice["senceCopy"];
            }
            //领取主菜单七天登陆的图标
            if (!ActivityController.Instance.day_recharge && !ActivityController.Instance.recharge &&
                !ActivityController.Instance.day_consume && !ActivityController.Instance.artifactReward &&
                !Singleton<UserModel>.Instance.canSign && ActivityController.Instance.login_week_status != 1)
            {
                // Reached only when all four activity flags are false, signing is unavailable and
                // login_week_status is not 1; for example, login_week_status 1 on its own keeps
                // the icon shown.
                HUDController.Instance.showGiftIcon = false;
            }
            else
                HUDController.Instance.showGiftIcon = true;
        }

        public static ShowIconTipsController Instance { get { return mInstance; } }

        /// <summary>
        /// Null until the init reply arrives; it is set only inside the initGame callback.
        /// </summary>
        public JsonData InitData { get; private set; }

        #region 响应服务端的推送

        /// <summary>
        /// Stores or replaces the rule, then evaluates it against InitData at once and pushes the
        /// result to every marker bound to the name. validate must not be null and must cope with a
        /// null InitData before the init reply.
        /// </summary>
        public void RegisterValidate(string name, Func<LitJson.JsonData, bool> validate)
        {
            if (_showValidates.ContainsKey(name))
            {
                _showValidates[name] = validate;
            }
            else
            {
                _showValidates.Add(name, validate);
            }
            CallNotice(name, validate(InitData));
        }

        public void UnRegisterValidate(string name, Func<LitJson.JsonData, bool> validate)
        {
            Func<LitJson.JsonData, bool> registered;
            if (_showValidates.TryGetValue(name, out registered))
            {
                // Delegate equality (same method and target) keeps this from removing a newer rule
                // that replaced this one under the same name; markers keep whatever state they
                // last showed.
                if (registered == validate)
                {
                    _showValidates.Remove(name);
                }
            }
        }

        public void RegisterNotice(ShowTipsIconItem tipIcon, string name)
        {
            // A marker that is already bound moves to the new name instead of being added twice.
            if (_tipIcons.ContainsKey(tipIcon))
            {
                _tipIcons[tipIcon] = name;
            }
            else
            {
                _tipIcons.Add(tipIcon, name);
            }

            // The rule is called with InitData here; with no rule under the name the marker is left
            // as it is until RegisterValidate or CallNotice sets it.
            Func<JsonData, bool> validate = null;
            _showValidates.TryGetValue(name, out validate);
            if (validate != null)
                tipIcon.Notice(validate(InitData));
        }
        public void UnRegisterNotice(ShowTipsIconItem tipIcon)
        {
            // Unbinding leaves the marker's current display as it is.
            if (_tipIcons.ContainsKey(tipIcon))
            {
                _tipIcons.Remove(tipIcon);
            }
        }

        public void CallNotice(string name, bool show)
        {
            // The query is lazy and enumerates _tipIcons during the loop, so a Notice handler must
            // not register or unregister markers; a name with no markers does nothing.
            var list = from item in _tipIcons where item.Value == name select item;
            foreach (var item in list)
            {
                item.Key.Notice(show);
            }
        }

        /// <summary>
        /// Created when the type is first used; Instance returns this single object.
        /// </summary>
        static readonly ShowIconTipsController mInstance = new ShowIconTipsController();

        #endregion

    }
}
