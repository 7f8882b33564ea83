/*
 * Turns chat content into a JSON object string. SetInfo stores the content after the language
 * system's sensitive-word filter. GetJson, called after it, combines that content with the current
 * user's id, name, sex, VIP level and society from UserModel and escapes each string field by
 * hand.
 */
using System.Text;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.MainInterFace;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Attribute
{
	public class NormalChatData
	{
		public string UID;
		public string UName;
		public int Sex;
		public int SocietyID;
        public string SocietyName;
        public int TeamId;
		public int VipLv;
		public string Content;
		public int Type;//1普通文本 2语音 3图片
		
		public void SetInfo(string content)
		{
			Content  = Singleton<LanguageSystem>.Instance.FilterSensitive(content);
		}
		
		/// <summary>
		/// Sex, VipLv, SocietyID and Type are written as bare numbers, and the other fields as
		/// quoted strings. The instance fields other than Content are not used to build the JSON.
		/// </summary>
		public string GetJson(int type)
		{
			string InfoJson = "{\"UID\":\"" + EscapeJson(Singleton<UserModel>.Instance.Uid) + "\",";
            InfoJson += string.Format("\"UName\":\"{1}\",",Singleton<SearchIpAddress>.Instance.IPAdd,EscapeJson(Singleton<UserModel>.Instance.UserName));
			InfoJson += "\"Sex\":" + Singleton<UserModel>.Instance.Sex + ",";
			InfoJson += "\"VipLv\":" + Singleton<UserModel>.Instance.Viplv + ",";
			InfoJson += "\"SocietyID\":" + Singleton<UserModel>.Instance.SocietyId + ",";
			InfoJson += "\"SocietyName\":\""+ EscapeJson(Singleton<UserModel>.Instance.SocietyName) + "\",";
			InfoJson += "\"Type\":" + type + ",";
			InfoJson += "\"Content\":\"" + EscapeJson(Content) + "\"}";
			
			return InfoJson;
		}
		
		private static string EscapeJson(string value)
		{
			if (value == null)
				return "";
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}
	}
}
