/*
 * Adapts one Android SDK to the game's platform interface. A shared SDK object is initialised and
 * returned for each SDK step. LoginSuccess caches the raw login JSON together with a map from SDK
 * field names to server form field names. LoginPlat and GetRechargeVO both decode that cache, so
 * neither can run before a login. Payment details go to the SDK in GetRechargeVO, and nothing is
 * posted in PayPlat.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;
namespace Galletor.Hunter.Platform.Branch
{
		public class Plat_ANDROID_BAIDUGAME : IMpassport
		{
				/// <summary>
				/// This one instance is shared by every Get…VO method, so init and pay parameters
				/// are set on the object that is returned.
				/// </summary>
				allSdk.AndroidBaidu plat = new allSdk.AndroidBaidu ();
				public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_BAIDUGAME; } }

				public allSdk.PlatformNameEnum PlatFormName { get { return allSdk.PlatformNameEnum.ANDROID_BAIDU; } }

				public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }
				Dictionary<string,string> loginDict;
				public allSdk.IPlatform GetInitSDKVO ()
				{
						plat.setInitParameter (0, "YOUR_BAIDU_APP_KEY");
						return plat;
				}
				public allSdk.IPlatform GetLoginVO ()
				{
						return plat;
				}
				
				public string LoginSuccess (string message)
				{
						loginDict = new Dictionary<string, string> ();
						// The SDK field Uid is posted as Uin and AccessToken as SessionId. The
						// message entry keeps the raw JSON for later decoding.
						loginDict.Add ("Uid", "Uin");
						loginDict.Add ("AccessToken", "SessionId");
						loginDict.Add ("message", message);
						JsonData loginData = JsonParse.decode (loginDict ["message"]);
						// Concatenating the JsonData node appends the Uid value's text to the
						// fixed prefix.
						return "百度用户" + loginData ["Uid"];
				}
				
				public void LoginPlat (WWWForm form)
				{
						JsonData jsonData = JsonParse.decode (loginDict ["message"]);
						// Every mapped field except message is copied from the JSON into the form
						// under its mapped name.
						foreach(string s in loginDict.Keys) {
								if (!s.Equals ("message")) {
										form.AddField (loginDict [s], jsonData [s].GetType<string> ());
								}
						}
				}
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
												Singleton<Model.User.UserModel>.Instance.Uid + "," +
												UpgradeConfig.GameName;
						// The price goes as rmb times 100 in text form, so 6 becomes 600. The
						// product name is the diamond count plus the localized diamond word, and
						// 10 is passed as given.
						plat.setPayParameter (outOrderNo, 
								goods.diamond + Singleton<LanguageSystem>.Instance.getText ("common", "diamond"), 
								(goods.rmb * 100).ToString (), 
								10, 
								extendInfo);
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
