using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// Pop-up menu of actions on another player, opened at the click position. Buttons are in
    /// ButtonName order; the bool array passed to Init says which ones show.
    /// </summary>
    [RequirePrefab("GUI/Dialog/MemberBtnListDialog")]
    public class MemberBtnListDialog : DialogBase
    {
        public enum ButtonName
        {
            ViewInfo,
            Chat,
            Office,
            Kick,
            AddFriend
        }

        /// <summary>One button per ButtonName, in that order.</summary>
        public Button[] Buttons;
        /// <summary>The panel moved to the click position.</summary>
        public RectTransform Panel;

        /// <summary>The player the menu is about, when the caller has one (guild members).</summary>
        public UserVO Member { get; private set; }

        protected override void Awake()
        {
            isClickMaskClose = true;
            base.Awake();
        }

        public void Init(Vector3 position, UserVO member, Action<ButtonName> callback, bool[] shown)
        {
            Member = member;
            Panel.position = position;
            for (int i = 0; i < Buttons.Length; i++)
            {
                ButtonName name = (ButtonName)i;
                Buttons[i].gameObject.SetActive(shown != null && i < shown.Length && shown[i]);
                Buttons[i].onClick.RemoveAllListeners();
                Buttons[i].onClick.AddListener(() =>
                {
                    close();
                    if (callback != null) callback(name);
                });
            }
        }
    }
}
