/*
 * Data carried through platform sign-in and server selection: result envelopes, server lists and
 * the signed user info. SppPuinfo is the part reused later. addToForm writes it into request
 * forms, and toJsonString writes it into a JSON string for the cached sign-in.
 */
using UnityEngine;
using LitJson;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Storage;

namespace Galletor.Hunter.Model.VO
{
	public class SppVo
	{
		public SppVo ()
		{
			
		}
	}

	public class SppIndex
	{
		public int defaultServerId;
		
		public SppServerItem[] serverList;

		public int lastLoginServerId;

		public SppServerItem defaultServer;
	}

	public class SppResult
	{
		public int retcode;
		
		public string message;
		
		public JsonData data;
	}

	public class SppServerListRet
	{
		public SppServerItem[] serverlist;
		
		public int defaultsid;
	}

	public class SppServerItem
	{
		public int lv;
		
		public int serverId;
		
		public string serverName;
		
		public string serverUrl;
		
		public int status;
		
		public string chatServer;

		public int chatPort;

		public int ServerHasRole;

		public string ServerExt1;

		public string ServerExt2;

		public string ServerExt3;

		/// <summary>
		/// Starts at -1 and keeps that value until something assigns it.
		/// </summary>
		public int ServerStatus2 = -1;
	}

	public class SppLoginResult
	{
		public SppPuinfo puinfo;
	}

	public class SppPuinfo
	{
		public uint ptime;
		
		public string puid;
		
		public string sign;	// 用户服务器交互额外加密字段 const

		public string Puname;
		
		public string PSign;
		
		public string PWSign;

		public int IsBind;

		public string guid;

		public string gname;

		public string access_token;

		/// <summary>
		/// 平台账户标识
		/// </summary>
		public string platUid = string.Empty;

		public string bstr;

		/// <summary>
		/// platUid defaults to empty, so its field is always present; access_token is sent only
		/// when it is non-empty.
		/// </summary>
		public void addToForm(WWWForm form){
			form.AddField ("platUid", platUid);
			form.AddField ("puid", puid);
			form.AddField ("sign", sign);
			// ptime is an unsigned integer and goes in as its decimal text.
			form.AddField ("ptime", ptime.ToString());
			if(!string.IsNullOrEmpty(access_token)){
				form.AddField ("access_token", access_token);
			}
		}

		/// <summary>
		/// The "sign" key is filled from PSign, not from the sign field. IsBind and ptime are
		/// written as numbers, so the cached sign-in maps back (UserCacheUtil.getSPPResult).
		/// </summary>
		public string toJsonString{
			// A null field concatenates as empty text, so its key is still written with an empty
			// value. platUid, bstr and the sign field itself are not written.
			get{ return "{\"puid\":\"" + puid + "\",\"Puname\":\"" + Puname + "\",\"gname\":\"" + gname + "\",\"access_token\":\"" + access_token + "\" ,\"sign\":\"" + PSign + "\",\"ptime\": " + ptime + ",\"PWSign\":\"" + PWSign + "\",\"IsBind\":" + IsBind + ",\"guid\":\"" + guid + "\"}";}
		}
	}

}
