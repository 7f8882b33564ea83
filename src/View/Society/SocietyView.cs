using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Society
{
    /// <summary>
    /// Guild screen. The panels are direct children switched by name; "background" and
    /// "SocietyBtns" (CreateSocietyBtns / HasSocietyBtns tab sets) always stay on.
    /// </summary>
    [RequirePrefab("GUI/Society/SocietyView")]
    public class SocietyView : SceneBase
    {
        public Button Btn_CreateSociety;
        public Button Btn_SocietyList;
        public Button Btn_SearchSociety;
        public Button Btn_Info;
        public Button Btn_Manage;
        public Button Btn_Welfare;
        public Button Btn_Dup;
        public Button Btn_Manor;
        public Button Btn_Left;
        public Button Btn_Right;
        public Button Btn_Search;
        public Button Create_CreateSocietyBtn;

        public InputField Create_Input;
        public InputField SearchInput;

        public GameObject CreateSocietyPanel;
        public GameObject SocietyListPanel;
        public GameObject SearchSocietyPanel;
        public GameObject List_SocietyList;
        public GameObject SearchGridList;
        public GameObject WelfareGrid;
        /// <summary>Four condition Texts, each with a tick child "Image".</summary>
        public GameObject CreateInfoText;

        public Text SocietyListPage;
        public Text Wel_ContributeText;

        public SocietyMemberPanel SocietyMemberPanel;
        public SocietyInfoPanel SocietyInfoPanel;
        public RectTransform WelfarePanel;
        public SocietySencePanel SocietySencePanel;
        public SocietyManorPanel SocietyManorPanel;
    }
}
