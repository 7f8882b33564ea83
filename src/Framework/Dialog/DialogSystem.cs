/*
 * Keeps open dialogs in a list used as a stack, last element on top. Show moves a dialog to the
 * top, hiding the previous top, and places it under the object tagged DialogLayer at scale one and
 * zero position; Close removes it and, only when it was on top, shows the one now below. Each Show
 * helper builds its dialog through open, which creates the view and passes it to Show before the
 * caller's Init runs, so Init fills an already shown dialog. CurDialog purges disposed or
 * destroyed entries before reading the top, so dialogs disposed without Close are skipped.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Forge;
using Galletor.Hunter.View.LvUpView;
using Galletor.Hunter.View.Props;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// Modal dialogs under the DialogLayer: a new dialog hides the one shown before it, and closing the
    /// top dialog shows the previous one again.
    /// </summary>
    public class DialogSystem : Singleton<DialogSystem>
    {
        /// <summary>
        /// Ordered oldest to newest; a dialog appears at most once because Show removes it before
        /// adding it.
        /// </summary>
        private readonly List<DialogBase> mDialogs = new List<DialogBase>();

        /// <summary>
        /// The dialog on top, or null.
        /// </summary>
        public DialogBase CurDialog
        {
            get
            {
                // Purging first means a top disposed without Close is skipped and the next live
                // dialog becomes the top.
                purge();
                return mDialogs.Count > 0 ? mDialogs[mDialogs.Count - 1] : null;
            }
        }

        public void Show(DialogBase dialog)
        {
            var current = CurDialog;
            // Calling Show on the current top only shows it again, without hiding it, moving it in
            // the list or reparenting it.
            if (current == dialog)
            {
                dialog.Show();
                return;
            }
            if (current != null) current.Hide();
            // Removing before adding moves a dialog already lower in the stack to the top instead
            // of listing it twice; e.g. [A, B, C] with Show(A) hides C and gives [B, C, A].
            mDialogs.Remove(dialog);
            mDialogs.Add(dialog);

            // An object tagged DialogLayer must exist in the scene whenever Show reaches this
            // point.
            var layer = GameObject.FindWithTag(LayerTagNames.DialogLayer).transform;
            // SetParent with false keeps local values, so scale and position are reset afterwards
            // to put the dialog at full size at the layer's origin.
            dialog.CachedTransform.SetParent(layer, false);
            dialog.CachedTransform.localScale = Vector3.one;
            dialog.CachedTransform.localPosition = Vector3.zero;
            dialog.Show();
        }

        /// <summary>
        /// Removes the dialog; when it was on top, the one below shows again.
        /// </summary>
        public void Close(DialogBase dialog)
        {
            // The top must be read before Remove, since afterwards it would name the dialog below;
            // closing a dialog that is not on top only drops it, e.g. [A, B, C] with Close(A)
            // gives [B, C] and C stays shown.
            bool wasTop = CurDialog == dialog;
            mDialogs.Remove(dialog);
            if (!wasTop) return;
            var previous = CurDialog;
            if (previous != null) previous.Show();
        }

        /// <summary>
        /// Disposes every open dialog.
        /// </summary>
        public void Clear()
        {
            // Disposing works on a copy and the list is cleared first, so changes made to mDialogs
            // during Dispose do not disturb the loop.
            var dialogs = mDialogs.ToArray();
            mDialogs.Clear();
            foreach (var dialog in dialogs)
            {
                if (dialog != null && !dialog.IsDisposed) dialog.Dispose();
            }
        }

        public void ShowConfirmDialog(string content, Action okFunc = null, Action cancelFunc = null)
        {
            open<ConfirmDialog>().Init(content, okFunc, cancelFunc);
        }

        public void ShowTipsDialog(string content, int width, Action callback = null)
        {
            open<TipsDialog>().Init(content, width, callback);
        }

        public void ShowVIPLvUpdialog(int lv)
        {
            open<VIPLvUpdialog>().Init(lv);
        }

        public void ShowRedBagDialog()
        {
            open<RedPackctDialog>().Init();
        }

        public void ShowLVUpDilog(int level, UnlockSystemVO function, Action callback)
        {
            open<LvUpDialog>().Init(level, function, callback);
        }

        public void ShowLVSkillDilog(int level, SkillVO skill)
        {
            open<LvUpDialog>().InitSkill(level, skill, null);
        }

        public void ShowPackageDialog(string content, string num, Action okFunc, Action cancelFunc = null)
        {
            open<PackageDialog>().init(content, num, okFunc, cancelFunc);
        }

        public void ShowLoginAddDialog(LoginAwardVO loginInfo, Action callback)
        {
            open<LoginAddDialog>().Init(loginInfo, callback);
        }

        public void ShowVipDropDlg(string itemString)
        {
            open<VipDropDlg>().Init(itemString);
        }

        public void ShowAbattoirRankDlg(AbattoirMemberVO userInfo)
        {
            open<AbattoirRankDlg>().Init(userInfo);
        }

        public void ShowSocietyMemberBtnList(Vector3 position, UserVO member, Action<MemberBtnListDialog.ButtonName> callback, bool[] shown)
        {
            open<MemberBtnListDialog>().Init(position, member, callback, shown);
        }

        /// <summary>
        /// The notice of the chosen server (Index.showNotice); it is also shown before the game server login.
        /// </summary>
        public void ShowNoticeDialog()
        {
            var server = LoginModel.Instance.CurrentServer;
            // Without a chosen server the notice comes from the default HTTP root.
            string root = server != null ? server.serverUrl : Config.Config.HTTPROOT;
            HTTP.json(root + UrlConfig.SHOW_NOTICE, null, ret =>
            {
                // The dialog is created only when the reply arrives, so it opens above whatever
                // dialog is on top at that moment; an error reply shows nothing.
                if (!ret.IsError) open<NoticeDialog>().Init(ret.data["title"].GetType<string>(), ret.data["content"].GetType<string>());
            }, true, true);
        }

        public void ShowAffirmDialog(string content, string title, Action okFunc = null, Action cancelFunc = null, bool isClickMaskClose = true)
        {
            open<AffirmDialog>().Init(content, title, okFunc, cancelFunc, isClickMaskClose);
        }

        /// <summary>
        /// award: with isPackage an array of PackageInfoVO objects; otherwise {"gold","diamond","exp","items":[PackageInfoVO...]}, every key optional.
        /// </summary>
        public void ShowGetItemDialog(JsonData award, string title, string subTitle, Action callback = null, bool isPackage = false)
        {
            open<GetItemDialog>().Init(award, title, subTitle, callback, isPackage);
        }

        public void ShowItemTipsDialog(PackageInfoVO item, Action<GameObject> onClick = null, PropsController.PropsButton button = PropsController.PropsButton.NullBtn, object extra = null, int num = 0, object extraCallback = null)
        {
            open<PropsView>().Init(item, onClick, button, num);
        }

        public void ShowInputDialog(string tip, string title, int maxLength, Action<string> okFunc, Action cancelFunc = null)
        {
            open<InputDialog>().Init(tip, title, maxLength, okFunc, cancelFunc);
        }

        public void ShowAllWeaponList(AttrUserInfoVO user, Action<EquipmentPart, PackageInfoVO> onChosen)
        {
            open<WeaponListDialog>().Init(user, onChosen);
        }

        public void ShowAttrBuyItemDialog(int itemId, int num, Action callback)
        {
            open<Galletor.Hunter.View.Attribute.AttrBuyItemDialog>().Init(itemId, num, callback);
        }

        public void ShowArtifactAdvanceDialog(int artifactId)
        {
            open<Galletor.Hunter.View.Attribute.ArtifactAdvanceDialog>().Init(artifactId);
        }

        /// <summary>
        /// Asks to go to the fight; OK takes the player to the combat screen, where go's fight plays.
        /// </summary>
        public void CombatJumpDialog(string title, Action go)
        {
            ShowConfirmDialog(string.Format("是否前往{0}？", title), () =>
            {
                // The combat screen's coroutine is started on the main object before go runs, so
                // the screen begins opening as the fight is set up.
                M6Main.Instance.StartCoroutine(CombatUIController.Instance.ShowCombat());
                go();
            });
        }

        public void ShowSenceCopyEndDlg(string name, int exp, int gold)
        {
            open<Galletor.Hunter.View.Adventure.SenceCopy.SenceCopyEndDialog>().Init(name, exp, gold);
        }

        public void ShowVipDialog()
        {
            open<VipDialog>().Init();
        }

        public void ShowFirstRechargeDialog()
        {
            open<FirstRechargeDialog>().Init();
        }

        public void ShowOffLineFight()
        {
            // This dialog gets no Init call; open alone creates and shows it.
            open<OffLineFightDialog>();
        }

        private T open<T>() where T : DialogBase
        {
            // A new view is created on every call, so opening the same dialog type twice stacks
            // two separate dialogs.
            T dialog = MonoView.Create<T>().View;
            Show(dialog);
            return dialog;
        }

        /// <summary>
        /// Drops dialogs disposed without Close (TipsDialog.close only disposes).
        /// </summary>
        private void purge()
        {
            // Destroyed Unity objects compare equal to null, so entries for destroyed objects are
            // dropped as well.
            mDialogs.RemoveAll(dialog => dialog == null || dialog.IsDisposed);
        }
    }
}
