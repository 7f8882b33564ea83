// Stand-in for the game server and the passport server: HTTP on 127.0.0.1, state kept in memory per instance.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace GameServer
{
    public sealed partial class StandInServer : IDisposable
    {
        readonly HttpListener listener;
        readonly object gate = new object();
        const string SessionCookie = "HSID";

        /// <summary>Each client's session (the value of its HSID cookie, set on the first reply to a client that sends none):
        /// the account it signed in, null before that. Every game request is answered as its session's account.</summary>
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        public string PassportUrl => BaseUrl + "spp/";

        public string GameUrl => BaseUrl + "game/";

        public int ServerCount { get; set; }

        StandInServer(int port)
        {
            Port = port;
            int count;
            ServerCount = int.TryParse(Environment.GetEnvironmentVariable("HUNTER_SERVER_COUNT"), out count) && count > 0 ? count : LoadServers().Count;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "StandInServer" }.Start();
        }

        public static StandInServer Start(int port)
        {
            if (port != 0)
                return new StandInServer(port);
            for (int tries = 0; ; tries++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int free = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                try
                {
                    return new StandInServer(free);
                }
                catch (HttpListenerException) when (tries < 5)
                {
                }
            }
        }

        public static bool IsRunning(int port)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) })
                    client.GetAsync("http://127.0.0.1:" + port + "/ping").GetAwaiter().GetResult().Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            string body;
            string path = ctx.Request.Url.AbsolutePath.Trim('/');
            try
            {
                var form = ReadForm(ctx.Request);
                string act;
                form.TryGetValue("act", out act);
                lock (gate)
                {
                    string session = ctx.Request.Cookies[SessionCookie]?.Value;
                    if ((path == "spp" || path == "game") && (session == null || !sessions.ContainsKey(session)))
                    {
                        session = Guid.NewGuid().ToString("N");
                        sessions[session] = null;
                        ctx.Response.AppendHeader("Set-Cookie", SessionCookie + "=" + session + "; Path=/");
                    }
                    if (path == "ping")
                        body = "\"pong\"";
                    else if (path == "spp")
                        body = Passport(act ?? "", form, session).ToString(Formatting.None);
                    else if (path == "game")
                        body = Game(act ?? "", form, session).ToString(Formatting.None);
                    else
                    {
                        status = 404;
                        body = "\"not found\"";
                    }
                }
            }
            catch (Exception e)
            {
                body = (path == "spp" ? SppError("server error: " + e.Message) : GameError("server error: " + e.Message)).ToString(Formatting.None);
            }
            try
            {
                byte[] bytes = new UTF8Encoding(false).GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Query string and x-www-form-urlencoded body; the body wins, a repeated field keeps its last value.</summary>
        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, string>();
            string text = "";
            if (request.HasEntityBody)
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    text = reader.ReadToEnd();
            foreach (string part in (request.Url.Query.TrimStart('?') + "&" + text).Split('&'))
            {
                if (part.Length == 0)
                    continue;
                int eq = part.IndexOf('=');
                string key = Decode(eq < 0 ? part : part.Substring(0, eq));
                form[key] = eq < 0 ? "" : Decode(part.Substring(eq + 1));
            }
            return form;
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        static string Dir(string name)
        {
            string baseDir = Path.GetDirectoryName(typeof(StandInServer).Assembly.Location);
            return Path.Combine(string.IsNullOrEmpty(baseDir) ? AppContext.BaseDirectory : baseDir, name);
        }
    }
}
