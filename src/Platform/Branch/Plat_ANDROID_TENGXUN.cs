/*
 * Adapts one Android SDK, which can log in two ways, to the game's platform interface. GetLoginVO
 * passes the login choice held by LoginController to the SDK. LoginSuccess caches five session
 * values from the login JSON, and PayPlat posts them with the rmb amount and the platform name.
 * LoginSuccess therefore has to run before PayPlat, LoginPlat or GetRechargeVO. GetRechargeVO
 * gives the SDK the server order id and an amount derived from rmb.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Model.Initial;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform.Branch
{
		public class Plat_ANDROID_TENGXUN : IMpassport
		{
				allSdk.AndroidTengxun plat = new allSdk.AndroidTengxun ();
				public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_TENGXUN; } }
				/// <summary>
				/// The name is recomputed from the SDK's loginType on every read: "2" gives the
				/// WEGAME name, and any other value gives the TENGXUN name. The plat field posted
				/// by PayPlat therefore follows the current login type.
				/// </summary>
				public allSdk.PlatformNameEnum PlatFormName { get { return plat.loginType == "2" ? allSdk.PlatformNameEnum.ANDROID_WEGAME : allSdk.PlatformNameEnum.ANDROID_TENGXUN; } }
				
				public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }
				Dictionary<string,string> loginDict;

				/// <summary>
				/// These five values are filled by LoginSuccess and posted by PayPlat. They stay
				/// null until a login succeeds.
				/// </summary>
				private string openid;
				private string openkey;
				private string pay_token;
				private string pf;
				private string pfkey;
				
				public allSdk.IPlatform GetInitSDKVO ()
				{
						plat.setInitParameter ();
						return plat;
				}
				public allSdk.IPlatform GetLoginVO ()
				{
						plat.setLoginParameter (LoginController.Instance.PlatTengxun.ToString ());
						return plat;
				}
				
				public string LoginSuccess (string message)
				{
						
						loginDict = new Dictionary<string, string> ();
						// openId is posted as openid and accessToken as openkey. The other session
						// values are held in fields instead of in this map.
						loginDict.Add ("openId", "openid");
						loginDict.Add ("accessToken", "openkey");
						loginDict.Add ("message", message);
						JsonData jsonData = JsonParse.decode (loginDict ["message"]);
						// The values are cached once, so PayPlat can post them without decoding
						// the message again.
						openid = jsonData ["openId"].GetType<string> ();
						openkey = jsonData ["accessToken"].GetType<string> ();
						pay_token = jsonData ["payToken"].GetType<string> ();
						pf = jsonData ["pf"].GetType<string> ();
						pfkey = jsonData ["pfKey"].GetType<string> ();
						return "腾讯用户";
				}
				
				public void LoginPlat (WWWForm form)
				{
						JsonData jsonData = JsonParse.decode (loginDict ["message"]);
						foreach(string s in loginDict.Keys) {
								if (!s.Equals ("message")) {
										form.AddField (loginDict [s], jsonData [s].GetType<string> ());
								}
						}
				}
				public void PayPlat (WWWForm form, RechargeVO goods)
				{
						// goods may be null, in which case rmb is left out and only the session
						// fields and plat are posted.
						if (goods != null) {
								form.AddField ("rmb", goods.rmb);
						}
						form.AddField ("plat", PlatFormName.ToString ());
						form.AddField ("openid", openid);
						form.AddField ("openkey", openkey);
						form.AddField ("pay_token", pay_token);
						form.AddField ("pf", pf);
						form.AddField ("pfkey", pfkey);
				}
				public allSdk.IPlatform GetUserCenterVO ()
				{
						
						return plat;
				}
				public allSdk.IPlatform GetLogoutVO ()
				{
						
						return plat;
				}
				public bool needGetServerOrder {
						get{ return true;}
				}
				public bool UseMuhePP {
						get{ return false;}
				}

				public string getOrderPath {
						get{ return null;}
				}
				public allSdk.IPlatform GetRechargeVO (RechargeVO goods, LitJson.JsonData orderData = null)
				{
						JsonData loginData = JsonParse.decode (loginDict ["message"]);
						
						// The order id comes from the server order. The amount is rmb times 10 as
						// text, so 6 becomes 60, and the remaining arguments are passed as given.
						plat.setPayParameter (orderData ["orderId"].GetType<string> ()
								, "1"
								, "1"
								, (goods.rmb * 10).ToString ()
								, false
								, 0);
						return plat;
				}

				public void SetGameStatus (GameStatusMode gameStatus, string nickname = null, string uid = null)
				{
						
				}
				public string GetPayListPath {
						get{ return string.Empty;}
				}
				
				public bool useDefaultQuit {
						get {return false;}
				}
				
				public void QuiteAction ()
				{
						
				}
				
				public void HomeInputAction ()
				{
						
				}
		
				public void freeCashAction ()
				{
						
				}
				
				public bool ViewFreeCash {
						get {
								return false;
						}
				}

		public void CheckWallow(){}

		public void ShowWallowAuthentication(){}
	}
}
