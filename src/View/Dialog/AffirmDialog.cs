using System;
using Galletor.Hunter.Framework;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 确认对话框 with a title: the confirm dialog with a title, closed by a mask click where asked.
    /// </summary>
    [RequirePrefab("GUI/Dialog/AffirmDialog")]
    public class AffirmDialog : ConfirmDialog
    {
        public Text txt_title;

        public void Init(string content, string title, Action okFunc, Action cancelFunc, bool maskClose)
        {
            isClickMaskClose = maskClose;
            txt_title.text = title;
            Init(content, okFunc, cancelFunc);
        }
    }
}
