// Stand-in for the Unity engine: WWW and WWWForm over real HTTP (HttpClient).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", mFields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); } }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }

    /// <summary>GET without post data, else a POST with the given headers (a form: as application/x-www-form-urlencoded); the reply
    /// arrives on a worker thread. Cookies are not kept: a request carries only the headers it is given.</summary>
    public class WWW
    {
        static readonly HttpClient sClient = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };
        static int sPending;
        internal static bool Busy { get { return Volatile.Read(ref sPending) > 0; } }
        volatile bool mDone;
        byte[] mBytes = new byte[0];
        string mError;
        Texture2D mTexture;
        public readonly string url;
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
                req.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Interlocked.Increment(ref sPending);
            Send(req);
        }

        async void Send(HttpRequestMessage req)
        {
            try
            {
                using (var resp = await sClient.SendAsync(req).ConfigureAwait(false))
                {
                    mBytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var p in resp.Headers.Concat(resp.Content.Headers)) h[p.Key.ToUpperInvariant()] = string.Join(p.Key == "Set-Cookie" ? "\n" : ", ", p.Value);
                    h["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    responseHeaders = h;
                    if (!resp.IsSuccessStatusCode) mError = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                mError = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref sPending);
                mDone = true;
            }
        }

        public bool isDone { get { return mDone; } }
        public string error { get { return mDone ? mError : null; } }
        public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
        public string text { get { return mDone ? Encoding.UTF8.GetString(mBytes) : ""; } }
        public Texture2D texture { get { return mTexture ?? (mTexture = new Texture2D(2, 2) { name = url }); } }
    }
}
