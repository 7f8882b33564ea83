using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// Game server requests: the form is POSTed (GET when it is null), the JSON reply is read into a
    /// GameResponse and handed to the callback, errors included (code != 0, msg = the error).
    /// showLoading puts up the loading overlay while the request runs; showError (the default) shows an error's msg as
    /// a top message. Every request carries the cookies its host has set (the passport's requests too).
    /// </summary>
    public class HTTP
    {
        private static readonly HTTP mInstance = new HTTP();

        public static HTTP Instance { get { return mInstance; } }

        /// <summary>
        /// Cookies set by each host, by name.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> mCookies = new Dictionary<string, Dictionary<string, string>>();

        public static void JsonAct(string act, WWWForm form, Action<GameResponse> callback, bool showLoading = false, bool showError = true)
        {
            json(Config.Config.HTTPROOT + act, form, callback, showLoading, showError);
        }

        public static void json(string url, WWWForm form, Action<GameResponse> callback, bool showLoading = false, bool showError = true)
        {
            M6Main.Instance.StartCoroutine(mInstance.request(url, form, callback, showLoading, showError));
        }

        /// <summary>
        /// The cookies the host of url has set, as "k=v; k2=v2".
        /// </summary>
        public string GetCookies(string url)
        {
            Dictionary<string, string> cookies;
            if (!mCookies.TryGetValue(hostOf(url), out cookies)) return string.Empty;
            return string.Join("; ", cookies.Select(pair => pair.Key + "=" + pair.Value).ToArray());
        }

        /// <summary>
        /// A request to url with the form POSTed (GET when it is null), carrying the cookies of url's host.
        /// </summary>
        public WWW Send(string url, WWWForm form)
        {
            Dictionary<string, string> headers = form == null ? new Dictionary<string, string>() : form.headers;
            string cookies = GetCookies(url);
            if (cookies.Length > 0) headers["Cookie"] = cookies;
            return new WWW(url, form == null ? null : form.data, headers);
        }

        private IEnumerator request(string url, WWWForm form, Action<GameResponse> callback, bool showLoading, bool showError)
        {
            if (showLoading) LoadingViewController.Instance.Show(url);

            WWW www = Send(url, form);
            yield return www;

            GameResponse ret;
            if (!string.IsNullOrEmpty(www.error))
            {
                ret = errorResponse(www.error);
            }
            else
            {
                KeepCookies(url, www.responseHeaders);
                ret = parse(www.text);
            }
            TimeManager.SyncServerTime(ret.ct);

            if (showLoading) LoadingViewController.Instance.close(url);
            if (ret.IsError && showError) TopMsgController.Instance.showMsg(ret.msg);
            if (callback != null) callback(ret);
        }

        private static GameResponse parse(string text)
        {
            try
            {
                JsonData reply = JsonMapper.ToObject(text);
                var ret = new GameResponse();
                ret.code = reply.ContainsKey("code") ? (int)reply["code"] : 0;
                ret.msg = reply.ContainsKey("msg") && reply["msg"] != null ? reply["msg"].ToString() : null;
                ret.ct = reply.ContainsKey("ct") && reply["ct"] != null ? int.Parse(reply["ct"].ToString()) : 0;
                ret.data = reply.ContainsKey("data") ? reply["data"] : null;
                ret.system = reply.ContainsKey("system") ? reply["system"] : null;
                ret.url = reply.ContainsKey("url") && reply["url"] != null ? reply["url"].ToString() : null;
                return ret;
            }
            catch (Exception e)
            {
                return errorResponse(e.Message);
            }
        }

        private static GameResponse errorResponse(string error)
        {
            return new GameResponse { code = -1, msg = error };
        }

        /// <summary>
        /// Keeps the cookies that a reply from url's host sets (its Set-Cookie headers).
        /// </summary>
        public void KeepCookies(string url, Dictionary<string, string> headers)
        {
            string setCookie;
            if (headers == null || !headers.TryGetValue("SET-COOKIE", out setCookie) || string.IsNullOrEmpty(setCookie)) return;
            Dictionary<string, string> cookies;
            if (!mCookies.TryGetValue(hostOf(url), out cookies)) mCookies[hostOf(url)] = cookies = new Dictionary<string, string>();
            foreach (string line in setCookie.Split('\n'))
            {
                string pair = line.Split(';')[0];
                int eq = pair.IndexOf('=');
                if (eq > 0) cookies[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }
        }

        private static string hostOf(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host : url;
        }
    }
}
