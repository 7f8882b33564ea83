/*
 * Adapts one Android SDK to the game's platform interface. For login, it pulls a ticket out of the
 * HTTP cookie set for the SPP root and gives it to the SDK. LoginSuccess keeps only the raw JSON
 * and returns its userId. The server order supplies the signature, order id and notify URL that
 * GetRechargeVO passes to the SDK, and PayPlat posts the app code and pay code to the server.
 */
using Galletor.Hunter.Platform.VO;
using UnityEngine;
using Galletor.Hunter.Platform;
using System.Collections.Generic;
using LitJson;
using System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
namespace Galletor.Hunter.Platform.Branch
{
	public class Plat_ANDROID_QIANBAO : IMpassport
	{
				/// <summary>
				/// A single instance, shared by every Get…VO method.
				/// </summary>
				allSdk.AndroidQianbao plat = new allSdk.AndroidQianbao ();
				public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_QIANBAO; } }
				
				public allSdk.PlatformNameEnum PlatFormName { get { return allSdk.PlatformNameEnum.ANDROID_QIANBAO; } }
				
				public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }
				Dictionary<string,string> loginDict;
				public allSdk.IPlatform GetInitSDKVO ()
				{
			plat.setInitParameter("YOUR_QIANBAO_APP_CODE");
						return plat;
				}
				public allSdk.IPlatform GetLoginVO ()
				{
			// A request to the SPP root must already have set this cookie, because login reads it
			// here.
			string cookie = HTTP.Instance.GetCookies (SppRootConfig.SPPURLROOT);
			// Splitting on '=' keeps the second piece, so a=b gives b and a=b=c also gives b. If
			// the string has no '=', there is no second piece and the index throws.
			string tgt = cookie.Split(new char[]{'='})[1];
			plat.setLoginParameter(tgt);
						return plat;
				}
				
				public string LoginSuccess (string message)
				{
						loginDict = new Dictionary<string, string> ();
						// The map holds only message, so the LoginPlat loop posts no fields for
						// this platform.
						loginDict.Add ("message", message);
						JsonData loginData = JsonParse.decode (loginDict ["message"]);
						// The display name is the userId field of the login JSON.
						return loginData["userId"].GetType<string> ();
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
						form.AddField ("appCode", "YOUR_QIANBAO_APP_CODE");
						// pay_code is sent here and also to the SDK in GetRechargeVO, so both
						// sides identify the same product.
						form.AddField ("payCode", goods.pay_code);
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
						// All three values come from the server order, so orderData must be
						// supplied and must contain signCode, orderId and payNotifyUrl.
						string signMsg = orderData["signCode"].GetType<string> ();
						string outOrderNo = orderData["orderId"].GetType<string>();
						string payNotifyUrl = orderData["payNotifyUrl"].GetType<string>();
						plat.setPayParameter(outOrderNo,goods.pay_code,payNotifyUrl,signMsg);
						return plat;
				}

				public void SetGameStatus (GameStatusMode gameStatus, string nickname = null, string uid = null)
				{
						// Only ApplicationPause is forwarded, with its enum name set as the
						// message before the send call.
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
