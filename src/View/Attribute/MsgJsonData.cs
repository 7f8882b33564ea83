/*
 * Builds chat message JSON through one shared static NormalChatData. Text goes in as type 1; voice
 * data is first packed into a small JSON string, which becomes the content of a type 2 message.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.View.Attribute
{
	public class MsgJsonData
	{
		private static NormalChatData ChatData = new NormalChatData();
		
		public static string GetJsonString(string content)
		{
			ChatData.SetInfo(content);
			return ChatData.GetJson(1);
		}
		
		public static string GetVoiceJson(string url,string FileName,int len)
		{
			string json = "{\"Address\":\"" + url + "\",";
		  	json += "\"FileName\":\"" + FileName + "\",";
		  	json += "\"Length\":\"" + len + "\"}";
			
			ChatData.SetInfo(json);
			return ChatData.GetJson(2);
		}
	}
}
