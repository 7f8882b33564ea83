/*
 * Adapts one Android SDK to the game's platform interface. A single SDK object is configured and
 * handed out for init, login, user center, logout and recharge, while login results are cached for
 * building server forms. LoginSuccess has to run before LoginPlat and PayPlat, because it creates
 * the field map that LoginPlat reads and stores the player id that PayPlat posts. GetRechargeVO
 * reads its order fields from server order data.
 */
using Galletor.Hunter.Platform.VO;
using UnityEngine;
using Galletor.Hunter.Platform;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
namespace Galletor.Hunter.Platform.Branch
{
	public class Plat_ANDROID_AMIGO : IMpassport
	{
				/// <summary>
				/// Every Get…VO method returns this one instance, so parameters set during init or
				/// recharge stay on the object that is handed out.
				/// </summary>
				allSdk.AndroidAMIGO plat = new allSdk.AndroidAMIGO ();
				public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_AMIGO;}}
				public allSdk.PlatformNameEnum PlatFormName { get { return allSdk.PlatformNameEnum.ANDROID_AMIGO;}}
				public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; }}
				Dictionary<string,string> loginDict;
				/// <summary>
				/// Set by LoginSuccess and posted by PayPlat as player_id. It is null until a login
				/// has succeeded.
				/// </summary>
				private string playId;
				public allSdk.IPlatform GetInitSDKVO()
				{
						plat.setInitParameter ();
						return plat;
				}
				public allSdk.IPlatform GetLoginVO ()
				{
						return plat;
				}
				public string LoginSuccess (string message)
				{
						// Each key names a field in the SDK's JSON message, and its value names
						// the form field that LoginPlat posts. The raw JSON is stored under
						// message, which LoginPlat skips.
						loginDict = new Dictionary<string, string> ();
						loginDict.Add ("playId", "playId");
						loginDict.Add ("token", "token");
						loginDict.Add ("message", message);
						JsonData jsonData = JsonParse.decode (loginDict ["message"]);
						playId = jsonData ["playId"].GetType<string> ();
						// The returned name is a fixed string and does not depend on the message.
						return "金立用户";
				}
				
				public void LoginPlat (WWWForm form)
				{
						JsonData jsonData = JsonParse.decode (loginDict ["message"]);
						// With this map, a message that has playId and token yields two form
						// fields with those same names, each holding the JSON value as a string.
						foreach(string s in loginDict.Keys) {
								if (!s.Equals ("message")) {
										form.AddField (loginDict [s], jsonData [s].GetType<string> ());
								}
						}
				}
				public void PayPlat (WWWForm form, RechargeVO goods)
				{
						form.AddField ("player_id", playId);
						form.AddField ("deal_price", goods.rmb);
						// The subject is the diamond count followed by the localized diamond word,
						// so 60 diamonds give 60 and then that word.
						form.AddField ("subject", goods.diamond + Singleton<LanguageSystem>.Instance.getText ("common", "diamond"));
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
						Galletor.Framework.Log.MLogger.LogWarning ("Plat_ANDROID_AMIGO, GetRechargeVO");
						// orderData must be passed despite its null default, because both orderId
						// and submit_time are read from it directly.
						string outOrderNo = orderData ["orderId"].GetType<string> ();
						string time = orderData ["submit_time"].GetType<string> ();
						plat.setPayParameter (outOrderNo, time);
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
