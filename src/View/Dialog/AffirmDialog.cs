using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 确认对话框 with a title: a message with an OK and a Cancel button.
    /// </summary>
    [RequirePrefab("GUI/Dialog/AffirmDialog")]
    public class AffirmDialog : DialogBase
    {
        public Text txt_title;
        public Text txt_content;
        public Button Ok;
        public Button Cancel;

        private Action _okFunc;
        private Action _cancelFunc;

        /// <summary>
        /// Either callback may be null. The dialog closes before the callback runs.
        /// </summary>
        public void Init(string content, string title, Action okFunc, Action cancelFunc, bool maskClose)
        {
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            isClickMaskClose = maskClose;
            txt_title.text = title;
            txt_content.text = content;
            Ok.onClick.AddListener(handleOK);
            Cancel.onClick.AddListener(handleCancel);
        }

        public void handleOK()
        {
            close();
            if (_okFunc != null) _okFunc();
        }

        public void handleCancel()
        {
            close();
            if (_cancelFunc != null) _cancelFunc();
        }
    }
}
