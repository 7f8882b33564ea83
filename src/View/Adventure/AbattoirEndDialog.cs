/*
 * Shows the local player's result after an abattoir fight and waits for a tap to dismiss it. Init
 * sets a win or lose title and stores the callback. It then fills the player's VIP, level, name
 * and power from UserModel, followed by rank and score with their changes. Finally it wires
 * BackClick to ClickSysClose, which runs the callback and closes. Awake localizes the fixed labels
 * before any of this.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Packets;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Adventure
{
    [global::Galletor.Hunter.RequirePrefab("GUI/Adventure/Abattoir/AbattoirEndDialog")]
    public class AbattoirEndDialog : DialogBase
    {
        public Text Title;
        public GameObject VipGO;
        public Text LevelText;
        public Text NameText;
        public ImgStrView BattleISV;
        public Text RankText;
        public Text RankChange;
        public GameObject RankGO;
        public Text PointText;
        public Text PointChange;
        public GameObject PointGO;

        /// <summary>
        /// Set by Init and read by ClickSysClose; a null value is allowed and is simply skipped.
        /// </summary>
        private Action _callback;

        public void Init(bool isWin, int rank, int rankChange, int point, int pointChange, Action callback)
        {
            // The title key is "win" or "lose" under the AbattoirEndDialog section.
            string result = isWin ? "win" : "lose";
            Title.text = LanguageSystem.Instance.getText("AbattoirEndDialog", result);
            _callback = callback;
            SetUserInfo();
            SetAbattoirInfo(rank, rankChange, point, pointChange);
            // onClick is assigned rather than added to, so a second Init replaces the handler
            // instead of stacking another one.
            EventTriggerListener.Get(this.transform.FindChild("BackClick").gameObject).onClick = ClickSysClose;
        }

        private void SetUserInfo()
        {
            // Any VIP level above 0 shows the VIP2 frame; level 0 shows VIP.
            if (UserModel.Instance.Viplv > 0)
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(false);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(true);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(false);
            }
            // Only the Num/0 child is used, and its sprite is loaded by level: level 5 loads
            // icon/VipNum/5, and a non-VIP player loads icon/VipNum/0.
            VipGO.transform.FindChild("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + UserModel.Instance.Viplv);
            LevelText.text = string.Format("Lv{0}", UserModel.Instance.Level);
            NameText.text = UserModel.Instance.UserName;
            BattleISV.SetValue(UserModel.Instance.MilitaryPower ,false);
        }

        /// <summary>
        /// Rank and score follow the same rule. A positive change shows the Up arrow and the change
        /// in #57F10B. A negative change shows Down and #E41401. Zero hides both arrows and the
        /// change text.
        /// </summary>
        private void SetAbattoirInfo(int rank, int rankChange, int point, int pointChange)
        {
            RankText.text = LanguageSystem.Instance.getReplaceTxt("AbattoirEndDialog","rank", rank);
            // The change text is re-enabled first because the zero branch below may have hidden it
            // on an earlier call.
            RankChange.gameObject.SetActive(true);
            if (rankChange > 0)
            {
                RankGO.transform.FindChild("Up").gameObject.SetActive(true);
                RankGO.transform.FindChild("Down").gameObject.SetActive(false);
                // For rankChange 3 this yields <color=#57F10B>3</color>, rich-text markup that the
                // Text component renders in that color.
                RankChange.text = string.Format("<color=#57F10B>{0}</color>", rankChange);
            }
            else if (rankChange < 0)
            {
                RankGO.transform.FindChild("Up").gameObject.SetActive(false);
                RankGO.transform.FindChild("Down").gameObject.SetActive(true);
                // For rankChange -2 the text is <color=#E41401>-2</color>; the minus sign comes
                // from the integer's own formatting.
                RankChange.text = string.Format("<color=#E41401>{0}</color>", rankChange);
            }
            else
            {
                RankGO.transform.FindChild("Up").gameObject.SetActive(false);
                RankGO.transform.FindChild("Down").gameObject.SetActive(false);
                RankChange.gameObject.SetActive(false);
            }

            // Score is shown as the plain integer, unlike rank, which goes through the language
            // table's replacement text.
            PointText.text = point.ToString();
            PointChange.gameObject.SetActive(true);
            if (pointChange > 0)
            {
                PointGO.transform.FindChild("Up").gameObject.SetActive(true);
                PointGO.transform.FindChild("Down").gameObject.SetActive(false);
                PointChange.text = string.Format("<color=#57F10B>{0}</color>", pointChange);
            }
            else if (pointChange < 0)
            {
                PointGO.transform.FindChild("Up").gameObject.SetActive(false);
                PointGO.transform.FindChild("Down").gameObject.SetActive(true);
                PointChange.text = string.Format("<color=#E41401>{0}</color>", pointChange);
            }
            else
            {
                PointGO.transform.FindChild("Up").gameObject.SetActive(false);
                PointGO.transform.FindChild("Down").gameObject.SetActive(false);
                PointChange.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs the callback before close, so the caller reacts while the dialog is still present.
        /// </summary>
        private void ClickSysClose(GameObject o)
        {
            if (_callback != null)
            {
                _callback();
            }
            close();
        }

        protected override void Awake()
        {
            this.transform.FindChild("BottomInfo/Rank/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "currentRank");
            this.transform.FindChild("BottomInfo/Point/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "currentScore");
            this.transform.FindChild("TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("RankActiveDialog", "closeTips");
            // isClickMaskClose is cleared before base.Awake runs, so the base setup sees
            // mask-click closing turned off.
            isClickMaskClose = false;
            base.Awake();
        }
    }
}
