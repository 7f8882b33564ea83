/*
 * Builds the team creation dialog for one dungeon. Create instantiates the prefab through MonoView
 * and stores the dungeon id. Awake fills the fixed parts of the layout: the create button's
 * sprite, four content lines and the two input placeholders, all from the SenceCopyTeamItem
 * language table. The dialog itself holds no input handling; whoever opens it acts on the button
 * and the two fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// Team creation for a dungeon. The caller wires Btn_Create and reads Input_Power and Input_Pswd.
    /// </summary>
    [RequirePrefab("GUI/Adventure/SenceCopy/SenceCopyTeamCreateDialog")]
    public class SenceCopyTeamCreateDialog : DialogBase
    {
        public InputField Input_Power;
        public InputField Input_Pswd;
        public Button Btn_Create;

        public int Sid { get; private set; }

        protected override void Awake()
        {
            Transform tran = transform;
            // The sprite goes on an Image found under Btn_Create/Text, so that child must carry an
            // Image component, not a Text.
            string spritePath = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-quedingchuangjian");
            tran.Find("Content/Btn_Create/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(spritePath);
            // Each label is found by its path under Content, so renaming a child in the prefab
            // leaves its text unset and makes the lookup fail.
            tran.FindChild("Content/Txt_1").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "CreatContent1");
            tran.FindChild("Content/Txt_2").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "CreatContent2");
            tran.FindChild("Content/Txt_3").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "CreatContent3");
            tran.FindChild("Content/Txt_4").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "CreatContent4");
            tran.FindChild("Content/Input_Power/Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "powerTips");
            tran.FindChild("Content/Input_Pswd/Placeholder").GetComponent<Text>().text = LanguageSystem.Instance.getText("SenceCopyTeamItem", "pwdTips");
        }

        public static SenceCopyTeamCreateDialog Create(int sid)
        {
            // Sid has a private setter, so this factory is the only place that sets the dungeon
            // id.
            var view = MonoView.Create<SenceCopyTeamCreateDialog>().View;
            view.Sid = sid;
            return view;
        }
    }
}
