// Stand-in for the Android channel SDKs (the channels' sign-in and billing services, not rebuilt), written from the
// calls of src/Platform/Branch/Plat_ANDROID_*.cs and src/Util/Utils.cs. Sign-in answers the account of the setting
// HUNTER_SDK_USER (unset: sign-in fails), Qianbao's on the passport session at HUNTER_SPP_URL too; every pay request answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace allSdk
{
	public enum PlatformNameEnum
	{
		ANDROID_AMIGO,
		ANDROID_BAIDU,
		ANDROID_HUAWEI,
		ANDROID_LENOVOE,
		ANDROID_OPPO,
		ANDROID_QIANBAO,
		ANDROID_TENGXUN,
		ANDROID_WEGAME
	}

	/// <summary>
	/// One channel's SDK. The adapters fill its parameters (setInit/Login/PayParameter) and hand it back; answers
	/// come as messages to the callbacks: a JSON object of the channel's reply fields on success, a text on failure.
	/// </summary>
	public interface IPlatform
	{
		IDictionary<string, object> initParameter { get; }
		IDictionary<string, object> loginParameter { get; }
		IDictionary<string, object> payParameter { get; }
		void init ();
		void login (Action<string> onSuccess, Action<string> onFail);
		void logout ();
		void pay (Action<string> onSuccess, Action<string> onFail);
	}

	public abstract class AndroidPlatform : IPlatform
	{
		public IDictionary<string, object> initParameter { get; } = new Dictionary<string, object> ();
		public IDictionary<string, object> loginParameter { get; } = new Dictionary<string, object> ();
		public IDictionary<string, object> payParameter { get; } = new Dictionary<string, object> ();
		/// <summary>What sendMessageToSDK passed on, in order.</summary>
		public List<string> sentMessages { get; } = new List<string> ();
		protected string message;
		bool inited;
		string user;

		public void init ()
		{
			inited = true;
		}

		public void login (Action<string> onSuccess, Action<string> onFail)
		{
			string id = Environment.GetEnvironmentVariable ("HUNTER_SDK_USER");
			if (!inited)
				onFail ("SDK not initialised");
			else if (string.IsNullOrEmpty (id))
				onFail ("no channel account: HUNTER_SDK_USER is not set");
			else if (SignIn (id) is string refused)
				onFail (refused);
			else {
				user = id;
				// A stable session token, so a server that only gets the token still knows the account.
				onSuccess (JsonSerializer.Serialize (LoginReply (id, GetType ().Name + ":" + id)));
			}
		}

		public void logout ()
		{
			user = null;
		}

		/// <summary>The channel's billing service is not rebuilt: no request is ever paid. The request is printed.</summary>
		public void pay (Action<string> onSuccess, Action<string> onFail)
		{
			string answer = user == null ? "unpaid: not signed in" : "unpaid: channel billing is not available";
			Console.WriteLine ("[allSdk] " + GetType ().Name + " pay " + string.Join (", ", payParameter.Select (p => p.Key + "=" + p.Value)) + " -> " + answer);
			onFail (answer);
		}

		protected abstract Dictionary<string, string> LoginReply (string id, string token);

		/// <summary>What the channel's own service does at a sign-in; a text when it refuses.</summary>
		protected virtual string SignIn (string id)
		{
			return null;
		}

		protected void Send ()
		{
			sentMessages.Add (message);
		}
	}

	public class AndroidAMIGO : AndroidPlatform
	{
		public void setInitParameter ()
		{
		}

		public void setPayParameter (string outOrderNo, string submitTime)
		{
			payParameter ["outOrderNo"] = outOrderNo;
			payParameter ["submitTime"] = submitTime;
		}

		protected override Dictionary<string, string> LoginReply (string id, string token)
		{
			return new Dictionary<string, string> { { "playId", id }, { "token", token } };
		}
	}

	public class AndroidBaidu : AndroidPlatform
	{
		public void setInitParameter (int arg1, string appKey)
		{
			initParameter ["arg1"] = arg1;
			initParameter ["appKey"] = appKey;
		}

		public void setPayParameter (string outOrderNo, string productName, string price, int arg4, string extendInfo)
		{
			payParameter ["outOrderNo"] = outOrderNo;
			payParameter ["productName"] = productName;
			payParameter ["price"] = price;
			payParameter ["arg4"] = arg4;
			payParameter ["extendInfo"] = extendInfo;
		}

		protected override Dictionary<string, string> LoginReply (string id, string token)
		{
			return new Dictionary<string, string> { { "Uid", id }, { "AccessToken", token } };
		}
	}

	public class AndroidHuawei : AndroidPlatform
	{
		public void setInitParameter (string appId, string cpId, string privateKey)
		{
			initParameter ["appId"] = appId;
			initParameter ["cpId"] = cpId;
			initParameter ["privateKey"] = privateKey;
		}

		public void setPayParameter (string amount, string productName, string productDesc, string outOrderNo, string cpId, string sign, string extendInfo)
		{
			payParameter ["amount"] = amount;
			payParameter ["productName"] = productName;
			payParameter ["productDesc"] = productDesc;
			payParameter ["outOrderNo"] = outOrderNo;
			payParameter ["cpId"] = cpId;
			payParameter ["sign"] = sign;
			payParameter ["extendInfo"] = extendInfo;
		}

		protected override Dictionary<string, string> LoginReply (string id, string token)
		{
			return new Dictionary<string, string> { { "accesstoken", token }, { "username", id } };
		}
	}

	public class AndroidLenovo : AndroidPlatform
	{
		public void setInitParameter (string appId)
		{
			initParameter ["appId"] = appId;
		}

		public void setPayParameter (string notifyUri, string lenovoId, string arg3, string outOrderNo, string totalFee, string extendInfo)
		{
			payParameter ["notifyUri"] = notifyUri;
			payParameter ["lenovoId"] = lenovoId;
			payParameter ["arg3"] = arg3;
			payParameter ["outOrderNo"] = outOrderNo;
			payParameter ["totalFee"] = totalFee;
			payParameter ["extendInfo"] = extendInfo;
		}

		public void sendMessageToSDK ()
		{
			Send ();
		}

		protected override Dictionary<string, string> LoginReply (string id, string token)
		{
			return new Dictionary<string, string> { { "lpsust", token } };
		}
	}

	public class AndroidOppo : AndroidPlatform
	{
		public void setInitParameter (string appKey, string appSecret, int arg3)
		{
			initParameter ["appKey"] = appKey;
			initParameter ["appSecret"] = appSecret;
			initParameter ["arg3"] = arg3;
		}

		public void setPayParameter (string outOrderNo, string extendInfo, int amount, string productName, string productDesc, string callbackUrl)
		{
			payParameter ["outOrderNo"] = outOrderNo;
			payParameter ["extendInfo"] = extendInfo;
			payParameter ["amount"] = amount;
			payParameter ["productName"] = productName;
			payParameter ["productDesc"] = productDesc;
			payParameter ["callbackUrl"] = callbackUrl;
		}

		public void setSendMessageParameter (string message)
		{
			this.message = message;
		}

		public void sendMessageToSDK ()
		{
			Send ();
		}

		protected override Dictionary<string, string> LoginReply (string id, string token)
		{
			return new Dictionary<string, string> { { "ssoid", id }, { "token", token }, { "username", id } };
		}
	}

	public class AndroidQianbao : AndroidPlatform
	{
		public void setInitParameter (string appCode)
		{
			initParameter ["appCode"] = appCode;
		}

		public void setLoginParameter (string tgt)
		{
			loginParameter ["tgt"] = tgt;
		}

		/// <summary>
		/// Qianbao signs its user in on the passport session whose cookie value the game passed as tgt: it tells the
		/// passport at HUNTER_SPP_URL (act User.tgtLogin), as the channel's server would, and the game's sign-in then
		/// sends no user of its own.
		/// </summary>
		protected override string SignIn (string id)
		{
			string spp = Environment.GetEnvironmentVariable ("HUNTER_SPP_URL");
			if (!loginParameter.ContainsKey ("tgt") || string.IsNullOrEmpty (spp))
				return "no passport session to sign in on";
			try {
				using (var client = new HttpClient ()) {
					var form = new FormUrlEncodedContent (new Dictionary<string, string> { { "tgt", (string)loginParameter ["tgt"] }, { "userId", id } });
					string reply = client.PostAsync (spp + "?act=User.tgtLogin", form).Result.Content.ReadAsStringAsync ().Result;
					JsonElement root = JsonDocument.Parse (reply).RootElement;
					return root.GetProperty ("retcode").GetInt32 () == 0 ? null : root.GetProperty ("message").GetString ();
				}
			} catch (Exception e) {
				return e.Message;
			}
		}

		public void setPayParameter (string outOrderNo, string payCode, string payNotifyUrl, string signMsg)
		{
			payParameter ["outOrderNo"] = outOrderNo;
			payParameter ["payCode"] = payCode;
			payParameter ["payNotifyUrl"] = payNotifyUrl;
			payParameter ["signMsg"] = signMsg;
		}

		public void setSendMessageParameter (string message)
		{
			this.message = message;
		}

		public void sendMessageToSDK ()
		{
			Send ();
		}

		protected override Dictionary<string, string> LoginReply (string id, string token)
		{
			return new Dictionary<string, string> { { "userId", id } };
		}
	}

	public class AndroidTengxun : AndroidPlatform
	{
		/// <summary>"1" QQ, "2" WeChat, as the login parameter gave it.</summary>
		public string loginType { get; private set; }

		public void setInitParameter ()
		{
		}

		public void setLoginParameter (string loginType)
		{
			this.loginType = loginType;
			loginParameter ["loginType"] = loginType;
		}

		public void setPayParameter (string orderId, string arg2, string arg3, string amount, bool arg5, int arg6)
		{
			payParameter ["orderId"] = orderId;
			payParameter ["arg2"] = arg2;
			payParameter ["arg3"] = arg3;
			payParameter ["amount"] = amount;
			payParameter ["arg5"] = arg5;
			payParameter ["arg6"] = arg6;
		}

		protected override Dictionary<string, string> LoginReply (string id, string token)
		{
			return new Dictionary<string, string> {
				{ "openId", id }, { "accessToken", token }, { "payToken", token + ":pay" },
				{ "pf", loginType == "2" ? "wechat" : "qq" }, { "pfKey", token + ":pf" } };
		}
	}

	/// <summary>Device ids: stable per machine, generated from its name (no hardware is read).</summary>
	public class AllSdkMain
	{
		static AllSdkMain mInstance;

		public static AllSdkMain instance ()
		{
			if (mInstance == null)
				mInstance = new AllSdkMain ();
			return mInstance;
		}

		byte[] MachineHash ()
		{
			return SHA256.HashData (Encoding.UTF8.GetBytes (Environment.MachineName + "/" + Environment.UserName));
		}

		/// <summary>A locally administered unicast address, e.g. "02:1F:A3:...".</summary>
		public string getMacAddress ()
		{
			byte[] h = MachineHash ();
			h [0] = 0x02;
			return BitConverter.ToString (h, 0, 6).Replace ('-', ':');
		}

		/// <summary>15 digits, as an IMEI has.</summary>
		public string getDeviceId ()
		{
			byte[] h = MachineHash ();
			StringBuilder id = new StringBuilder ();
			for (int i = 6; id.Length < 15; i++)
				id.Append (h [i] % 10);
			return id.ToString ();
		}
	}
}
