using System;
using LitJson;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform.Branch
{
	/// <summary>
	/// Desktop build: no channel SDK. Players sign in with name and password on the passport, so
	/// the SDK-only members are not supported here.
	/// </summary>
	public class Plat_STANDALONE_LINUX : IMpassport
	{
		const string NoSdk = "no channel SDK on the desktop";
		public PlatFormMode PlatFormID { get { return PlatFormMode.STANDALONE_LINUX; } }

		public allSdk.PlatformNameEnum PlatFormName { get { throw new NotSupportedException(NoSdk); } }

		public UserManagerMode UserManageStatus { get { return UserManagerMode.None; } }

		public allSdk.IPlatform GetInitSDKVO () { throw new NotSupportedException(NoSdk); }

		public allSdk.IPlatform GetLoginVO () { throw new NotSupportedException(NoSdk); }

		/// <summary>
		/// The account label is the name itself.
		/// </summary>
		public string LoginSuccess (string message)
		{
			return message;
		}

		public void LoginPlat (WWWForm form) { throw new NotSupportedException(NoSdk); }

		public void PayPlat (WWWForm form, RechargeVO goods) { throw new NotSupportedException(NoSdk); }

		public allSdk.IPlatform GetUserCenterVO () { throw new NotSupportedException(NoSdk); }

		public allSdk.IPlatform GetLogoutVO () { throw new NotSupportedException(NoSdk); }

		public bool needGetServerOrder { get { return true; } }

		public bool UseMuhePP { get { return false; } }

		public string getOrderPath { get { return null; } }

		public allSdk.IPlatform GetRechargeVO (RechargeVO goods, JsonData orderData = null) { throw new NotSupportedException(NoSdk); }

		/// <summary>
		/// With no SDK to tell, the status goes to the log.
		/// </summary>
		public void SetGameStatus (GameStatusMode gameStatus, string nickname = null, string uid = null)
		{
			MLogger.Log("GameStatus: " + gameStatus + (nickname == null ? "" : " " + nickname) + (uid == null ? "" : " " + uid));
		}

		public string GetPayListPath { get { return string.Empty; } }

		public bool useDefaultQuit { get { return true; } }

		public void QuiteAction ()
		{
			Application.Quit();
		}

		public void HomeInputAction () { throw new NotSupportedException(NoSdk); }

		public void freeCashAction () { throw new NotSupportedException(NoSdk); }

		public bool ViewFreeCash { get { return false; } }

		public void CheckWallow () { throw new NotSupportedException(NoSdk); }

		public void ShowWallowAuthentication () { throw new NotSupportedException(NoSdk); }
	}
}
