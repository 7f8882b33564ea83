using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.View.Login
{
	/// <summary>
	/// Login screen: name and password (filled in with the ones used last), the current server
	/// and the server panel "ChooseSeverPanel", which starts hidden.
	/// </summary>
	[RequirePrefab("GUI/Login/LoginView")]
	public class LoginView : SceneBase
	{
		public InputField nameInput;
		public InputField pwdInput;
		public Button loginBtn;
		public Button logoutBtn;
		public Button ServerListBtn;
		public Button NoticeButton;
		public Button QQBtn;
		public Button WXBtn;
		public Button LastLoginServer;
		public GameObject AllServerList;
		public GameObject SingleServerList;
		public Text SingleServerText;
		public Text serverText;
		public Image LogoImage;

		protected override void Awake ()
		{
			base.Awake ();
			nameInput.text = SystemSettingModel.Instance.lastId;
			pwdInput.text = SystemSettingModel.Instance.lastPwd;
			// QQ and WeChat sign-in exist only on ANDROID_TENGXUN, whose panel shows after that sign-in.
			bool tengxun = UpgradeConfig.PlatForm.Equals (PlatFormMode.ANDROID_TENGXUN.ToString ());
			QQBtn.gameObject.SetActive (tengxun);
			WXBtn.gameObject.SetActive (tengxun);
			if (tengxun)
				CachedTransform.Find ("Panel").gameObject.SetActive (false);
			LoginModel.Instance.CurrentServerChanged += ShowCurrentServer;
			ShowCurrentServer ();
		}

		/// <summary>
		/// A signed-in channel account needs no password; it gets the logout button instead, also when
		/// the account signs in or out while the view is shown.
		/// </summary>
		protected override void OnShow ()
		{
			base.OnShow ();
			ShowPlatState ();
		}

		private void Update ()
		{
			if (logoutBtn.gameObject.activeSelf != MpassportController.Instance ().IsPlatReady)
				ShowPlatState ();
		}

		private void ShowPlatState ()
		{
			bool platReady = MpassportController.Instance ().IsPlatReady;
			pwdInput.gameObject.SetActive (!platReady);
			logoutBtn.gameObject.SetActive (platReady);
		}

		protected override void OnDestroy ()
		{
			LoginModel.Instance.CurrentServerChanged -= ShowCurrentServer;
			base.OnDestroy ();
		}

		private void ShowCurrentServer ()
		{
			SppServerItem vo = LoginModel.Instance.CurrentServer;
			serverText.text = vo == null ? string.Empty : LanguageSystem.Instance.getReplaceTxt ("LoginController", "name", new object[2]{ vo.serverId, vo.serverName });
		}

		/// <summary>
		/// The controls slide out to alternate sides, then the screen fades to black and the
		/// callback runs.
		/// </summary>
		public void ShowRemoveEffect (GameObject[] controls, Action callback)
		{
			Action fade = () => {
				CachedTransform.Find ("LoginMask").GetComponent<Image> ().DOColor (Color.black, 0.25f);
				LogoImage.DOColor (Color.black, 0.25f).OnComplete (() => callback ());
			};
			if (controls.Length == 0) {
				fade ();
				return;
			}
			for (int i = 0; i < controls.Length; i++) {
				var tween = controls [i].transform.DOLocalMoveX (i % 2 == 0 ? -530 : 530, 0.25f);
				if (i == controls.Length - 1)
					tween.OnComplete (() => fade ());
			}
		}
	}
}
