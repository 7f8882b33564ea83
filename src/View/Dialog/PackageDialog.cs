/*
 * Shows a confirmation dialog with a content text, a number text and OK and Cancel buttons. Awake
 * sets the localized title and the button label sprites. init then fills the texts and attaches
 * the click handlers through EventTriggerListener. Each handler closes the dialog first and then
 * runs its callback, if one was given.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 回购物品对话框
    /// </summary>
    [RequirePrefab("GUI/Dialog/PackageDialog")]
    internal class PackageDialog : DialogBase
    {
        /// <summary>
        /// 显示的内容
        /// </summary>
        private string _content;
        /// <summary>
        /// Shown as-is in txt_num; it is a string and is not parsed.
        /// </summary>
        private string _num;

        /// <summary>
        /// 确定按钮被触发时回调
        /// </summary>
        private Action _okFunc;

        /// <summary>
        /// 取消按钮被触发时回调
        /// </summary>
        private Action _cancelFunc;

        public Text txt_content;
        public Text txt_num;

        protected override void Awake()
        {
            base.Awake();
            CachedTransform.FindChild("Background/Back/Text").GetComponent<Text>().text 
            = Singleton<LanguageSystem>.Instance.getText("dialog", "packageTitle");
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            CachedTransform.Find("Cancel/Image").GetComponent<Image>().sprite
                = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("Ok/Image").GetComponent<Image>().sprite
                = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Either callback may be null, and its button then only closes the dialog. Calling init
        /// again replaces the previous click handlers instead of adding to them.
        /// </summary>
        public void init(string content,string num ,Action okFunc, Action cancelFunc)
        {
            this._content = content;
            this._num = num;
            this._okFunc = okFunc;
            this._cancelFunc = cancelFunc;

            //文本框赋值
            txt_content.text = _content;
            txt_num.text = _num;
            // The prefab's button events, wired here.
            EventTriggerListener.Get(CachedTransform.Find("Ok").gameObject).onClick = go => handleOK();
            EventTriggerListener.Get(CachedTransform.Find("Cancel").gameObject).onClick = go => handleCancel();
        }

        /// <summary>
        /// 确定按钮被点击
        /// </summary>
        public void handleOK()
        {
            // Closes before invoking _okFunc, so the callback runs after this dialog has closed.
            close();

            if (_okFunc != null)
                _okFunc();
        }

        /// <summary>
        /// 取消按钮被点击
        /// </summary>
        public void handleCancel()
        {
            // Cancel follows the same close-then-callback order as OK.
            close();

            if (_cancelFunc != null)
                _cancelFunc();
        }

        /// <summary>
        /// 创建对话框
        /// </summary>
        public MonoView.CreateViewRequest<PackageDialog> Create()
        {
            // Builds and shows a separate new instance; the caller must still call init on
            // view.View.
            var view = MonoView.Create<PackageDialog>();
            view.View.Show();
            return view;
        }
    }
}
