/*
 * Declares the per-platform account and payment adapter that MpassportController builds from
 * UpgradeConfig.PlatForm and calls through; the controller runs init, login, logout and pay on the
 * allSdk.IPlatform objects the Get*VO methods return.
 */
using UnityEngine;
using LitJson;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform
{
	/// <summary>
	/// One platform's account and payment adapter; the Get*VO methods hand parameters to the channel SDK.
	/// </summary>
	public interface IMpassport
	{
		PlatFormMode PlatFormID { get; }
		allSdk.PlatformNameEnum PlatFormName { get; }
		UserManagerMode UserManageStatus { get; }
		allSdk.IPlatform GetInitSDKVO();
		allSdk.IPlatform GetLoginVO();
		string LoginSuccess(string message);
		void LoginPlat(WWWForm form);
		void PayPlat(WWWForm form, RechargeVO goods);
		allSdk.IPlatform GetUserCenterVO();
		allSdk.IPlatform GetLogoutVO();
		/// <summary>
		/// When true, Pay first posts the PayPlat-filled form to getOrderPath
		/// (UrlConfig.USER_RECHARGE if empty) and hands the reply to GetRechargeVO as orderData.
		/// </summary>
		bool needGetServerOrder { get; }
		bool UseMuhePP { get; }
		string getOrderPath { get; }
		allSdk.IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null);
		void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null);
		string GetPayListPath { get; }
		bool useDefaultQuit { get; }
		void QuiteAction();
		void HomeInputAction();
		void freeCashAction();
		bool ViewFreeCash { get; }
		void CheckWallow();
		void ShowWallowAuthentication();
	}
}
