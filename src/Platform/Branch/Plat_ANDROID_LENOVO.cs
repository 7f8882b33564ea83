/*
 * Adapts one Android SDK to the game's platform interface. One SDK object is initialised with an
 * app id and returned for each step. LoginSuccess only caches the raw login JSON with the single
 * field to forward, and LoginPlat decodes and posts that field later. GetRechargeVO builds the pay
 * parameters from the goods and the server order. SetGameStatus forwards only a pause to the SDK.
 */
using Galletor.Hunter.Platform.VO;
using UnityEngine;
using Galletor.Hunter.Platform;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
namespace Galletor.Hunter.Platform.Branch
{
		public class Plat_ANDROID_LENOVO : IMpassport
		{
				/// <summary>
				/// Each Get…VO method returns this one shared instance.
				/// </summary>
				allSdk.AndroidLenovo plat = new allSdk.AndroidLenovo ();
				public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_LENOVO; } }
				
				public allSdk.PlatformNameEnum PlatFormName { get { return allSdk.PlatformNameEnum.ANDROID_LENOVOE; } }
				
				public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }
				Dictionary<string,string> loginDict;

				public allSdk.IPlatform GetInitSDKVO ()
				{
						plat.setInitParameter ("YOUR_LENOVO_APP_ID");
						return plat;
				}
				public allSdk.IPlatform GetLoginVO ()
				{
						return plat;
				}
				
				public string LoginSuccess (string message)
				{
						loginDict = new Dictionary<string, string> ();
						// lpsust is posted under the same name. Nothing is decoded here, so
						// malformed JSON only surfaces later in LoginPlat.
						loginDict.Add ("lpsust", "lpsust");
						loginDict.Add ("message", message);
						// The display name is fixed and does not depend on the message.
						return "联想用户";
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
				/// Posts no fields, because pay details go to the SDK through GetRechargeVO.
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
						// The order differs from the other branches: the user Uid comes first,
						// then the server id, then the game name, for example 1001,3,name.
						string extendInfo = 	UserModel.Instance.Uid + "," +
												Model.Login.LoginModel.Instance.CurrentServer.serverId + "," +
												UpgradeConfig.GameName;
						// Appending 00 to the rmb text turns 6 into 600, the same digits as
						// multiplying by 100.
						string totalFee = goods.rmb + "00";
						string notifyUri = 	"YOUR_LENOVO_PRIVATE_KEY";
						// The arguments are the fixed string from notifyUri, the goods' lenovo_id,
						// an empty string, the order id, the fee text and extendInfo.
						plat.setPayParameter (notifyUri
								, goods.lenovo_id
								, string.Empty
								, outOrderNo
								, totalFee
								, extendInfo);
						return plat;
				}

				public void SetGameStatus (GameStatusMode gameStatus, string nickname = null, string uid = null)
				{
						// Only ApplicationPause reaches the SDK, and every other status is
						// ignored.
						if (gameStatus == GameStatusMode.ApplicationPause) {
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
