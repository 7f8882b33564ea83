/*
 * Runs the login scene. OnBind wires the view's buttons. Platform login goes through
 * MpassportController, and on success the name field is filled and the notice dialog is shown. The
 * login button falls back to platform login while the name is empty; otherwise, with a server
 * chosen, it calls one of several SppController logins. The server picker builds ten-server pages
 * from LoginModel.Instance.ServerIndex, tracks the highlighted page in CurrentPage, and stores the
 * pick in LoginModel.Instance.CurrentServer. Given a JSON login reply, loginSucess either opens
 * nickname creation or stores the user and starts the game, which closes this scene with an effect
 * and then shows the loading scene.
 */
using UnityEngine;
using System;
using System.Linq;
using Galletor.Hunter.View.Login;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Event;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Application;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using LitJson;
using Galletor.Hunter.Model.Login;
using DG.Tweening;
using Galletor.Hunter.Model.User;
using allSdk;

namespace Galletor.Hunter.Controller.Login {
	public class LoginController : BasicSceneController<LoginView> {
		/// <summary>
		/// Built when the type is initialised; Instance returns this one object.
		/// </summary>
		private static readonly LoginController mInstance = new LoginController();
		public string platStringMsg = string.Empty;
		private string platStringMsg2 = string.Empty;
		/// <summary>
		/// Captured once when the singleton is built; OnLoginBtn reads CurrentServer through both
		/// this field and LoginModel.Instance.
		/// </summary>
		private readonly LoginModel mModel = LoginModel.Instance;

		public void LoginPlat() {
			MLogger.Log("Login Plat");
			// loginSuccess is passed for both callback arguments, so either outcome runs the same
			// handler.
			MpassportController.Instance().Login(loginSuccess, loginSuccess);
            
		}

		public void LogoutPlat() {
			MLogger.Log("Loginout Plat");
			MpassportController.Instance().Logout();
		}

		public void YDlogin(string message) {
			loginSuccess(message);
		}

		public void loginSuccess(string message) {
			MLogger.Log("LoginController, loginSuccess: " + message);
			// The name field takes whatever MpassportController's LoginSuccess returns. Once it is
			// non-empty, the next login-button press goes to server login instead of platform
			// login again.
			this.View.nameInput.text = MpassportController.Instance().LoginSuccess(message);
			// On ANDROID_TENGXUN, the QQ and WX buttons are hidden after login and the "Panel"
			// child is shown.
			if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_TENGXUN.ToString()))
			{
				this.View.CachedTransform.Find("Panel").gameObject.SetActive(true);
				this.View.QQBtn.gameObject.SetActive(false);
				this.View.WXBtn.gameObject.SetActive(false);
			}

