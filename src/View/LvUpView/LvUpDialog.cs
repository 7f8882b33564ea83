/*
 * Shows the level-up notice for either a newly unlocked system, through Init, or a newly unlocked
 * skill, through InitSkill. Each path hides the other's icon holder and attaches its own BackClick
 * handler. On click, the texts and background fade out over 0.5 s. When that is done, the icon
 * flies to the matching HUD button, and then the callback runs and the dialog closes. GetPos
 * chooses the HUD button from the system id and returns its center in world space.
 */
using System;
using DG.Tweening;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Busines;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.LvUpView
{
    [RequirePrefab("GUI/Dialog/LvUpDialog")]
    public class LvUpDialog : DialogBase
    {
        private UnlockSystemVO _lockSystemVo;
        private SkillVO _lockSkillVo;

        public Text LevelText;
        public Text FunctionText;

        public Image IconImage;
        public Image SkillImage;

        private Action _callback;

        /// <summary>
        /// Hides SkillBG and loads the system icon from icon/Function/ followed by the system id.
        /// </summary>
        public void Init(int level, UnlockSystemVO Function,Action callback)
        {
            _lockSystemVo = Function;


            LevelText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt
            ("dialog", "level up", level);
            FunctionText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt
            ("dialog", "unlock system",_lockSystemVo.system);
            transform.FindChild("SkillBG").gameObject.SetActive(false);
            IconImage.overrideSprite = Resources.Load<Sprite>("icon/Function/" + Function.id);
            
            // Assigning onClick replaces any earlier handler, so only one close path is active.
            EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick =ClickSysClose;
            _callback = callback;
        }

        /// <summary>
        /// Hides IconBG and loads the skill icon from icon/Skills/.
        /// </summary>
        public void InitSkill(int level, SkillVO skill, Action callback)
        {
            _lockSkillVo = skill;
            _callback = callback;
            transform.FindChild("IconBG").gameObject.SetActive(false);
            this.LevelText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt
            ("dialog", "level up", level);
            this.FunctionText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt
            ("dialog", "unlock skill", _lockSkillVo.name);
            this.SkillImage.overrideSprite = Resources.Load<Sprite>("icon/Skills/" + _lockSkillVo.icon);

            EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick =ClickSkillClose;
        }

        protected override void Awake()
        {
            // Set before the base Awake runs, so a click on the mask does not close the dialog and
            // BackClick is the only way out.
            this.isClickMaskClose = false;

            base.Awake();
        }

        private void ClickSysClose(GameObject o)
        {
            // The handler is cleared first, so a second click during the animation cannot start it
            // again.
            EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick = null;
            transform.FindChild("Background").GetComponent<Image>().DOFade(0, 0.5f);
            LevelText.DOFade(0, 0.5f);
            // All three fades last 0.5 s, so chaining on the FunctionText fade waits for the
            // others too.
            FunctionText.DOFade(0, 0.5f).OnComplete(() =>
            {
                var iconBG = transform.FindChild("IconBG").gameObject;
                // The icon flies to the HUD button that belongs to this system.
                iconBG.transform.DOMove(GetPos(_lockSystemVo.id), 0.5f).OnComplete(() =>
                {
                    if (_callback != null)
                    {
                        _callback();
                    }
                    close();
                });
            });
        }

        private void ClickSkillClose(GameObject o)
        {
            EventTriggerListener.Get(transform.FindChild("BackClick").gameObject).onClick = null;
            transform.FindChild("Background").GetComponent<Image>().DOFade(0, 0.5f);
            LevelText.DOFade(0, 0.5f);
            FunctionText.DOFade(0, 0.5f).OnComplete(() =>
            {
                var skillBG = transform.FindChild("SkillBG").gameObject;
                // Skills always fly to the button for id 0, MartialBtn.
                skillBG.transform.DOMove(GetPos(0), 0.5f).OnComplete(() =>
                {
                    if (_callback != null)
                    {
                        _callback();
                    }
                    // The skill path closes through DialogSystem and Dispose instead of close().
                    DialogSystem.Instance.Close(this);
                    Dispose();
                });
            });
        }

        /// <summary>
        /// 获取需移动到的位置
        /// </summary>
        /// <param name="Sid">系统id</param>
        private Vector3 GetPos(int Sid)
        {
            // Any id not listed below uses IndexBtn. For example, id 6 maps to AttributBtn and id
            // 5 to IndexBtn.
            string path = "IndexBtn";
            switch (Sid)
            {
                case 0:
                    
                    path = "MartialBtn";
                    break;
                case 1:
                    path = "PakageBtn";
                    break;
                case 2:
                case 6:
                case 10:
                    path = "AttributBtn";
                    break;
                case 7:
                case 8:
                    path = "IndexBtn";
                    break;
                case 12:
                    path = "LeaderboardBtn";
                    break;
            }
            // Looks the button up by its full scene path under the HUD bottom bar.
            var button = GameObject.Find("Canvas/HUDLayer/HUDLayer/Bottom/" + path);
            Vector3[] corners = new Vector3[4];
            button.transform.GetComponent<RectTransform>().GetWorldCorners(corners);
            // World corners come in the order bottom-left, top-left, top-right, bottom-right. For
            // example, with bottom-left (100, 50), top-left (100, 150) and top-right (300, 150),
            // vertical = 100 and horizontal = 200, which is the center.
            var vertical = (corners[1].y - corners[0].y) / 2 + corners[0].y;
            var horizontal = (corners[2].x - corners[1].x) / 2 + corners[1].x;
            return new Vector3(horizontal, vertical, corners[0].z);
        }

        /// <summary>
        /// 创建
        /// </summary>
        public MonoView.CreateViewRequest<LvUpDialog> Create()
        {
            // Builds and shows a separate new instance; the caller must still call Init or
            // InitSkill on view.View.
            var view = MonoView.Create<LvUpDialog>();
            view.View.Show();
            return view;
        }
    }
}
