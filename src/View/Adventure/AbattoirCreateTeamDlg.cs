/*
 * Dialog for creating a team. Awake fills its labels and input placeholders with text from the
 * SenceCopyTeamItem language section and sets the create button's label sprite. Create spawns the
 * dialog through MonoView.
 */
using UnityEngine;
using UnityEngine.UI;


using Galletor.Hunter.Framework.Dialog;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirTeamCreateDialog")]
    public class AbattoirCreateTeamDlg : DialogBase
    {
        public Text[] Texts;
        public InputField Input_Power;
        public InputField Input_Pswd;
        public Button Btn_Create;

        protected override void Awake()
        {
            Transform tran = transform;
            // The create button's label is an image, not text, so it is swapped as a sprite loaded
            // from the path that ResourceManager.GetPath resolves.
            string spritePath = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-quedingchuangjian");
            tran.Find("Content/Btn_Create/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(spritePath);
            // Txt_1 to Txt_3 take the keys CreatContent1, CreatContent3 and CreatContent4, in that
            // order.
            tran.FindChild("Content/Txt_1").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            tran.FindChild("Content/Txt_2").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            tran.FindChild("Content/Txt_3").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "CreatContent4");
            tran.FindChild("Content/Input_Power/Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "powerTips");
            tran.FindChild("Content/Input_Pswd/Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }

        /// <summary>
        /// Returns the View held by the request from MonoView.Create, so callers get the dialog
        /// instance directly.
        /// </summary>
        public static AbattoirCreateTeamDlg Create()
        {
            var viewRequest = MonoView.Create<AbattoirCreateTeamDlg>();
            return viewRequest.View;
        }
    }
}
