using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 输入对话框: a title, a tip and one input of at most maxLength characters, with an OK and a Cancel button.
    /// </summary>
    [RequirePrefab("GUI/Dialog/InputDialog")]
    public class InputDialog : DialogBase
    {
        public Text txt_title;
        public Text txt_tip;
        public InputField input;
        public Button Ok;
        public Button Cancel;

        private Action<string> _okFunc;
        private Action _cancelFunc;

        /// <summary>
        /// OK hands the typed text to okFunc; cancelFunc may be null. The dialog closes before the callback runs.
        /// </summary>
        public void Init(string tip, string title, int maxLength, Action<string> okFunc, Action cancelFunc)
        {
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            txt_title.text = title;
            txt_tip.text = tip;
            input.characterLimit = maxLength;
            input.text = string.Empty;
            Ok.onClick.AddListener(handleOK);
            Cancel.onClick.AddListener(handleCancel);
        }

        public void handleOK()
        {
            close();
            if (_okFunc != null) _okFunc(input.text);
        }

        public void handleCancel()
        {
            close();
            if (_cancelFunc != null) _cancelFunc();
        }
    }
}