			LoginEnd ();
		}

		public void LoginEnd()
		{
			DialogSystem.Instance.ShowNoticeDialog ();
		}

		protected override void OnBind(LoginView view) {
			base.OnBind(view);
			// EventTriggerListener's onClick is assigned, so it replaces any handler from an
			// earlier bind. The Button listeners below are cleared first for the same reason.
			EventTriggerListener.Get(view.loginBtn.gameObject).onClick = OnLoginBtn;
			view.logoutBtn.onClick.RemoveAllListeners ();
			view.logoutBtn.onClick.AddListener (LogoutPlat);
			view.ServerListBtn.onClick.RemoveAllListeners ();
			view.ServerListBtn.onClick.AddListener (ShowServerList);
			view.transform.FindChild ("ChooseSeverPanel/Image").GetComponent<Button> ().onClick.RemoveAllListeners ();
			view.transform.FindChild ("ChooseSeverPanel/Image").GetComponent<Button> ().onClick.AddListener (CloseChooseServer);
			view.NoticeButton.onClick.AddListener(()=>{DialogSystem.Instance.ShowNoticeDialog();});
			// QQ and WX buttons get handlers only on this platform.
			if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_TENGXUN.ToString()))
			{
				view.QQBtn.onClick.RemoveAllListeners ();
				view.QQBtn.onClick.AddListener (LoginWithQQ);
				view.WXBtn.onClick.RemoveAllListeners ();
				view.WXBtn.onClick.AddListener (LoginWithWX);
			}
		}

		/// <summary>
		/// 1 after the QQ button, 2 after the WX button; 0 until either is pressed.
		/// </summary>
		public int PlatTengxun { get; private set; }

		void LoginWithWX()
		{
			PlatTengxun = 2;
			LoginPlat();
		}

		void LoginWithQQ()
		{
			PlatTengxun = 1;
			LoginPlat();
		}

		void OnLoginBtn(GameObject go) {
			// An empty name means no platform login has filled it yet, so that login runs first.
			if (string.IsNullOrEmpty(this.View.nameInput.text)) {
				LoginPlat();
				return;
			}
			// Without a chosen server the press does nothing.
			if (LoginModel.Instance.CurrentServer == null)
				return;
			// Saved before any login branch, so the next ShowServerList can find and highlight
			// this server.
			SystemSettingModel.Instance.lastServer = LoginModel.Instance.CurrentServer.serverId;
			// AnySDK is checked before IsPlatReady. The account and password path runs only when
			// neither holds, and only that path saves lastId and lastPwd.
			if (MpassportController.Instance().IsAnySDK) {
				SppController.Instance.LoginPlatAnySDK();
			} else if (MpassportController.Instance().IsPlatReady) {
				SppController.Instance.LoginPlat();
			} else {
				SystemSettingModel.Instance.lastId = this.View.nameInput.text;
				SystemSettingModel.Instance.lastPwd = this.View.pwdInput.text;
					
				// In development builds, the password "8888" calls LoginForce with the name alone.
				if (UpgradeConfig.IsDevelopment && this.View.pwdInput.text.Equals("8888")) {
					SppController.Instance.LoginForce(this.View.nameInput.text);
				} else {
					SppController.Instance.LoginPwd(mModel.CurrentServer.serverId, this.View.nameInput.text, this.View.pwdInput.text);
				}
			}
		}

		private void ShowServerList ()
		{
			SppIndex si = LoginModel.Instance.ServerIndex;
			int length = si.serverList.Length;
			// Starts as the index's default and is replaced by the last-login server when that id
			// is in the list. It decides which page opens first.
			int lastServerId = si.defaultServerId;
			// Reset because the old page buttons are about to be destroyed. A stale value could
			// skip rebuilding the page equal to it, or clear the highlight on a child that no
			// longer exists.
			CurrentPage = -1;
			SppServerItem lastLoginServer = si.serverList.FirstOrDefault (vo => vo.serverId == SystemSettingModel.Instance.lastServer);
			if (lastLoginServer != null) {
				lastServerId = lastLoginServer.serverId;
				this.View.LastLoginServer.transform.FindChild ("LastServerTxt").GetComponent<Text> ().text = LanguageSystem.Instance.getReplaceTxt ("LoginController", "name", new object[2]{lastLoginServer.serverId, lastLoginServer.serverName});
				// The object's name carries the server id, which the click handler parses back.
				this.View.LastLoginServer.gameObject.name = lastLoginServer.serverId.ToString ();
				// Status 1, 2 and 3 map to full (red), new (yellow) and maintenance (grey). Any
				// other value leaves the text from an earlier open.
				switch (lastLoginServer.status) {
				case 1:
					this.View.LastLoginServer.transform.FindChild ("LastServerState").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("LoginController", "full");
					this.View.LastLoginServer.transform.FindChild ("LastServerState").GetComponent<Text> ().color = Color.red;
					break;
				case 2:
					this.View.LastLoginServer.transform.FindChild ("LastServerState").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("LoginController", "new_server");
					this.View.LastLoginServer.transform.FindChild ("LastServerState").GetComponent<Text> ().color = Color.yellow;
					break;
				case 3:
					this.View.LastLoginServer.transform.FindChild ("LastServerState").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("LoginController", "maintain");
					this.View.LastLoginServer.transform.FindChild ("LastServerState").GetComponent<Text> ().color = Color.grey;
					break;
				}
				// Set each time the list opens, replacing the handler of the last open, so one click
				// makes one ChangeServer call.
				EventTriggerListener.Get (this.View.LastLoginServer.gameObject).onClick = (go1) => {
					ChangeServer (int.Parse (this.View.LastLoginServer.name));
				};
			}
			RemoveAllChild (this.View.AllServerList);
			// Pages hold ten servers each: 25 servers give pages 0..2, 20 give pages 0..1.
			for (int i = 0; i < (length + 9) / 10; i++) {
				GameObject go = DisplayUtils.CreateUiToParent ("GUI/Login/ServerAll", this.View.AllServerList.transform);
				// The range shows three digits, e.g. page 1 gives "011" and "020".
				go.transform.FindChild ("Text").GetComponent<Text> ().text = LanguageSystem.Instance.getReplaceTxt ("LoginController", "server1", new object[2]{ (i * 10 + 1).ToString ("D3"), (i * 10 + 10).ToString ("D3")});
				go.name = i.ToString ();
				// Page i covers ids i*10+1 to i*10+10, so id 15 opens page 1. If no page covers
				// the id, none opens until clicked.
				if (lastServerId > i * 10 && lastServerId <= i * 10 + 10) {
					go.transform.FindChild ("Choose").gameObject.SetActive (true);
					ShowSingleServerList (i);
				}
				// The name holds the page index, so the shared handler parses it back on click.
				EventTriggerListener.Get (go).onClick = (go1) => ShowSingleServerList (int.Parse (go1.name));                                                

			}
			// The panel grows to full scale over 0.1 s. CloseChooseServer shrinks it and hides it.
			this.View.transform.FindChild ("ChooseSeverPanel").gameObject.SetActive (true);
			this.View.transform.FindChild ("ChooseSeverPanel").DOScale (Vector3.one, 0.1f);
		}

		/// <summary>
		/// Index of the highlighted page button, or -1 when none is highlighted.
		/// </summary>
		private int CurrentPage;
		private void ShowSingleServerList (int page)
		{
			// Clicking the page already shown does nothing.
			if (page == CurrentPage) {
				return;
			}
			// Page buttons are created in page order, so the page number is also their child
			// index.
			if (CurrentPage >= 0) {
				this.View.AllServerList.transform.GetChild (CurrentPage).FindChild ("Choose").gameObject.SetActive (false);
			}
			CurrentPage = page;
			this.View.AllServerList.transform.GetChild (CurrentPage).FindChild ("Choose").gameObject.SetActive (true);
			this.View.SingleServerText.text = LanguageSystem.Instance.getReplaceTxt ("LoginController", "server", new object[2]{(page * 10 + 1).ToString ("D3"), (page * 10 + 10).ToString ("D3")});
			SppIndex si = LoginModel.Instance.ServerIndex;
			RemoveAllChild (this.View.SingleServerList);
			// Shows up to ten entries from position page*10. With 25 servers, page 2 shows
			// positions 20 to 24 and then stops.
			for (int i = 0; i < 10; i++) {
				if (CurrentPage * 10 + i >= si.serverList.Length) {
					break;
				}
				GameObject go = DisplayUtils.CreateUiToParent ("GUI/Login/ServerSingel", this.View.SingleServerList.transform);
				SppServerItem vo = si.serverList [CurrentPage * 10 + i];
				// Unlike the last-login entry, the name holds the list position, not the server
				// id. The handler maps it back to serverId.
				go.name = (CurrentPage * 10 + i).ToString ();
				go.transform.FindChild ("NameText").GetComponent<Text> ().text = LanguageSystem.Instance.getReplaceTxt ("LoginController", "name", new object[2]{ vo.serverId, vo.serverName });
				// The level label appears only for a positive lv.
				if (vo.lv > 0) {
					go.transform.FindChild ("LevelText").gameObject.SetActive (true);
					go.transform.FindChild ("LevelText").GetComponent<Text> ().text = string.Format("Lv.{0}", vo.lv);
				}
				switch (vo.status) {
				case 1:
					go.transform.FindChild ("StateText").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("LoginController", "full");
					go.transform.FindChild ("StateText").GetComponent<Text> ().color = Color.red;
					break;
				case 2:
					go.transform.FindChild ("StateText").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("LoginController", "new_server");
					go.transform.FindChild ("StateText").GetComponent<Text> ().color = Color.yellow;
					break;
				case 3:
					go.transform.FindChild ("StateText").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("LoginController", "maintain");
					go.transform.FindChild ("StateText").GetComponent<Text> ().color = Color.grey;
					break;
				}
				EventTriggerListener.Get (go).onClick = (go1) => ChangeServer (si.serverList [int.Parse (go1.name)].serverId);
			}
		}

		private void ChangeServer (int serverID)
		{
			SppIndex si = LoginModel.Instance.ServerIndex;
			// An id not in the list leaves CurrentServer unchanged and the panel open.
			SppServerItem vo = si.serverList.FirstOrDefault (vo1 => vo1.serverId == serverID);
			if (vo != null) {
				LoginModel.Instance.CurrentServer = vo;
				CloseChooseServer ();
			}
		}

		private void CloseChooseServer ()
		{
			// The panel shrinks to 0.1 over 0.1 s and is deactivated only when the tween
			// completes.
			this.View.transform.FindChild ("ChooseSeverPanel").DOScale (new Vector3 (0.1f, 0.1f), 0.1f).OnComplete (() => this.View.transform.FindChild ("ChooseSeverPanel").gameObject.SetActive (false));
		}


		public void loginSucess(JsonData data) { 
			// isCreate 1 opens nickname creation; any other value expects a "user" object and
			// starts the game.
			int create = int.Parse(data["isCreate"].ToString());
			if (create == 1) {
				showCreateNick();
			} else {
				UserModel.Instance.SetUserVO(data["user"].GetType<UserVO>());
				startgame(false);
			}
			// The chat host and port are written after either branch has run, whenever serverInfo
			// is present.
			if (data["serverInfo"] != null) {
				int port = data ["serverInfo"] ["chatPort"].GetType<int>();
				string ip = data ["serverInfo"] ["chatServer"].GetType<string>();
				Framework.Config.Config.CHATPORT = port;
				Framework.Config.Config.CHATHOST = ip;
			}
		}

		/// <summary>
		/// Slides the inputs and buttons 530 units left or right over 0.25 s. After the login
		/// button's slide, it fades the mask and logo to black; onSucceed runs when the logo fade
		/// ends and must not be null.
		/// </summary>
		public void EnterGame(Action onSucceed) {
			this.View.nameInput.transform.DOLocalMoveX(-530, 0.25f);
			this.View.pwdInput.transform.DOLocalMoveX(530, 0.25f);
			this.View.serverText.transform.parent.DOLocalMoveX(-530, 0.25f);
			this.View.loginBtn.transform.DOLocalMoveX(530, 0.25f).OnComplete(() => {
				this.View.transform.FindChild("LoginMask").GetComponent<Image>().DOColor(Color.black, 0.25f);
				this.View.LogoImage.DOColor(Color.black, 0.25f).OnComplete(onSucceed.Invoke);
			});
		}

		public void doCreateNick(string name, int sex) {
			WWWForm form = new WWWForm();
			form.AddField("sex", sex);
			form.AddField("name", name);
			SppModel.Instance.setDeviceInfo(form);
			form.AddField("plat", MpassportController.Instance().PlatFormNameStr);
			// An error shows the server message; success stores the user, closes the nickname view
			// and reports CreateRoleSuccess with the name and uid.
			HTTP.JsonAct("?act=User.main", form, ret => {
				if (ret.IsError) {
					TopMsgController.Instance.showLangMsg("server", ret.msg, new Vector3(0, -140, 0));
				} else {
					UserModel.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
					startgame(true);
					MpassportController.Instance().SetGameStatus(GameStatusMode.CreateRoleSuccess, name, UserModel.Instance.Uid);
				}
			}, false, false);
		}

		/// <summary>
		/// ApplicationController.init is called right after Close returns, not from Close's
		/// callback. The loading scene is shown from that callback.
		/// </summary>
		private void startgame(bool closeNickView = false) {
			if (closeNickView)
				CreateNickController.Instance.Close();
			Close(LoginLoadingController.Instance.Show);
			ApplicationController.Instance.init();
		}

		private void showCreateNick() {
			CreateNickController.Instance.Init();
		}

		public void RemoveAllChild(GameObject parentGameObject)
		{
			// Each child is detached before Destroy because Destroy only takes effect at the end
			// of the frame. Without SetParent(null), childCount would never drop and the loop
			// would not end; detaching also lets new children start at index 0.
			while (parentGameObject.transform.childCount > 0)
			{
				Transform child = parentGameObject.transform.GetChild(0);
				child.SetParent(null);
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		public void Close (Action callback)
		{
			GameObject[] controls ;
			// The password field is animated out only when the platform is not ready, and the
			// logout button only when it is.
			if (!MpassportController.Instance().IsPlatReady) {
				controls = new GameObject[] {
					this.View.nameInput.gameObject,
					this.View.pwdInput.gameObject,
					this.View.ServerListBtn.gameObject,
					this.View.loginBtn.gameObject,
				};
			}
			else {
				controls = new GameObject[] {
					this.View.nameInput.gameObject,
					this.View.ServerListBtn.gameObject,
					this.View.loginBtn.gameObject,
					this.View.logoutBtn.gameObject,
				};
			}
			// After the effect, the base Close hides the scene and then the callback runs;
			// callback must not be null.
			this.View.ShowRemoveEffect (controls, () => {
				Close ();
				callback.Invoke ();
			});
		}

		public static LoginController Instance {
			get {
				return mInstance;
			}
		}
	}
}
