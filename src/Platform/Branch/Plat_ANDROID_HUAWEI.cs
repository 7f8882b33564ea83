/*
 * Adapts one Android SDK to the game's platform interface, using fixed app and merchant ids. One
 * SDK object is initialised with those ids and returned for each step. LoginSuccess caches the
 * login JSON and takes the display name from it. LoginPlat posts the access token from that cache.
 * PayPlat posts the payment fields to the server, and GetRechargeVO later hands the SDK the same
 * amount and name, along with the order id and sign from the server's order data.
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
		public class Plat_ANDROID_HUAWEI : IMpassport
		{
			/// <summary>
			/// A single instance is returned by every Get…VO method, so the init and pay parameters
			/// accumulate on one object.
			/// </summary>
			allSdk.AndroidHuawei plat = new allSdk.AndroidHuawei ();
				public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_HUAWEI; } }
				
				public allSdk.PlatformNameEnum PlatFormName { get { return allSdk.PlatformNameEnum.ANDROID_HUAWEI; } }
				
				public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }
				Dictionary<string,string> loginDict;
				/// <summary>
				/// appId and cpId feed both the SDK init and the pay form, so both paths carry the
				/// same ids.
				/// </summary>
				private string appId = "YOUR_HUAWEI_APP_ID";
				private string cpId = "YOUR_HUAWEI_CP_ID";// 商户Id

				public allSdk.IPlatform GetInitSDKVO ()
				{
						plat.setInitParameter (appId, cpId, "YOUR_HUAWEI_PRIVATE_KEY");
						return plat;
				}
				public allSdk.IPlatform GetLoginVO ()
				{
						return plat;
				}
				
				public string LoginSuccess (string message)
				{
						loginDict = new Dictionary<string, string> ();
						// Only accesstoken is mapped, and it is posted as access_token. The
						// message entry holds the raw JSON.
						loginDict.Add ("accesstoken", "access_token");
						loginDict.Add ("message", message);
						JsonData loginData = JsonParse.decode (loginDict ["message"]);
						// The display name is the username field of the SDK message, read as a
						// string.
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
				public void PayPlat (WWWForm form, RechargeVO goods)
				{
						// The amount is rmb with .00 appended, so 6 becomes 6.00. GetRechargeVO
						// builds the same text, which keeps the posted amount equal to the amount
						// given to the SDK.
						string amount = goods.rmb + ".00";
						string productName = goods.diamond + Singleton<LanguageSystem>.Instance.getText ("common", "diamond");
						
						// cpId is posted as userID, so this field carries the merchant id and not
						// a player id.
						form.AddField ("userID", cpId);
						form.AddField ("applicationID", appId);
						form.AddField ("amount", amount);
						form.AddField ("productName", productName);
						// The description repeats the product name.
						form.AddField ("productDesc", productName);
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
						
						// extendInfo is the server id, the user Uid and the game name joined by
						// commas, for example 3,1001,name.
						string extendInfo = 	Model.Login.LoginModel.Instance.CurrentServer.serverId + "," +
												Singleton<Model.User.UserModel>.Instance.Uid + "," +
												UpgradeConfig.GameName;
						
						string amount = goods.rmb + ".00";
						string productName = goods.diamond + Singleton<LanguageSystem>.Instance.getText ("common", "diamond");
						// The arguments go in this order: amount, name, description, order id,
						// merchant id, the server-supplied sign, then extendInfo. The sign is read
						// from orderData, so orderData must be present.
						plat.setPayParameter (amount
								, productName
								, productName
								, outOrderNo
								, cpId
								, orderData ["sign"].GetType<string> ()
								, extendInfo);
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
