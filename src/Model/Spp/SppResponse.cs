/*
 * Wraps a passport reply. The text constructor parses the JSON into retcode, message and data, and
 * the (retcode, message) constructor builds an error result directly; isError, msg, data and get
 * read that result.
 */
using System;
using LitJson;
using Galletor.Hunter.Model.VO;

namespace Galletor.Hunter.Model.Spp
{
	/// <summary>
	/// A passport reply {"retcode","message","data"}; retcode 0 is success. A failed request or an
	/// unreadable body becomes an error carrying its message.
	/// </summary>
	public class SppResponse
	{
		public const int NetError = -1;

		private readonly SppResult mResult;
		private readonly string mText;

		public SppResponse (string text)
		{
			mText = text;
			try {
				JsonData json = JsonMapper.ToObject (text);
				mResult = new SppResult ();
				// A body without retcode is treated as NetError, so isError is true.
				mResult.retcode = json.ContainsKey ("retcode") ? (int)json ["retcode"] : NetError;
				mResult.message = json.ContainsKey ("message") && json ["message"] != null ? json ["message"].ToString () : string.Empty;
				mResult.data = json.ContainsKey ("data") ? json ["data"] : null;
			} catch (Exception e) {
				// Text that is not JSON ends up here, with the exception's message as msg and no
				// data.
				mResult = new SppResult { retcode = NetError, message = e.Message };
			}
		}

		public SppResponse (int retcode, string message)
		{
			mResult = new SppResult { retcode = retcode, message = message };
			// With no body, ToString returns the message instead.
			mText = message;
		}

		public bool isError ()
		{
			return mResult.retcode != 0;
		}

		public string msg { get { return mResult.message; } }

		public JsonData data { get { return mResult.data; } }

		public T get<T> ()
		{
			return mResult.data.GetType<T> ();
		}

		public override string ToString ()
		{
			return mText;
		}
	}
}
