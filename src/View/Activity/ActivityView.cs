/*
 * Sets up the activity menu scene. On Awake it fills the "Name" Text child of each of ten activity
 * buttons with a localized label from the "activity" section of LanguageSystem. The buttons,
 * background and bottom panel come from inspector fields, and no click handling happens here.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Activity
{
    [RequirePrefab("GUI/Activity/ActivityView")]
    public class ActivityView : SceneBase
    {
        /// <summary>
        /// These fields are set in the prefab, and Awake dereferences all ten buttons, so leaving
        /// any one unassigned makes Awake throw.
        /// </summary>
        public Button MonthLogin;
        public Button SevenLogin;
        public Button ExchangeGift;
        public Button TreasureBtn;
        public Button AttriRewardBtn;
        public Button AllServerRebateBtn;
        public Button SingleRebateBtn;
        public Button ConsumeRebateBtn;
        public Button RedBagBtn;
        public Button ArtifactReturnBtn;
        public RawImage Background;
        public GameObject BottomPanel;

        protected override void Awake()
        {
            base.Awake();
            // Each button needs a direct child named "Name" with a Text component; otherwise
            // FindChild returns null and the chained GetComponent throws.
            ExchangeGift.transform.FindChild("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "change gift");
            MonthLogin.transform.FindChild("Name").GetComponent<Text>().text =Singleton<LanguageSystem>.Instance.getText("activity", "login gift"); ;
            SevenLogin.transform.FindChild("Name").GetComponent<Text>().text =Singleton<LanguageSystem>.Instance.getText("activity", "seven gift");
            TreasureBtn.transform.FindChild("Name").GetComponent<Text>().text =Singleton<LanguageSystem>.Instance.getText("activity", "treasure");
            AttriRewardBtn.transform.FindChild("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "advance day");
            AllServerRebateBtn.transform.FindChild("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "all rebate title");
            SingleRebateBtn.transform.FindChild("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "single rebate title");
            ConsumeRebateBtn.transform.FindChild("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "consume rebate title");
            RedBagBtn.transform.FindChild("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "red bag title");
            ArtifactReturnBtn.transform.FindChild("Name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "artifact return title");
        }
    }

}
