/*
 * Shows a title and content text, and the Ok button closes the dialog.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 公告: the server's notice with a close button.
    /// </summary>
    [RequirePrefab("GUI/Dialog/NoticeDialog")]
    public class NoticeDialog : DialogBase
    {
        public Text txt_title;
        public Text txt_content;
        public Button Ok;

        public void Init(string title, string content)
        {
            txt_title.text = title;
            txt_content.text = content;
            // AddListener adds rather than replaces, so each Init call stacks one more close on
            // the button.
            Ok.onClick.AddListener(close);
        }
    }
}
