using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// Parses a JSON text (SDK replies, notices) into JsonData.
	/// </summary>
	public class JsonParse
	{
		public static JsonData decode (string json)
		{
			return JsonMapper.ToObject (json);
		}
	}
}
