/*
 * Runs the main in-game HUD as a single shared controller: it binds the HUD buttons to handlers
 * that open other controllers' screens, and it shows level-up, unlock, skill and item dialogs. It
 * also drives the scrolling notice banner and the gift, first-recharge and red-packet icons.
 * Button handlers run after OnBind has wired them, and every method that touches View needs a live
 * view. The notice methods share noticeList and showNoticeTimes. Each finished scroll tween calls
 * ShowNotice again, so one chain of tweens runs at a time while the list has entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Friends;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Social;
using Galletor.Hunter.Controller.Spirit;
using Galletor.Hunter.Controller.Meridian;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Reforge;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.ResourceLoader;

using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;

using Galletor.Hunter.Config;
using Galletor.Hunter.Config.Ability;
using Galletor.Hunter.Config.Skill;
using Galletor.Hunter.Config.Statue;


using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Rank;
using Galletor.Hunter.Model.User;


using Galletor.Hunter.Proto;

using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.NewHands;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Controller.Understand;
using Galletor.Hunter.Controller.Huntian;
using Galletor.Hunter.Controller.Artifact;

using DG.Tweening;
using LitJson;
using UnityEngine.UI;
using Galletor.Hunter.Controller.NewHand;


namespace Galletor.Hunter.Controller.HUD
{
    /// <summary>
    /// Outside code reaches the HUD only through Instance. View and IsViewAlive come from
    /// MonoViewController, and View is built by CreateView and wired in OnBind.
    /// </summary>
    public class HUDController : MonoViewController<HUDView>
    {
        public static HUDController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Created when the type is first used and never replaced, so every caller shares the same
        /// notice queue and flags.
        /// </summary>
        private static readonly HUDController mInstance = new HUDController();
  
        /// <summary>
        /// Counts finished passes of the notice at the head of noticeList. It is reset by
        /// closeNotice and Clear, and once it exceeds 5, ShowNotice drops the head instead of
        /// scrolling it again.
        /// </summary>
        private int showNoticeTimes;

        /// <summary>
        /// Set only by the CheckToShowGift response. CheckToGift shows the gift icon only while
        /// this is true.
        /// </summary>
        public bool showGiftIcon = false;

        /// <summary>
        /// CheckToFirstRechargeBtn hides the first-recharge button whenever this equals 1, whatever
        /// it is asked to show.
        /// </summary>
        public int FirstGiftStatue = 0;

        /// <summary>
        /// True between a SetRedBagTime call with a future end time and the alarm that fires at
        /// that end time.
        /// </summary>
        public bool isRedBagTime = false;

        public bool hasRedBagDlgShow = false;

        /// <summary>
        /// state is a set of flags, and each of the three groups is active only when its bit is
        /// set. For example, TopBtns | Bottom shows the top buttons and the bottom bar and hides
        /// the player bar.
        /// </summary>
        public void SetHudState(HUDViewState state)
        {
            View.GO_TopBtns.SetActive((state & HUDViewState.TopBtns) != HUDViewState.None);
            View.GO_PlayerBar.SetActive((state & HUDViewState.PlayerBar) != HUDViewState.None);
            View.GO_Bottom.SetActive((state & HUDViewState.Bottom) != HUDViewState.None);
        }

         #region 按钮事件

        /// <summary>
        /// Runs the same combat coroutine as OnCombatBtn, but without the new-hand step. The
        /// coroutine is started on M6Main.Instance.
        /// </summary>
        private void OnIndexBtn()
        {
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
        }
        private void OnAttributBtn()
        {
            AttributeController.Instance.Show(ArtifactType.Attribute);
        }

        private void OnMartialBtn()
        {
            MartialController.Instance.Show();
            // While NewHand is between 1 and 22, the click is also passed to
            // NewHandsController.ClickBG with an empty tag.
            if (UserModel.Instance.NewHand > 0 && UserModel.Instance.NewHand < 23)
            {
                NewHandsController.Instance.ClickBG(string.Empty);
            }
        }

        private void OnPackageBtn()
        {
            // The package screen opens 0.4 s after the click. The NewHand check runs inside the
            // delayed action, so it reads NewHand at that later time and passes the "package" tag.
            M6Main.Instance.DelayExecute(0.4f, () => 
            {
                PackageController.Instance.Show();
                if (UserModel.Instance.NewHand > 0 && UserModel.Instance.NewHand < 23)
                {
                    NewHandsController.Instance.ClickBG("package");
                }
            });
            
        }

        private void OnCombatBtn()
        {
            M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
            if (UserModel.Instance.NewHand > 0 && UserModel.Instance.NewHand < 23)
            {
                NewHandsController.Instance.ClickBG(string.Empty);
            }
        }

        private void OnFriendsBtn()
        {
            SocialController.Instance.Init(SocialController.SocialType.Friend, WorshipType.lv);
        }

        private void OnLeaderboardBtn()
        {
            // Below the module's unlock_lv, a confirm dialog naming that level appears and the
            // leaderboard is not opened.
            if(UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(String.Format("天榜功能Lv{0}开启！",StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv));
                return;
            }

            LeaderboardController.Instance.Show(LeaderboardType.Challenge);

            // The arena_guide highlight is hidden after each opening while that flag is set. The
            // flag is not cleared here.
            if(LeaderboardController.Instance.arena_guide) View.Btn_Leaderboard.GetComponent<HUDclick>().HideAlfaImage();
        }


        private void OnShopBtn()
        {
            ShopController.Instance.InitShop(ShopController.ShopType.Shop,ShopController.SubNormalShopType.Normal);
        }

        private void OnEmailBtn()
        {
            MailController.Instance.Show();
        }

        private void OnActivityBtn()
        {
            ActivityController.Instance.Show();
        }

        private void OnSocietyBtn()
        {
            SocietyController.Instance.Init();

            // The guide step is reported with User.updateGuide. The highlight and the flag are
            // cleared only inside the response callback, so every click before that callback runs
            // sends the request again.
            if (SocietyController.Instance.sociaty_guide)
            {
                WWWForm guideForm = new WWWForm();
                guideForm.AddField("type", "sociaty_guide");
                HTTP.JsonAct("?act=User.updateGuide", guideForm, (GameResponse ret) =>
                    {
                        View.Btn_Society.GetComponent<HUDclick>().HideAlfaImage();
                        SocietyController.Instance.sociaty_guide = false;
                    }
                    );
            }

        }

        private void OnAdventureBtn()
        {
            // The adventure screen unlocks at the lowest of the six module unlock levels, so
            // reaching any one of them is enough. For example, if Tower is 20, Questions is 15 and
            // the others are 30, huanjingLv is 15.
            int huanjingLv = Math.Min(Math.Min(Math.Min(Math.Min(Math.Min(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower).unlock_lv, StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Questions).unlock_lv), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless).unlock_lv), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv), StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Abattoir).unlock_lv);

            if (UserModel.Instance.Level < huanjingLv)
            {
                DialogSystem.Instance.ShowConfirmDialog(String.Format("幻境功能Lv{0}开启！",huanjingLv));
                return;
            }
            // The screen always opens on the Questions tab, whichever module unlocked it.
            AdventureController.Instance.Show(ModuleEnum.Questions);

            // Same guide pattern as the society button: the flag is cleared and the highlight
            // hidden only in the server response.
            if (AdventureController.Instance.huanjing_guide)
            {
                WWWForm guideForm = new WWWForm();
                guideForm.AddField("type", "huanjing_guide");
                HTTP.JsonAct("?act=User.updateGuide", guideForm, (GameResponse ret) =>
                    {
                        View.Btn_Adventure.GetComponent<HUDclick>().HideAlfaImage();
                        AdventureController.Instance.huanjing_guide = false;
                    }
                    );
            }
            
        }

        private void OnRechargeBtn()
        {
            RechargeController.Instance.Init();
        }

        private void OnHeadBtn()
        {
            DialogSystem.Instance.ShowVipDialog();
        }

        private void OnRedBagButton()
        {
            DialogSystem.Instance.ShowRedBagDialog();
        }

        #endregion

        #region 公共代码
        /// <summary>
        /// An object tagged HUDLayer must exist, or go.transform throws. Once reparented, a zero
        /// sizeDelta makes a rect whose anchors stretch to the corners take exactly its parent's
        /// size.
        /// </summary>
        public override void Show()
        {
            base.Show();

            GameObject go = GameObject.FindWithTag(LayerTagNames.HUDLayer);

            this.View.CachedTransform.SetParentTo(go.transform);

            ((RectTransform)this.View.CachedTransform).sizeDelta = new Vector2(0f, 0f);
        }
        #endregion

        #region 加载View以及初始化View事件

        /// <summary>
        /// The view object is named after the HUDLayer tag string and gets a back-link to this
        /// controller before being returned.
        /// </summary>
        protected override HUDView CreateView()
        {
            MonoView.CreateViewRequest<HUDView> request = MonoView.Create<HUDView>();
            request.View.name = LayerTagNames.HUDLayer;
            request.View.Controller = this;
            
            return request.View;
        }

        /// <summary>
        /// Both recharge buttons share one handler. FirstRechargeBtn calls DialogSystem directly.
        /// UnityEvent.AddListener does not remove duplicates, so binding the same view twice would
        /// run each handler twice per click.
        /// </summary>
        protected override void OnBind(HUDView view)
        {
            base.OnBind(view);
            view.Btn_Friends.onClick.AddListener(this.OnFriendsBtn);
            view.Btn_Society.onClick.AddListener(this.OnSocietyBtn);
            view.Btn_Email.onClick.AddListener(this.OnEmailBtn);
            view.Btn_Activity.onClick.AddListener(this.OnActivityBtn);
            view.Btn_Adventure.onClick.AddListener(this.OnAdventureBtn);
            view.Btn_Recharge.onClick.AddListener(this.OnRechargeBtn);
            view.Btn_Recharge2.onClick.AddListener(this.OnRechargeBtn);


            view.Btn_Index.onClick.AddListener(this.OnIndexBtn);
            view.Btn_Attribut.onClick.AddListener(this.OnAttributBtn);
            view.Btn_Martial.onClick.AddListener(this.OnMartialBtn);
            view.Btn_Package.onClick.AddListener(this.OnPackageBtn);
            view.Btn_Leaderboard.onClick.AddListener(this.OnLeaderboardBtn);
            view.Btn_Store.onClick.AddListener(this.OnShopBtn);
            view.Btn_Head.onClick.AddListener(this.OnHeadBtn);

            view.FirstRechargeBtn.onClick.AddListener(DialogSystem.Instance.ShowFirstRechargeDialog);
            view.RedBagButton.onClick.AddListener(this.OnRedBagButton);
        }

       
        #endregion


        /// <summary>
        /// The sound and the button refresh happen at once. The dialog logic runs only when the
        /// level-up effect completes, and only when NewHand is 0 at that moment.
        /// </summary>
        public void ShowLvUpEffect(int lvBefore,int level)
        {
            AudioManager.Instance.PlayLevelUp();
            View.SetHudBtn();
            View.ShowLevelUpEffect(()=>
                {
                    if(UserModel.Instance.NewHand != 0) return;
                    Queue<UnlockSystemVO> queue = new Queue<UnlockSystemVO>();   
                    // The first multiple of 5 strictly above lvBefore. For example, 12 gives 12 +
                    // 3 = 15, and 15 gives 15 + 5 = 20.
                    int firstCheckLv = lvBefore + (5 - lvBefore % 5);
                    PackageInfoVO bagInfoVO = null;

                    // Looks at item ids 100 to 105 and keeps the first one held whose ItemVO.level
                    // is at most the new level. bagInfoVO stays non-null only when the loop
                    // breaks. Held items above the level are reset to null, and ids not held leave
                    // it null.
                    for(int i =100;i<106;i++)
                    {
                        bagInfoVO = PackageModel.Instance.GetItemByItemId(i);
                        if(bagInfoVO != null)
                        {
                            if (bagInfoVO.ItemVO.level <= level)
                            {
                                break;
                            }
                            else
                            {
                                bagInfoVO = null;
                            }
                        }
                    }

                    // No multiple of 5 lies in (lvBefore, level], so no system or skill dialogs
                    // are shown. Only the item prompt can appear. For example, going from 11 to 13
                    // gives firstCheckLv 15, which is above 13.
                    if (firstCheckLv > level)
                    {
                        if (bagInfoVO != null)
                        {
                            UseItemDialog(bagInfoVO);                            
                        }
                        return;
                    }

                    // Skill ids with no static entry are dropped. At most one skill is picked: the
                    // first in list order whose unlock lies in (lvBefore, level].
                    SkillVO[] skillList = UserModel.Instance.Skills.Select(skillId => StaticHttpData.Instance.GetSkill(skillId)).Where(skill => skill != null).ToArray();
                    SkillVO unlockSkill = null;
                    for (int i = 0;i < skillList.Length;i ++)
                    {
                        if(skillList[i].unlock <= level && skillList[i].unlock > lvBefore)
                        {
                            unlockSkill = skillList[i];
                            break;
                        }
                    }                   
                    
                    // Only multiples of 5 between firstCheckLv and level are checked, so a module
                    // whose unlock_lv is not a multiple of 5 never gets a dialog here. For
                    // example, going from 12 to 21 checks 15 and 20. The queue is ordered by
                    // level, then by the order of the checks below.
                    for(int i = firstCheckLv;i <= level;i += 5)
                    {
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Streng));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mount).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mount));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Likewise).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Likewise));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Faction).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Faction));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Understand).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Understand));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Leaderboard));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Tower));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Endless));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.SenceCopy));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Mosaic));
                        }
                        if (i == StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Reforge).unlock_lv)
                        {
                            queue.Enqueue(StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Reforge));
                        }
                    }
                    // level - level % 5 is the highest multiple of 5 not above level, so 23 gives
                    // 20. The skill dialog opens only after the last unlock dialog in the chain
                    // closes.
                    ShowLvDialog(queue,level - (level % 5),()=>
                        {
                            if(unlockSkill != null)
                            {
                                DialogSystem.Instance.ShowLVSkillDilog(level - (level % 5),unlockSkill);
                            }
                        });
                    // The item prompt is requested as soon as the unlock chain has started, not
                    // when it ends.
                    if (bagInfoVO != null)
                    {
                        UseItemDialog(bagInfoVO);                     
                    }
                }
                );
        }

        /// <summary>
        /// The item is used only when the clicked object is named "use_btn". Other clicks just
        /// close the tips.
        /// </summary>
        private void UseItemDialog(PackageInfoVO item)
        {
            DialogSystem.Instance.ShowItemTipsDialog(item, (click) =>
                {
                    if (click.name == "use_btn")
                    {
                        PackageController.Instance.useItem(item);
                    }                    
                },PropsController.PropsButton.useItem);
        }

        /// <summary>
        /// Shows one unlock dialog at a time: each dialog's close callback dequeues the next one.
        /// callback runs once, when the queue is empty, which is at once for an empty queue. The
        /// queue is used up as it goes.
        /// </summary>
        private void ShowLvDialog(Queue<UnlockSystemVO> queue,int level,Action callback)
        {
            if(queue.Count == 0) 
            {
                callback();
                return;
            }
            UnlockSystemVO systemVO = queue.Dequeue();
            DialogSystem.Instance.ShowLVUpDilog(level,systemVO,()=>
                {
                    ShowLvDialog(queue,level,callback);
                });

        }
        #region 公告

        /// <summary>
        /// During combat the text is dropped, not queued, so it never appears later.
        /// </summary>
        public void ShowCombatGetText(string text)
        {
            if (CombatUIController.Instance.IsShowingCombat)
            {
                return;
            }
            View.ShowBattleGet(text);
        }

        public void SetNotice(string json)
        {
            JsonData notice_data = JsonParse.decode(json);
           
            string text = "";
            // A notice without UName is dropped. SocietyName, when not empty, appears in coloured
            // brackets. The result reads as name, optional society, a colon, then Content.
            if (notice_data["UName"] != null)
            {
                text += notice_data["UName"].GetType<string>();

            }
            else{
                return;
            }
            if (notice_data["SocietyName"] != null && notice_data["SocietyName"].ToString() != "")
            {
                text += string.Format("<color=#E30BFD>【{0}】</color>", notice_data["SocietyName"].GetType<string>());
            }
            
            text = text + ":" + notice_data["Content"].GetType<string>();
            // The formatted line joins the shared banner queue, where it waits behind any notice
            // still scrolling.
            AddNotice(text);
        }

        /// <summary>
        /// The head is the notice on screen and later entries wait their turn. Only the ShowNotice
        /// chain removes entries, apart from Clear.
        /// </summary>
        private List<string> noticeList = new List<string>();



        /// <summary>
        /// Starts a scroll chain only when the list was empty before this add. Otherwise the
        /// running chain reaches the new text after the current head is removed.
        /// </summary>
        public void AddNotice(string noticeText) {
            noticeList.Add(noticeText);
            if (noticeList.Count == 1)
            {
                ShowNotice(noticeText);
            }
            
        }

        /// <summary>
        /// Each pass slides the text in over 0.5 s, waits, then slides it out to -1.5 ×
        /// preferredWidth. For example, with a width of 800 it starts at 400, moves to 150, scrolls
        /// to -150 (since 800 &gt; 500), then leaves to -1200.
        /// </summary>
        private void ShowNotice(string noticeText){
            // A head that has already finished six passes is dropped here without scrolling again.
            if (showNoticeTimes > 5)
            {
                noticeList.RemoveAt(0);
                closeNotice();
                return;
            }
            
            View.NoticeText.text = noticeText;
            // The society name label stays hidden while any notice is on the banner. closeNotice
            // shows it again.
            View.Txt_SocietyName.gameObject.SetActive(false);
            View.NoticeText.transform.localPosition = new Vector3(View.NoticeText.preferredWidth * 0.5f, 0);

            Vector3 localPos = new Vector3((View.NoticeText.preferredWidth * 0.5f) - 250f, 0f);
            Vector3 endPos = new Vector3(-(View.NoticeText.preferredWidth * 1.5f), 0);
            View.NoticeText.transform.DOLocalMove(localPos, 0.5f).OnComplete(() =>
            {
                if (View.NoticeText.preferredWidth > 500)
                {
                    // Text wider than 500 scrolls across for 2 s. The exit tween below is also
                    // delayed by 2 s, so it starts as this scroll ends.
                    Vector3 localPos2 = new Vector3(250f - (View.NoticeText.preferredWidth * 0.5f), 0f);
                    View.NoticeText.transform.DOLocalMove(localPos2, 2f);
                }
                View.NoticeText.transform.DOLocalMove(endPos, 0.5f).SetDelay(2).OnComplete(() =>
                {
                    // With more notices waiting, the head is removed after a single pass and the
                    // next one starts with the counter at 0. A lone notice repeats until the check
                    // at the top of ShowNotice drops it.
                    showNoticeTimes++;
                    if (noticeList.Count > 1)
                    {
                        noticeList.RemoveAt(0);
                        closeNotice();
                    }
                    ShowNotice(noticeList[0]);
                }
                );
            });
            
        }

        /// <summary>
        /// Clears the banner text and resets the pass counter. The society name label comes back
        /// only when no notice is left.
        /// </summary>
        private void closeNotice(){
            showNoticeTimes = 0;
            View.NoticeText.text = string.Empty;
            if (noticeList.Count < 1) {
                View.Txt_SocietyName.gameObject.SetActive(true);
            }
        }

        #endregion

        #region 豪华礼包
        /// <summary>
        /// The gift icon shows only when the caller asks for it and showGiftIcon is true. Either
        /// being false hides it.
        /// </summary>
        public void CheckToGift(bool show) {
            if (show && showGiftIcon)
            {
                View.GO_Gift.gameObject.SetActive(true);
            }
            else
            {
                View.GO_Gift.gameObject.SetActive(false);
            }
        }

        // 检查豪华礼包的状态
        public void CheckToShowGift()
        {
            // The fields are checked in a fixed order, and the first non-empty one sets
            // showGiftIcon and stops the checks. The LOGIN_GIFT_31 branch sets the flag without
            // calling CheckToGift, so the icon keeps its current state until the next
            // CheckToGift(true).
            HTTP.JsonAct("?act=User.quickGift",
               null,
               (GameResponse ret) =>
               {
                   int[] gift7Status = ret.data["LOGIN_GIFT_7"].GetType<int[]>();
                   if (gift7Status != null && gift7Status.Length > 0)
                   {
                       showGiftIcon = true;
                       CheckToGift(true);
                       return;
                   }
                   int[] gift31Status = ret.data["LOGIN_GIFT_31"].GetType<int[]>();
                   if (gift31Status != null && gift31Status.Length > 0)
                   {
                       showGiftIcon = true;
                       return;
                   }
                   int[] artifact = ret.data["ArtifactReward"].GetType<int[]>();
                   if (artifact != null && artifact.Length > 0)
                   {
                       showGiftIcon = true;
                       CheckToGift(true);
                       return;
                   }
                   JsonData[] recharge = ret.data["Recharge"].GetType<JsonData[]>();
                   if (recharge != null && recharge.Length > 0)
                   {
                       showGiftIcon = true;
                       CheckToGift(true);
                       return;
                   }
                   showGiftIcon = false;
                   CheckToGift(false);
               }
                , true, false);
        }
        #endregion

        #region 首冲礼包
        /// <summary>
        /// The button shows only when asked and FirstGiftStatue is not 1.
        /// </summary>
        public void CheckToFirstRechargeBtn(bool show)
        {
            if (show && FirstGiftStatue != 1)
            {
                View.FirstRechargeBtn.gameObject.SetActive(true);
            }
            else
            {
                View.FirstRechargeBtn.gameObject.SetActive(false);
            }
        }
        #endregion

        #region 红包
        public void ShowRedBagIcon(bool show)
        {
            View.RedBagButton.gameObject.SetActive(show);
        }

        /// <summary>
        /// The server's red packets are on until endTime (server seconds; 0 when none): the icon
        /// shows while they are, and goes with isRedBagTime when they end.
        /// </summary>
        public void SetRedBagTime(int endTime)
        {
            isRedBagTime = TimeManager.NowServer < endTime;
            ShowRedBagIcon(isRedBagTime);
            if (!isRedBagTime) return;
            // The alarm is given endTime × 1000 as a long, since a seconds value near 1.7e9 times
            // 1000 would overflow an int.
            TimeManager.Instance.RegisterAlarm(new Alarm(endTime * 1000L, () =>
            {
                isRedBagTime = false;
                // The alarm can fire after Clear has disposed the view, so the icon is touched
                // only while the view exists. The flag is cleared either way.
                if (IsViewAlive) ShowRedBagIcon(false);
            }));
        }
        #endregion
        /// <summary>
        /// Disposes the view only when one is alive, so calling Clear twice is harmless. It also
        /// resets the notice state so the next AddNotice starts a fresh scroll chain.
        /// </summary>
        public void Clear() {
            if (IsViewAlive)
                View.Dispose();
            // A notice cut off mid-scroll would otherwise hold the head of the list for good.
            noticeList.Clear();
            showNoticeTimes = 0;
        }



    }
}
