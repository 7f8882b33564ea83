/*
 * Drives one slot in the skill list. The slot shows either an empty frame with a plus icon (state
 * 0) or a skill's icon, name, level, quality frame and grey lock, and clicks are routed back to
 * the owning MartialDetail by state. SetMartialItem must run before any click, since it stores the
 * skill, state and parent and rebinds the button. A badge pulses while the skill can be levelled
 * with the points held by MartialController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using DG.Tweening;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Controller.Common;

namespace Galletor.Hunter.Controller.Martial
{
    public class MartialItem : MonoBehaviour
    {
        /// <summary>
        /// Selects display and click behaviour: 0 is an empty slot, 1 shows the level without a
        /// name, and other values show name and level. On click, 0 and 1 open MartialDetail panels,
        /// 2 calls LoadSkill, 3 does nothing, and any other value logs an error.
        /// </summary>
        public int ItemState;
        public int BringNum;
        public SkillVO SkillInfo;
        public MartialDetail ParentMartial;
        public bool showIcon = false;
        public Image _NewIcon;

        public void SetMartialItem(MartialDetail parent, int Bring, int state, SkillVO Skill)
        {
            // Finishes any tween still running on the icon image, so its end values are applied
            // before the slot is redrawn.
            DOTween.Complete(transform.FindChild("Image").GetComponent<Image>());
            ItemState = state;
            // A Bring of 0 keeps the previous BringNum, so a redraw without a slot number does not
            // clear it.
            if (Bring != 0)
            { 
                BringNum = Bring; 
            }
            ParentMartial = parent;
            SkillInfo = Skill;

            if (ItemState == 0) //未打书
            {
                transform.FindChild("Name").gameObject.SetActive(false);
                transform.FindChild("Level").gameObject.SetActive(false);
                GetComponent<Image>().overrideSprite = Resources.Load(string.Concat("icon/", "0"), typeof(Sprite)) as Sprite;
                transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/plus");
                transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                HideNewIcon();
            }
            else//技能
            {
                ShowSkill();
            }
            // Listeners are cleared first, so redrawing a slot never stacks ClickSkill handlers.
            AddClickEvent();
        }

        public void ShowNewIcon()
        {
            // The showIcon guard stops a second fade loop from starting while one is already
            // running.
            if(_NewIcon == null || showIcon)
                return;
            showIcon = true;
            _NewIcon.gameObject.SetActive(true);
            HideIconFunc();
        }
        public void HideNewIcon()
        {
            showIcon = false;
            if (_NewIcon != null)
                _NewIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// Kills the running fade and starts the loop afresh, but only if the badge is currently
        /// on.
        /// </summary>
        public void RestartIcon()
        {
            if(showIcon && _NewIcon != null)
            {
                _NewIcon.DOKill();
                showIcon = false;
                ShowNewIcon();
            }
        }

        /// <summary>
        /// ShowIconFunc and HideIconFunc call each other on completion, fading the badge and its
        /// text in and out over one second each while showIcon holds. Once it is false, the next
        /// step snaps both back to full alpha and the chain ends.
        /// </summary>
        void ShowIconFunc()
        {
            if (showIcon)
            {
                _NewIcon.DOFade(1.0f, 1.0f).OnComplete(HideIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1.0f, 1.0f);
            }
            else
            {
                _NewIcon.DOFade(1.0f, 0.0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1.0f, 0.0f);
            }
        }

        void HideIconFunc()
        {

            if (showIcon)
            {
                _NewIcon.DOFade(0.0f, 1.0f).OnComplete(ShowIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0.0f, 1.0f);
            }else
            {
                _NewIcon.DOFade(1.0f, 0.0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1.0f, 0.0f);
            }
        }

        public void CheckNewIcon()
        {
            // Same test as MartialController.ValidateShowSkill, applied to a single skill.
            // Example: a next skill with unlock 30 and a user at level 28 hides the badge whatever
            // the points are.
            bool isShow = SkillInfo.next_id != 0
                && StaticHttpData.Instance.GetSkill(SkillInfo.next_id).unlock <= UserModel.Instance.Level
                && SkillInfo.levelup_misc <= MartialController.Instance.skill_point;
            if(isShow)
            {
                ShowNewIcon();
            }else
            {
                HideNewIcon();
            }
        }

        void ShowSkill()
        {
            string path = string.Concat("icon/Skills/", SkillInfo.icon);
            Sprite sp = Resources.Load(path, typeof(Sprite)) as Sprite;
            transform.FindChild("Image").GetComponent<Image>().overrideSprite = sp;
            transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
            transform.FindChild("Level").gameObject.SetActive(true);

            // State 1 hides the name. A locked skill there gets a grey icon and no level, while an
            // unlocked one checks the badge.
            if(ItemState == 1)  //屏蔽框属性
            {
                transform.FindChild("Name").gameObject.SetActive(false);
                transform.FindChild("Level").GetComponent<Text>().text = string.Format("Lv.{0}", SkillInfo.level);
                if (UserModel.Instance.Level < SkillInfo.unlock)
                {
                    Material greyMat = Resources.Load<Material>("Materials/Grey Material");
                    transform.FindChild("Image").GetComponent<Image>().material = greyMat;
                    transform.FindChild("Level").gameObject.SetActive(false);
                }else
                {
                    transform.FindChild("Image").GetComponent<Image>().material = null;
                    CheckNewIcon();
                }
                
            }else                           //显示名称
            {
                transform.FindChild("Name").GetComponent<Text>().text = SkillInfo.name;
                transform.FindChild("Name").GetComponent<Text>().color = MartialController.skillQuality[SkillInfo.quality];
                // For locked skills, the level text shows the required unlock level in red instead
                // of the skill level.
                if (SkillInfo.unlock > UserModel.Instance.Level)
                {
                    transform.FindChild("Level").GetComponent<Text>().text = string.Format("Lv.{0}", SkillInfo.unlock);
                    transform.FindChild("Level").GetComponent<Text>().color = Color.red;
                }else
                {
                    transform.FindChild("Level").GetComponent<Text>().text = string.Format("Lv.{0}", SkillInfo.level);
                    transform.FindChild("Level").GetComponent<Text>().color = MartialController.skillQuality[SkillInfo.quality];
                }

            }


            //替换边框
            if (SkillInfo.unlock <= UserModel.Instance.Level)
            {
                // Frames are set only for unlocked skills. A UV effect left from a previous draw
                // is destroyed and its component reused; otherwise the component is added.
                Image frameImage = GetComponent<Image>();

                //先删除之前的特效
                UIUVEffectItem effect = GetComponent<UIUVEffectItem>();
                if (effect != null)
                    effect.DestoryEffect();
                else
                    effect = gameObject.AddComponent<UIUVEffectItem>();

                // Qualities 0 to 2 only change the frame sprite, while 3 and 4 also start an
                // animated texture effect on the frame.
                if (SkillInfo.quality == 0)
                {
                    frameImage.overrideSprite = Resources.Load(string.Concat("icon/", "0"), typeof(Sprite)) as Sprite;
                }

                if (SkillInfo.quality == 1)
                {
                    frameImage.overrideSprite = Resources.Load(string.Concat("icon/", "Green"), typeof(Sprite)) as Sprite;
                }
                if (SkillInfo.quality == 2)
                {
                    frameImage.overrideSprite = Resources.Load(string.Concat("icon/", "Blue"), typeof(Sprite)) as Sprite;
                }
                if (SkillInfo.quality == 3)
                {
                    frameImage.overrideSprite = Resources.Load(string.Concat("icon/", "Purple"), typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                }
                else if(SkillInfo.quality == 4)
                {
                    frameImage.overrideSprite = Resources.Load(string.Concat("icon/", "Yellow"), typeof(Sprite)) as Sprite;
                    effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                }
            }

            // Greying applies both to locked skills and to state 3 slots, even when the skill is
            // unlocked. Otherwise the default material is restored, as a reused slot may be grey.
            if (SkillInfo.unlock > UserModel.Instance.Level || ItemState == 3)
            {
                Material pressMat = Resources.Load<Material>("Materials/Grey Material");
                GetComponent<Image>().material = pressMat;
            }
            else
                GetComponent<Image>().material = null;
        }
        public void ClickSkill()
        {
            // Any effect shown by MartialController is cleared before the click is handled.
            if(MartialController.Instance.isShowEffect)
            {
                MartialController.Instance.DestoryEffect();
            }

            switch (ItemState)
            {

                case 0:  //不能强化状态
                    transform.FindChild("choose").gameObject.SetActive(true);
                    ParentMartial.SetMartialList(BringNum, SkillInfo);
                    break;
                case 1:  //能强化状态
                    transform.FindChild("choose").gameObject.SetActive(true);
                    ParentMartial.MartialStatePanel(SkillInfo,BringNum);
                    break;
                case 2:  //点击强化技能
                    // State 2 only forwards the skill id and does not mark the slot as chosen.
                    ParentMartial.LoadSkill(SkillInfo.id);
                    break;
                case 3:  
                    //技能等级不足无法强化
                    break;
                default:
                    Debug.LogError("skill State Error:" + ItemState);
                    break;
            }
        }

        public void AddClickEvent()
        {
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(ClickSkill);
        }
    }
}
