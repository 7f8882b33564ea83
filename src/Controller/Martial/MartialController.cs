/*
 * Runs the martial screen. A single shared instance fetches the skill-point cap and refill period
 * from the Skill.main request and turns the stored point timestamp into a current point count and
 * a remaining refill time. It also drives three tabbed panels under bottom: MartialDetail,
 * RegulatingDetail and GodBody. Point state is reloaded from UserModel when user data changes or a
 * server-time alarm fires, and the HUD martial button hint is re-evaluated each time. The two
 * later tabs are greyed and blocked below their unlock level, and a particle effect shown on top
 * is torn down when a tab is picked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Controller.Guide;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.View.Martial;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.GameTime;


namespace Galletor.Hunter.Controller.Martial
{
    public class MartialController : BasicSceneController<MartialView>
    {

        /// <summary>
        /// Each loader first copies UserModel's raw SkillPoint_ct here, and SetPoint compares that
        /// value with server time. After SetPoint it holds the seconds until the next point
        /// instead, or 0 at the cap.
        /// </summary>
        public int skill_point = 0;
        public int skill_point_ct = 0;
        /// <summary>
        /// Both stay 0 until a Skill.main response arrives. OnUserVOChanged treats a positive
        /// refill period as the sign that they are loaded.
        /// </summary>
        private int skill_max_points = 0;
        private int skill_point_recover_time = 0;

        /// <summary>
        /// Created during type initialisation, so the constructor's request is sent the first time
        /// the class is touched.
        /// </summary>
        private static readonly MartialController mInstance = new MartialController();

        /// <summary>
        /// Name and level colours for skill qualities 0 to 4. MartialItem indexes this directly
        /// with SkillVO.quality.
        /// </summary>
        public static Color[] skillQuality = { Color.white, Color.green, Color.blue,Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f) };

       public MartialController()
       {
           // Loads the cap and refill period so points and the HUD hint can be computed before the
           // screen is opened. The hint validator is registered only after these values exist.
           HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Skill.main", null, ret =>
           {
               skill_point = UserModel.Instance.SkillPoint;
               skill_point_ct = UserModel.Instance.SkillPoint_ct;
               // Each value is read by serialising its JSON node back to text and parsing that as
               // an int.
               skill_max_points = int.Parse(ret.data["skill_max_points"].ToJson());
               skill_point_recover_time = int.Parse(ret.data["skill_point_recover_time"].ToJson());
               SetPoint();
               ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowSkill);
           }, true);
       }

        

        public override void Show()
        {

            // Refetches the cap and period each time the screen opens and builds the view only in
            // the callback. The button greying below does not wait for this response.
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Skill.main", null, ret =>
            {
                skill_max_points = int.Parse(ret.data["skill_max_points"].ToJson());
                skill_point_recover_time = int.Parse(ret.data["skill_point_recover_time"].ToJson());
                skill_point = UserModel.Instance.SkillPoint;
                skill_point_ct = UserModel.Instance.SkillPoint_ct;
                SetPoint();
                creatMartialView();
            }, true);


            // Greys the button image and its icon and name children below the Meridian unlock
            // level. Otherwise it clears the material, since the same view may have been greyed on
            // an earlier visit.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
            {
                Material greyMat = Resources.Load<Material>("Materials/Grey Material");

                View.RegulatingBtn.GetComponent<Image>().material = greyMat;
                View.RegulatingBtn.transform.FindChild("icon").GetComponent<Image>().material = greyMat;
                View.RegulatingBtn.transform.FindChild("name").GetComponent<Image>().material = greyMat;
            }
            else
            {
                View.RegulatingBtn.GetComponent<Image>().material = null;
                View.RegulatingBtn.transform.FindChild("icon").GetComponent<Image>().material = null;
                View.RegulatingBtn.transform.FindChild("name").GetComponent<Image>().material = null;
            }

            // Same greying rule for the GodSacrifice tab button.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv)
            {
                Material gray_material = Resources.Load<Material>("Materials/Grey Material");

                View.UnderstandBtn.GetComponent<Image>().material = gray_material;
                View.UnderstandBtn.transform.FindChild("icon").GetComponent<Image>().material = gray_material;
                View.UnderstandBtn.transform.FindChild("name").GetComponent<Image>().material = gray_material;
            }
            else
            {
                View.UnderstandBtn.GetComponent<Image>().material = null;
                View.UnderstandBtn.transform.FindChild("icon").GetComponent<Image>().material = null;
                View.UnderstandBtn.transform.FindChild("name").GetComponent<Image>().material = null;
            }

            
        }

        /// <summary>
        /// Shows the view, limits the HUD to the player bar and bottom bar, then opens the skill
        /// tab.
        /// </summary>
        private void creatMartialView()
        {
            View.Show();

            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);

            MartialSuccess(); //进入入武界面默认进入武学技能界面
        }

        /// <summary>
        /// Brings points up to date with server time. Once the stored time has passed, one point is
        /// added per full refill period elapsed, capped at the maximum. Example: the time is 250 s
        /// past, refill is 100 s, and there are 3 of 10 points. That recovers 2, giving 5, and ct
        /// becomes 100 - 50 = 50 s. With 9 of 10 points the cap applies instead: 10 points and ct
        /// 0. If the time has not passed yet (points just spent, or a clock a little behind), a whole period is left.
        /// </summary>
        void SetPoint()
        {
            // Here skill_point_ct is still an absolute server time. A negative difference means
            // that time passed |ctTime| seconds ago.
            int ctTime = skill_point_ct - TimeManager.NowServer;
            if(ctTime < 0)
            {
                int recoveredNum = Math.Abs(ctTime) / skill_point_recover_time;
                if (skill_point + recoveredNum >= skill_max_points)
                {
                    skill_point = skill_max_points;
                    skill_point_ct = 0;
                }else
                {
                    skill_point += recoveredNum;
                    skill_point_ct = skill_point_recover_time - Math.Abs(ctTime) % skill_point_recover_time;
                }
            }
            else
                skill_point_ct = skill_point_recover_time;
        }

        /// <summary>
        /// Switches to the skill tab by hiding the other two panels and moving the Choose highlight
        /// from the previously selected button to the skill button. It then gives MartialDetail the
        /// current point state before it lists skills.
        /// </summary>
        private void MartialSuccess()
        {
            MartialDetail martialDetail = View.transform.FindChild("bottom/MartialDetail").GetComponent<MartialDetail>();
            martialDetail.gameObject.SetActive(true);
            View.transform.FindChild("bottom/RegulatingDetail").gameObject.SetActive(false);
            View.transform.FindChild("bottom/GodBody").gameObject.SetActive(false);

            // choose is null on the first entry, so there is no highlight to clear yet.
            if (choose != null)
            {
                choose.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            choose = View.martialBtn;
            choose.transform.FindChild("Choose").gameObject.SetActive(true);
            martialDetail.ShowMartial(View.transform.FindChild("bottom"));
            martialDetail.SetSkillPoint(skill_point, skill_point_ct, skill_max_points, skill_point_recover_time);
            martialDetail.SetSkill();
        }
        /// <summary>
        /// Wires the three tab buttons to their handlers. onClick is assigned rather than added, so
        /// binding again replaces the handlers instead of duplicating them.
        /// </summary>
        protected override void OnBind(MartialView view)
        {
            base.OnBind(view);
            EventTriggerListener.Get(view.martialBtn.gameObject).onClick = OnMartialBtn;
            EventTriggerListener.Get(view.RegulatingBtn.gameObject).onClick = RegulatingBtn;
            EventTriggerListener.Get(view.UnderstandBtn.gameObject).onClick = UnderstandBtn;

        }

        public void OnMartialBtn(GameObject o)
        {
            if (isShowEffect)
            {
                Instance.DestoryEffect();
            }

            MartialSuccess();
        }

        public void RegulatingBtn(GameObject o)
        {
            // Below the Meridian unlock level, only a dialog naming the required level is shown
            // and the current tab stays as it is.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format("神脉功能Lv{0}开启！", StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).unlock_lv));
                return;
            }

            // Any running effect is destroyed before switching, which also runs its callback.
            if (isShowEffect)
            {
                Instance.DestoryEffect();
            }

            RegulatingDetail regulating = View.transform.FindChild("bottom/RegulatingDetail").GetComponent<RegulatingDetail>();
            regulating.gameObject.SetActive(true);

            if (choose != null)
            {
                choose.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            choose = View.RegulatingBtn;
            choose.transform.FindChild("Choose").gameObject.SetActive(true);
            View.transform.FindChild("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.FindChild("bottom/GodBody").gameObject.SetActive(false);

            // Init runs after this panel is activated and the other panels are hidden.
            regulating.Init();
            
        }
        public void UnderstandBtn(GameObject o)
        {
            // The message names the system from the unlock table along with its level, and the tab
            // is left unchanged.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format("{0}功能Lv{1}开启！", StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).system, StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).unlock_lv));
                return;
            }

            if (isShowEffect)
            {
                DestoryEffect();
            }
            
            if (choose != null)
            {
                choose.transform.FindChild("Choose").gameObject.SetActive(false);
            }
            choose = View.UnderstandBtn;
            choose.transform.FindChild("Choose").gameObject.SetActive(true);
        
            GodSacrificeView godBody = View.transform.FindChild("bottom/GodBody").GetComponent<GodSacrificeView>();
            godBody.gameObject.SetActive(true);

            View.transform.FindChild("bottom/MartialDetail").gameObject.SetActive(false);
            View.transform.FindChild("bottom/RegulatingDetail").gameObject.SetActive(false);
            godBody.Init();

        }

        /// <summary>
        /// Reloads the raw point data, recomputes it and pushes it to the open skill panel, then
        /// re-evaluates the HUD hint. ValidateShowSkill also re-arms the refill alarm.
        /// </summary>
        public void UserVoRefresh()
        {
            MartialDetail martialDetail = View.transform.FindChild("bottom/MartialDetail").GetComponent<MartialDetail>();
            skill_point = UserModel.Instance.SkillPoint;
            skill_point_ct = UserModel.Instance.SkillPoint_ct;
            SetPoint();
            martialDetail.SetSkillPoint(skill_point, skill_point_ct, skill_max_points, skill_point_recover_time);
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowSkill(null));
        }

        public void Init()
        {
            // Removing before adding keeps a single subscription however many times Init is
            // called.
            UserModel.Instance.userVOChanged -= OnUserVOChanged;
            UserModel.Instance.userVOChanged += OnUserVOChanged;
        }

        void OnUserVOChanged()
        {
            // With the screen open, the panel is refreshed as well. When it is closed, only the
            // points and the HUD hint are recomputed, and only once the server has supplied the
            // refill period.
            if (IsViewAlive)
                UserVoRefresh();
            else if (skill_point_recover_time > 0)
            {
                skill_point = UserModel.Instance.SkillPoint;
                skill_point_ct = UserModel.Instance.SkillPoint_ct;
                SetPoint();
                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_MartialBtn.ToString(), ValidateShowSkill(null));
            }
        }

        /// <summary>
        /// Returns true when any owned skill has a next level that the user's level allows and
        /// whose levelup_misc cost fits the current points. Example: a skill has next_id 12, skill
        /// 12 has unlock 20, the user is level 25, levelup_misc is 3 and skill_point is 4, which
        /// gives true; with 2 points it gives false. A null Skills list counts as none. The
        /// JsonData argument is not read.
        /// </summary>
        public bool ValidateShowSkill(JsonData jd)
        {
            // While a point is still refilling, an alarm is set for when it lands; for example, a
            // ct of 50 s gives now + 50000 ms. At the cap ct is 0, so no alarm is set.
            if(skill_point_ct > 0)
            {
                registerAlarm((TimeManager.NowServerMs + (skill_point_ct * 1000L)));
            }

            int[] skillList = UserModel.Instance.Skills ?? new int[0];
            for (int i = 0; i < skillList.Length; i++)
			{
                SkillVO skill = StaticHttpData.Instance.GetSkill(skillList[i]);
                // Skills at their last level (next_id 0) cannot advance.
                if(skill.next_id == 0)
                    continue;
                
                int needLevel = StaticHttpData.Instance.GetSkill(skill.next_id).unlock;
                if ( needLevel <= UserModel.Instance.Level && skill.levelup_misc <= skill_point)
                    return true;
			}
            return false;
        }
        void registerAlarm(long time)
        {
            // Only one alarm stays pending, because the previous one is dropped before the new one
            // is registered. Firing it runs the same recompute as a user data change.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
            _lastAlarm = new Alarm(time, () =>
            {
                OnUserVOChanged();

            });
            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }

        #region 龟派气功特效相关
        public bool isShowEffect;
        /// <summary>
        /// Instantiates the prefab at the resource path, parents it if a parent is given, resets
        /// its local transform and schedules DestoryEffect after the particle system's duration.
        /// The callback runs when the effect ends, whether by timeout or by a tab switch.
        /// </summary>
        public void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null)
        {
            isShowEffect = true;
            UnityEngine.Object prefab = Resources.Load(VFXPath);
            UIEffect = UnityEngine.Object.Instantiate(prefab) as GameObject;
            EffectCallBack = CallBack;
            if (parent != null)
                UIEffect.transform.SetParent(parent.transform);
            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;
            float duration = UIEffect.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(duration, this.DestoryEffect);
        }

        public void DestoryEffect()
        {
            // Returns early when the effect is already gone, so the delayed call after a manual
            // destroy does nothing and the callback runs at most once per effect.
            if (UIEffect == null) return;
            UnityEngine.Object.Destroy(UIEffect);
            UIEffect = null;
            isShowEffect = false;
            if (EffectCallBack != null)
                EffectCallBack();
            EffectCallBack = null;
        }
        #endregion
        public Timer _Timer;
        /// <summary>
        /// The tab button whose Choose child is currently shown.
        /// </summary>
        private UnityEngine.UI.Button choose;
        Alarm _lastAlarm;

        #region 龟派气功特效隔离方式
        UnityEngine.GameObject UIEffect;
        private Action EffectCallBack;
        #endregion


        public static MartialController Instance
        {
            get { return mInstance; }
        }
    }
}
