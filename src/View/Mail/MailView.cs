using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Mail
{
    /// <summary>
    /// Mail list: GridPanel holds one MailDetail row per mail, MailNum shows "n/20".
    /// </summary>
    [RequirePrefab("GUI/Mail/MailView")]
    public class MailView : SceneBase
    {
        public GameObject GridPanel;
        public Text MailNum;
    }
}
