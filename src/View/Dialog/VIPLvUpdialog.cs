/*
 * Announces a new VIP level with a localized text. Its button opens the VIP dialog through
 * DialogSystem and then closes this one. Awake sets the fixed title and tips texts.
 */
using DG.Tweening;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Activtiy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/VIPLvUpDialog")]
    public class VIPLvUpdialog : DialogBase
    {
        public Text VipLvText;
        public Button CheckBtn;

        /// <summary>
        /// The level is inserted into the localized VipLvText template. Listeners are cleared first
        /// so a repeated Init keeps only one handler.
        /// </summary>
        public void Init(int lv)
        {
            VipLvText.text = Framework.Common.Singleton<LanguageSystem>.Instance.getReplaceTxt
                ("VIPLvUpdialog", "VipLvText", lv);

            CheckBtn.onClick.RemoveAllListeners();
            // The VIP dialog is shown before this dialog closes.
            CheckBtn.onClick.AddListener(() =>
            {
                Framework.Dialog.DialogSystem.Instance.ShowVipDialog();
                close();
            });
        }

        protected override void Awake()
        {
            base.Awake();

            transform.FindChild("Text").GetComponent<Text>().text
                = Framework.Common.Singleton<LanguageSystem>.Instance.getText("VIPLvUpdialog", "title");
            transform.FindChild("TipsText").GetComponent<Text>().text
                = Framework.Common.Singleton<LanguageSystem>.Instance.getText("VIPLvUpdialog", "tips");
        }
    }
}
