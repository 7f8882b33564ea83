/*
 * Shows the login loading screen: a progress bar with a percentage label, the app version, a
 * random notice and a localized logo area.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.ServerList;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Login
{
    [RequirePrefab("GUI/Login/LoginLoadingView")]
    public class LoginLoadingView : SceneBase
    {
        public Slider Slider_Progress;
        public Text Txt_Slider;

        public Text Txt_Version;
        public Text Txt_Tips;

        public void SetProgress(int progress)
        {
            // Progress is expected in 0 to 100 and maps onto the slider's 0 to 1 range, so 45
            // gives 0.45 and "LOADING 45%".
            Slider_Progress.value = progress / 100f;
            Txt_Slider.text = string.Format("LOADING {0}%", progress);
        }

        protected override void Awake()
        {
            base.Awake();
            Txt_Version.text = UpgradeConfig.AppVersion;
            // Fills the tips line with a random notice of type 6 from StaticHttpData.
            Txt_Tips.text = StaticHttpData.Instance.GetRandomNoticeByType(6);

            transform.FindChild("Txt_Left").GetComponent<Text>().text = LanguageSystem.Instance.getText("Login", "company");
            string url = ResourceManager.GetPath(false, true, "Login/LOGO");
            transform.Find("Img_Logo").GetComponent<RawImage>().texture = Resources.Load<Texture>(url);
        }
    }
}
