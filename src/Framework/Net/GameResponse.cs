/*
 * Carries one server reply: a status code, a message, data and system JSON, plus url and ct
 * fields. Read-only properties expose the code, message, data and system values again.
 */
using LitJson;

namespace Galletor.Hunter.Framework.Net
{
    public class GameResponse
    {
        /// <summary>
        /// ct and url are kept only as public fields, with no property over them.
        /// </summary>
        public int ct;

        public JsonData data;

        public string msg;

        public int code;

        public JsonData system;

        public string url;

        public JsonData Data
        {
            get
            {
                return data;
            }
        }

        public bool IsError
        {
            get
            {
                return code != RetCode.Success;//在己方返回code 时 0为正确 ，非0为错误
            }
        }

        public string Msg
        {
            get
            {
                return msg;
            }
        }

        public int Status
        {
            get
            {
                return code;
            }
        }

        public JsonData System
        {
            get
            {
                return system;
            }
        }

        public T Get<T>()
        {
            // Conversion is handed to the GetType<T> call on data.
            return data.GetType<T>();
        }
    }
}
