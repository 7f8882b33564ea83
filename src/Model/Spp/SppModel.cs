using System;
using System.Collections;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Spp
{
	/// <summary>
	/// Passport client: POSTs a form to SppRootConfig.SPPURLROOT + "?act=..." in a coroutine on
	/// M6Main, with the cookies HTTP keeps, and keeps the cookies its replies set there.
	/// The sign-in calls open the "default" loading overlay; whoever handles the result closes it.
	/// </summary>
	public class SppModel
	{
		private static readonly SppModel mInstance = new SppModel ();
		public static SppModel Instance { get { return mInstance; } }

		public void getIndex (Action<SppResponse> callback)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("game", UpgradeConfig.GameName);
			form.AddField ("version", UpgradeConfig.AppVersion);
			form.AddField ("plat", MpassportController.Instance ().PlatFormNameStr);
			post ("Server.index", form, callback);
		}

		public void login (int serverId, string name, string pwd, Action<SppResponse> callback)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("name", name);
			form.AddField ("pwd", pwd);
			form.AddField ("serverId", serverId);
			form.AddField ("plat", MpassportController.Instance ().PlatFormNameStr);
			setDeviceInfo (form);
			signIn ("User.login", form, callback);
		}

		/// <summary>
		/// Development sign-in by name alone.
		/// </summary>
		public void LoginForce (string name, Action<SppResponse> callback)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("name", name);
			form.AddField ("plat", MpassportController.Instance ().PlatFormNameStr);
			setDeviceInfo (form);
			signIn ("User.loginForce", form, callback);
		}

		/// <summary>
		/// Sign-in with the tokens of the channel account the platform adapter holds.
		/// </summary>
		public void loginPlat (Action<SppResponse> callback)
		{
			WWWForm form = new WWWForm ();
			MpassportController.Instance ().LoginPlat (form);
			form.AddField ("serverId", LoginModel.Instance.CurrentServer.serverId);
			form.AddField ("plat", MpassportController.Instance ().PlatFormNameStr);
			setDeviceInfo (form);
			signIn ("User.loginPlat", form, callback);
		}

		/// <summary>
		/// Reports an AnySDK sign-in of the session LoginModel holds.
		/// </summary>
		public void LoginAnySdkStat (Action<SppResponse> callback)
		{
			LoadingViewController.Instance.Show ();
			WWWForm form = new WWWForm ();
			if (LoginModel.Instance.Puinfo != null)
				LoginModel.Instance.Puinfo.addToForm (form);
			form.AddField ("plat", MpassportController.Instance ().PlatFormNameStr);
			setDeviceInfo (form);
			post ("User.anySdkStat", form, callback);
		}

		public void setDeviceInfo (WWWForm form)
		{
			form.AddField ("uuid", Utils.getUUID ());
			form.AddField ("mac", Utils.getMac ());
			form.AddField ("imei", Utils.getImei ());
			form.AddField ("idfa", Utils.getIdfa ());
			form.AddField ("token", Utils.getToken ());
			form.AddField ("clientInfo", Utils.getClientInfo ());
		}

		/// <summary>
		/// A successful sign-in is cached with the chosen server (UserCacheUtil "userlogin").
		/// </summary>
		private void signIn (string act, WWWForm form, Action<SppResponse> callback)
		{
			LoadingViewController.Instance.Show ();
			post (act, form, res => {
				if (!res.isError () && LoginModel.Instance.CurrentServer != null)
					UserCacheUtil.saveSPPResult (res.get<SppPuinfo> (), LoginModel.Instance.CurrentServer);
				callback (res);
			});
		}

		private void post (string act, WWWForm form, Action<SppResponse> callback)
		{
			M6Main.Instance.StartCoroutine (request (SppRootConfig.SPPURLROOT + "?act=" + act, form, callback));
		}

		private IEnumerator request (string url, WWWForm form, Action<SppResponse> callback)
		{
			WWW www = HTTP.Instance.Send (url, form);
			yield return www;
			SppResponse res;
			if (!string.IsNullOrEmpty (www.error)) {
				MLogger.LogWarning ("SppModel " + url + ": " + www.error);
				res = new SppResponse (SppResponse.NetError, www.error);
			} else {
				HTTP.Instance.KeepCookies (url, www.responseHeaders);
				res = new SppResponse (www.text);
			}
			callback (res);
		}
	}
}
