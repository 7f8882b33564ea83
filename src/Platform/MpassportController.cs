using System;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.Branch;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform
{
	/// <summary>
	/// Holds the IMpassport of UpgradeConfig.PlatForm and the platform sign-in state.
	/// </summary>
	public class MpassportController
	{
		private static MpassportController mInstance;

		/// <summary>
		/// A new adapter is picked when UpgradeConfig.PlatForm has changed.
		/// </summary>
		public static MpassportController Instance ()
		{
			if (mInstance == null || mInstance.mPlatForm != UpgradeConfig.PlatForm)
				mInstance = new MpassportController ();
			return mInstance;
		}

		private readonly IMpassport mPassport;
		private readonly string mPlatForm = UpgradeConfig.PlatForm;
		private GameStatusMode mLastGameStatus;
		private bool mLoginFailed;

		private MpassportController ()
		{
			switch ((PlatFormMode)Enum.Parse (typeof(PlatFormMode), UpgradeConfig.PlatForm)) {
			case PlatFormMode.ANDROID_AMIGO: mPassport = new Plat_ANDROID_AMIGO (); break;
			case PlatFormMode.ANDROID_BAIDUGAME: mPassport = new Plat_ANDROID_BAIDUGAME (); break;
			case PlatFormMode.ANDROID_HUAWEI: mPassport = new Plat_ANDROID_HUAWEI (); break;
			case PlatFormMode.ANDROID_LENOVO: mPassport = new Plat_ANDROID_LENOVO (); break;
			case PlatFormMode.ANDROID_OPPO: mPassport = new Plat_ANDROID_OPPO (); break;
			case PlatFormMode.ANDROID_QIANBAO: mPassport = new Plat_ANDROID_QIANBAO (); break;
			case PlatFormMode.ANDROID_TENGXUN: mPassport = new Plat_ANDROID_TENGXUN (); break;
			default: mPassport = new Plat_STANDALONE_LINUX (); break;
			}
		}

		/// <summary>
		/// Only the desktop build runs without a channel SDK.
		/// </summary>
		public bool HasChannelSdk { get { return mPassport.PlatFormID != PlatFormMode.STANDALONE_LINUX; } }

		/// <summary>
		/// None of the platforms here signs in through AnySDK.
		/// </summary>
		public bool IsAnySDK { get { return false; } }

		/// <summary>
		/// True while a channel account is signed in; LoginPlat then sends its tokens.
		/// </summary>
		public bool IsPlatReady { get; private set; }

		/// <summary>
		/// The "plat" field of game requests: the channel's name, or the platform name on the desktop.
		/// </summary>
		public string PlatFormNameStr {
			get { return HasChannelSdk ? mPassport.PlatFormName.ToString () : UpgradeConfig.PlatForm; }
		}

		public GameStatusMode CurGameStatusMode { get; private set; }

		public void InitSDK ()
		{
			if (HasChannelSdk)
				mPassport.GetInitSDKVO ().init ();
		}

		/// <summary>
		/// Without a channel SDK there is no platform account, so the failure callback gets an empty label.
		/// The SDK answers a sign-in with its reply (success) or a text (failure).
		/// </summary>
		public void Login (Action<string> onSuccess, Action<string> onFail)
		{
			if (!HasChannelSdk) {
				onFail (string.Empty);
				return;
			}
			mLoginFailed = false;
			mPassport.GetLoginVO ().login (onSuccess, message => {
				MLogger.LogWarning ("channel sign-in failed: " + message);
				mLoginFailed = true;
				onFail (message);
			});
		}

		/// <summary>
		/// Returns the account label shown in the name field; empty after a failed sign-in, whose text
		/// the caller may hand here too.
		/// </summary>
		public string LoginSuccess (string message)
		{
			if (mLoginFailed) {
				mLoginFailed = false;
				IsPlatReady = false;
				return string.Empty;
			}
			string label = mPassport.LoginSuccess (message);
			IsPlatReady = HasChannelSdk;
			return label;
		}

		public void Logout ()
		{
			IsPlatReady = false;
			if (HasChannelSdk)
				mPassport.GetLogoutVO ().logout ();
		}

		/// <summary>
		/// Adds the signed-in channel account's tokens to a passport form.
		/// </summary>
		public void LoginPlat (WWWForm form)
		{
			mPassport.LoginPlat (form);
		}

		/// <summary>
		/// The act that lists the recharge goods: the adapter's own where it names one.
		/// </summary>
		public string PayListPath {
			get { return string.IsNullOrEmpty (mPassport.GetPayListPath) ? UrlConfig.RECHARGE_SHOWLIST : mPassport.GetPayListPath; }
		}

		/// <summary>
		/// Pays for goods through the channel SDK, after asking the game server for an order where the adapter
		/// needs one. onResult gets whether the SDK reports it paid, and its answer. Without a channel SDK
		/// nothing can be paid here.
		/// </summary>
		public void Pay (RechargeVO goods, Action<bool, string> onResult)
		{
			if (!HasChannelSdk) {
				onResult (false, "桌面版没有渠道支付，不能在这里充值");
				return;
			}
			if (!mPassport.needGetServerOrder) {
				mPassport.GetRechargeVO (goods).pay (answer => onResult (true, answer), answer => onResult (false, answer));
				return;
			}
			WWWForm form = new WWWForm ();
			form.AddField ("productid", goods.productid);
			mPassport.PayPlat (form, goods);
			string path = string.IsNullOrEmpty (mPassport.getOrderPath) ? UrlConfig.USER_RECHARGE : mPassport.getOrderPath;
			HTTP.JsonAct (path, form, ret => {
				if (!ret.IsError)
					mPassport.GetRechargeVO (goods, ret.data).pay (answer => onResult (true, answer), answer => onResult (false, answer));
			}, true, true);
		}

		/// <summary>
		/// ApplicationPause is only passed on; the other values become the current status.
		/// </summary>
		public void SetGameStatus (GameStatusMode gameStatus, string nickname = null, string uid = null)
		{
			if (gameStatus == GameStatusMode.ApplicationPause) {
				mPassport.SetGameStatus (gameStatus, nickname, uid);
				return;
			}
			mLastGameStatus = CurGameStatusMode;
			CurGameStatusMode = gameStatus;
			mPassport.SetGameStatus (gameStatus, nickname, uid);
		}

		/// <summary>
		/// Goes back to the status before the last SetGameStatus (e.g. after viewing another player).
		/// </summary>
		public void RestoreLastGameStatus ()
		{
			CurGameStatusMode = mLastGameStatus;
		}
	}
}
