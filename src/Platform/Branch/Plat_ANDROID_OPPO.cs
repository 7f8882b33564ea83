/*
 * Adapts one Android SDK to the game's platform interface. A shared SDK object is initialised with
 * a key pair and returned for each step. LoginSuccess caches the login JSON, and LoginPlat posts
 * ssoid and token from it. GetRechargeVO passes the price, names, extendInfo and a fixed callback
 * address straight to the SDK. A pause status is sent to the SDK as its enum name.
 */
using Galletor.Hunter.Platform.VO;
using UnityEngine;
using Galletor.Hunter.Platform;
using System.Collections.Generic;
using LitJson;
using System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
namespace Galletor.Hunter.Platform.Branch
{
	public class Plat_ANDROID_OPPO : IMpassport
	{
				/// <summary>
				/// One instance serves every Get…VO method, so the parameters set on it persist
				/// between calls.
				/// </summary>
				allSdk.AndroidOppo plat = new allSdk.AndroidOppo ();
				public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_OPPO; } }
				
				public allSdk.PlatformNameEnum PlatFormName { get { return allSdk.PlatformNameEnum.ANDROID_OPPO; } }
				
				public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }
				Dictionary<string,string> loginDict;

				public allSdk.IPlatform GetInitSDKVO ()
				{
						plat.setInitParameter ("YOUR_OPPO_APP_KEY", "YOUR_OPPO_APP_SECRET", 0);
						return plat;
				}
				public allSdk.IPlatform GetLoginVO ()
				{
						return plat;
				}
				
				public string LoginSuccess (string message)
				{
						loginDict = new Dictionary<string, string> ();
						// ssoid and token are posted under the same names. message holds the raw
						// JSON that LoginPlat decodes.
						loginDict.Add ("ssoid", "ssoid");
						loginDict.Add ("token", "token");
						loginDict.Add ("message", message);
						JsonData loginData = JsonParse.decode (loginDict ["message"]);
						// The display name is the username field of the SDK message.
						return loginData ["username"].GetType<string> ();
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
				/// <summary>
				/// Posts nothing, because all pay data goes to the SDK in GetRechargeVO.
				/// </summary>
				public void PayPlat (WWWForm form, RechargeVO goods)
				{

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
						string outOrderNo = orderData ["orderId"].GetType<string> ();
						JsonData loginData = JsonParse.decode (loginDict ["message"]);
						
						// extendInfo is the server id, the user Uid and the game name joined by
						// commas, for example 3,1001,name.
						string extendInfo = 	Model.Login.LoginModel.Instance.CurrentServer.serverId + "," +
												UserModel.Instance.Uid + "," +
												UpgradeConfig.GameName;
							// The price is passed as the number rmb times 100 and not as text, so
							// 6 becomes 600. Name and description are both the diamond count plus
							// the localized diamond word, and the final argument is a fixed
							// callback address.
							plat.setPayParameter (outOrderNo
								, extendInfo
								, goods.rmb * 100
								, goods.diamond + Singleton<LanguageSystem>.Instance.getText ("common", "diamond")
								, goods.diamond + Singleton<LanguageSystem>.Instance.getText ("common", "diamond")
								, "http://spp.example/Callback/ANDROID_OPPO.php");
						return plat;
				}

				public void SetGameStatus (GameStatusMode gameStatus, string nickname = null, string uid = null)
				{
						// Only a pause is forwarded. The status name, ApplicationPause, is set as
						// the message before the send call.
						if (gameStatus == GameStatusMode.ApplicationPause) {
								plat.setSendMessageParameter (gameStatus.ToString ());
								plat.sendMessageToSDK ();
						}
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
