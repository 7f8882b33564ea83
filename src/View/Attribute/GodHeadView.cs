/*
 * Scene that shows the player's god head: its stats, its power, its level art, a row of ten stars
 * and either a star-up panel or an advance panel. ShowGodHead stores the data and picks the panel
 * by star count, with star 10 selecting advance. UpdateGodHead and SetProgress then refresh the
 * cost, the progress and the stars after each change. The GodHeadController in Controller holds
 * the auto-advance state that decides which auto button shows, and OnHide stops it. A UI3DCamera
 * found on first use draws the 3D model, and CreateEffect with DestoryEffect keeps at most one UI
 * particle effect alive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/GodHeadView")]
    public class GodHeadView : SceneBase
    {
        public Button Btn_Return;
			
        public Text Txt_Fighting;
        public Text Txt_Defense;
        public Text Txt_Life;

        public ImgStrView Isv_power;
        public ImgStrView Isv_Add;

        public UVImage UVI_GodHeadAdvanceLevel;
        public GameObject GO_StarList;

        public Slider Slider_Progress;
        public Text Txt_Progress;
        public Text Txt_Consume;

        public Text Txt_AdvanceText;

        public Toggle Toggle_AutoBuy;
        public Button Btn_StarUp;
	    public Button Btn_Advance;
	    public Button Btn_AutoAdvance;
        public Button Btn_StopAutoAdvance;

        /// <summary>
        /// Rest position of Isv_Add, recorded in ShowGodHead and restored before each rise
        /// animation so that every gain starts from the same spot.
        /// </summary>
        Vector3 _isvAddInitPosition;
        GodHeadVO _godHead;
        UI3DCamera _ui3dCamera;
        /// <summary>
        /// Kept so that a new gain can stop a rise tween that is still running.
        /// </summary>
        Tweener _addTweener;

        #region Implementation 


	    /// <summary>
	    /// Sets the localized auto-buy label and loads the fixed button and label sprites and the
	    /// level texture from Resources. The advance button reuses the star-up label sprite.
	    /// </summary>
	    protected override void Awake()
        {
            base.Awake();
            Toggle_AutoBuy.transform.FindChild("Label").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("artifact","AdvanceAutoLabel");

			string path = ResourceManager.GetPath(false, true,"Attribute/advanceLevel");
			UVI_GodHeadAdvanceLevel.GetComponent<RawImage>().texture = Resources.Load<Texture>(path);

            path = ResourceManager.GetPath(false, true, "Attribute/zi-fanhui");
            CachedTransform.Find("ReturnBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
            CachedTransform.Find("Pwoer/Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Martial/zi_shengxing");
            CachedTransform.Find("Bottom2/StarUpBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            CachedTransform.Find("Bottom2/AdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Martial/zi_zidongshengxing");
            CachedTransform.Find("Bottom2/AutoAdvanceBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Martial/zi_tingzhishengxing");
            Btn_StopAutoAdvance.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    
        /// <summary>
        /// Auto advance stops whenever the scene hides. The model is hidden only if _ui3dCamera has
        /// already been found, which happens once SetGodHeadInfo has shown the model.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();
            (Controller as GodHeadController).StopAutoAdvance();
            if (_ui3dCamera)
            {
                _ui3dCamera.HideGodHead(this);
            }
        }
        /// <summary>
        /// Looked up with FindObjectOfType on first access, then cached in _ui3dCamera.
        /// </summary>
        UI3DCamera ui3dCamera
        {
            get { return _ui3dCamera ?? (_ui3dCamera = FindObjectOfType<UI3DCamera>()); }
        }
	    #endregion
        #region show

        
        /// <summary>
        /// Isv_Add starts hidden, and its current local position is recorded as the rest point.
        /// Star 10 selects the advance panel; any other star count selects the star-up panel, which
        /// fills the progress bar without animation.
        /// </summary>
        public void ShowGodHead(GodHeadVO godHead)
        {
            Isv_Add.gameObject.SetActive(false);
            _isvAddInitPosition = Isv_Add.transform.localPosition;
            _godHead = godHead;
            if (_godHead.godHood.star == 10)
                ShowAdvance();
            else
                ShowLvUp();

            Show();
        }
        
        /// <summary>
        /// Star-up panel: the progress bar and the star-up button are shown, and the advance text
        /// and button are hidden. The controller state decides which one of the start and stop auto
        /// buttons is visible.
        /// </summary>
        public void ShowLvUp()
        {
            Txt_AdvanceText.gameObject.SetActive(false);
            Slider_Progress.gameObject.SetActive(true);
            Btn_StarUp.gameObject.SetActive(true);
            var isAuto = (Controller as GodHeadController).IsAutoAdvance;
            Btn_AutoAdvance.gameObject.SetActive(!isAuto);
            Btn_StopAutoAdvance.gameObject.SetActive(isAuto);
            Btn_Advance.gameObject.SetActive(false);
            // Clears any click handlers on the ProgressTips button; none are added here.
            Slider_Progress.transform.FindChild("ProgressTips").GetComponent<Button>().onClick.RemoveAllListeners();

            UpdateGodHead(false);
            SetGodHeadInfo();
        }

        void SetGodHeadInfo()
        {
            SetStar();
            UVI_GodHeadAdvanceLevel.SetCur(_godHead.godHood.lv);
            Isv_power.SetValue(_godHead.Power, false, ImgStrView.PivotType.Left);
            Txt_Fighting.text = _godHead.godHood.attack.ToString();
            Txt_Defense.text = _godHead.godHood.armor.ToString();
            Txt_Life.text = _godHead.godHood.hp.ToString();
            
            Vector3 cameraPos;
            // A Sex value of 1 places the camera at depth 12.5, and any other value at 15.5. The
            // same value is passed on to choose the model.
            if (Singleton<UserModel>.Instance.Sex == 1)
            {
                cameraPos = new Vector3(0, -0.4f, 12.5f);
            }
            else
            {
                cameraPos = new Vector3(0, -0.4f, 15.5f);
            }

            ui3dCamera.ShowGodHead(Singleton<UserModel>.Instance.Sex, cameraPos, this);
        }

        /// <summary>
        /// Needs at least ten children under GO_StarList. The first star children get the lit icon
        /// and the rest, up to index 9, get the empty one, so star 4 lights children 0 to 3.
        /// </summary>
        void SetStar()
        {
            for (int i = 0; i < _godHead.godHood.star; i++)
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_star");
            for (int i = _godHead.godHood.star; i < 10; i++)
                GO_StarList.transform.GetChild(i).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/icon_noStar");
        }

        void SetStarLvUPEffect()
        {
            // Plays on the star just reached, which is child star-1; at star 5 that is child 4.
            MartialController.Instance.CreateEffect("VFX/u_shengestar", GO_StarList.transform.GetChild(_godHead.godHood.star-1).gameObject);
        }

        public void UpdateGodHead(bool isChange)
        {
            // Star rows are keyed by (lv - 1) * 10 + star, so level 2 at star 3 reads row 13.
            GodHeadStar starVO = Singleton<StaticHttpData>.Instance.GetGodHeadStarById((_godHead.godHood.lv - 1) * 10 + _godHead.godHood.star);
            // 升星消耗
            ItemVO ItemVO = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.GodHeadLvUP);
            // Shows the item name, how many of the item the package holds, and the row's num
            // needed for the next star.
            Txt_Consume.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView", "consume", ItemVO.name, Singleton<PackageModel>.Instance.GetItemNumById(ItemVO.itemId), starVO.num);
            
            SetProgress(_godHead.godHood.exp, starVO.star_exp, isChange);

            // 升星特效
            if (isChange)
            {
                // On a change, any running rise tween is killed. Isv_Add then returns to its rest
                // point, shows 10, rises 60 units over 0.6 seconds with linear easing, and hides
                // when it finishes.
                if (_addTweener != null && _addTweener.IsPlaying())
                    _addTweener.Kill();
                Isv_Add.transform.localPosition = _isvAddInitPosition;
                Isv_Add.gameObject.SetActive(true);
                Isv_Add.SetValue(10, false, ImgStrView.PivotType.Left);
                _addTweener = Isv_Add.GetComponent<Transform>().DOLocalMoveY(_isvAddInitPosition.y+ 60, 0.6f).SetEase(Ease.Linear);
                _addTweener.OnComplete(() => { Isv_Add.gameObject.SetActive(false); });
            }

            SetStar();
            
            var isAuto = (Controller as GodHeadController).IsAutoAdvance;
            Btn_AutoAdvance.gameObject.SetActive(!isAuto);
            Btn_StopAutoAdvance.gameObject.SetActive(isAuto);
        }

        public void SetProgress(double current, double max, bool isChange)
        {
            // A zero star_exp cannot serve as a divisor, so the bar is emptied and a fixed text is
            // shown in place of a ratio.
            if(max==0)
            {
                Slider_Progress.value = 0;
                Txt_Progress.text = Singleton<LanguageSystem>.Instance.getText("GodHeadView", "Txt_Progress");
            }
            else
            {
                var value =(float) ( current / max);
                // On a change the bar only animates upward. A smaller ratio that is not near zero
                // leaves the bar where it was.
                if (isChange)
                {
                    // A ratio near zero after a change is handled as exp reset by a star gain. The
                    // star effect plays, the bar fills to 1 over 0.6 seconds and then snaps to the
                    // new ratio, and power updates with its animation.
                    if (value < 1e-06f)
                    {
                        SetStarLvUPEffect();
                        Slider_Progress.DOValue(1, 0.6f).OnComplete(() =>
                        {
                            Slider_Progress.value = value;
                        });
                        Isv_power.SetValue(_godHead.Power, true, ImgStrView.PivotType.Left);
                    }else if (value > Slider_Progress.value)
                        Slider_Progress.DOValue(value, 0.6f);
                }
                else
                {
                    Slider_Progress.value = value;
                }
                // The text re-reads the star row and shows its star_exp, not the max argument. For
                // example, exp 30 of 120 gives a bar ratio of 0.25.
                GodHeadStar starVO = Singleton<StaticHttpData>.Instance.GetGodHeadStarById((_godHead.godHood.lv - 1) * 10 + _godHead.godHood.star);
                Txt_Progress.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView", "Txt_Progress_value", current, starVO.star_exp);
            }
        }

        /// <summary>
        /// Advance panel for star 10: only the advance button and the advance text are shown, and
        /// then the stats, the level cost and the chance are filled in.
        /// </summary>
        public void ShowAdvance()
        {
            Txt_AdvanceText.gameObject.SetActive(true);
            Slider_Progress.gameObject.SetActive(false);
            Btn_StarUp.gameObject.SetActive(false);
            Btn_AutoAdvance.gameObject.SetActive(false);
            Btn_StopAutoAdvance.gameObject.SetActive(false);
            Btn_Advance.gameObject.SetActive(true);
            SetGodHeadInfo();
            SetAdvanceInfo();
        }

        void SetAdvanceInfo()
        {
            // The row of the current level, as the shortage check (GodHeadController) reads it.
            GodHeadUP levelVO = Singleton<StaticHttpData>.Instance.GetGodHeadLvById(_godHead.godHood.lv);
            // 升级消耗
            ItemVO ItemVO = Singleton<StaticHttpData>.Instance.GetItem(ItemIdEnum.GodHeadUnlock);
            Txt_Consume.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView", "consume", ItemVO.name, Singleton<PackageModel>.Instance.GetItemNumById(ItemVO.itemId), levelVO.num);

            Txt_AdvanceText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("GodHeadView", "advance_probability", levelVO.chance);
        }

        /// <summary>
        /// The single live UI effect and its callback; CreateEffect sets both and DestoryEffect
        /// clears both.
        /// </summary>
        GameObject UIEffect;
        Action EffectCallBack;
        /// <summary>
        /// 创建一个在UI上播放的特效
        /// </summary>
        /// <param name="VFXPath">特效路径</param>
        /// <param name="parent">父物体</param> 
        /// <param name="CallBack">回调</param>
        public void CreateEffect(string VFXPath, GameObject parent, System.Action CallBack = null)
        {
            // The new instance is parented, reset to unit scale and to zero local position and
            // rotation, and destroyed after its ParticleSystem duration.
            UnityEngine.Object Prefab = Resources.Load(VFXPath);
            // An effect still playing ends first, so its callback runs and it is not left behind.
            if (UIEffect != null)
                DestoryEffect();
            UIEffect = UnityEngine.Object.Instantiate(Prefab) as GameObject;
            GameObject effect = UIEffect;
            EffectCallBack = CallBack;
            if (parent != null)
            {
                UIEffect.transform.SetParent(parent.transform);
            }

            UIEffect.transform.localScale = Vector3.one;
            UIEffect.transform.localPosition = Vector3.zero;
            UIEffect.transform.localEulerAngles = Vector3.zero;
            // The prefab root must carry a ParticleSystem, because its duration sets the delay
            // before cleanup.
            float duration = UIEffect.GetComponent<ParticleSystem>().duration;
            M6Main.Instance.DelayExecute(duration, () =>
            {
                // This skips the call when DestoryEffect has already run for this effect.
                if (UIEffect != effect)
                    return;
                DestoryEffect();
            });
        }

        /// <summary>
        /// Destroys the current effect, then runs its callback and clears it, so a second call does
        /// not repeat the callback.
        /// </summary>
        public void DestoryEffect()
        {
            UnityEngine.Object.Destroy(UIEffect);
            UIEffect = null;
            if (EffectCallBack != null)
            {
                EffectCallBack();
            }
            EffectCallBack = null;
        }
        #endregion
    }
}
