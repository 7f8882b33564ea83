// Stand-in for the game server and the passport server: the passport part (server list, accounts, sign-in).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        sealed class Account
        {
            public string Name, Password, Puid, Sign, PlatUid;
            public JObject User;
            /// <summary>What the acts keep for this account in the run (bag, mails, ...), by name.</summary>
            public readonly Dictionary<string, JToken> State = new Dictionary<string, JToken>();
        }

        static readonly string[] PlatIdFields = { "platUid", "openid", "Uin", "playId", "ssoid", "userID", "lpsust", "access_token", "token" };

        readonly Dictionary<string, Account> accountsByName = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> accountsByPuid = new Dictionary<string, Account>();
        int nextPuid = 10001;

        /// <summary>The channel user that a channel SDK signed in on a session (its tgt), by session.</summary>
        readonly Dictionary<string, string> channelUsers = new Dictionary<string, string>();

        JObject Passport(string act, Dictionary<string, string> form, string session)
        {
            switch (act)
            {
                case "Server.index":
                    return SppReply(ServerIndex());
                case "User.login":
                {
                    string name = Field(form, "name").Trim();
                    if (name.Length == 0)
                        return SppError("empty name");
                    Account account;
                    if (!accountsByName.TryGetValue(name, out account))
                        account = Register(name, Field(form, "pwd"), "");
                    else if (account.Password == null)
                        account.Password = Field(form, "pwd");
                    else if (account.Password != Field(form, "pwd"))
                        return SppError("wrong password");
                    return SignIn(session, account);
                }
                case "User.loginForce":
                {
                    string name = Field(form, "name").Trim();
                    Account account;
                    if (name.Length == 0 && accountsByPuid.TryGetValue(Field(form, "puid"), out account))
                        return SignIn(session, account);
                    if (name.Length == 0)
                        return SppError("empty name");
                    return SignIn(session, accountsByName.TryGetValue(name, out account) ? account : Register(name, null, ""));
                }
                case "User.loginPlat":
                {
                    string platUid = "";
                    foreach (string key in PlatIdFields)
                        if (platUid.Length == 0)
                            platUid = Field(form, key);
                    // A channel that sends no user (Qianbao) signed its user in on this session.
                    if (platUid.Length == 0)
                        channelUsers.TryGetValue(session, out platUid);
                    if (string.IsNullOrEmpty(platUid))
                        return SppError("no platform user");
                    Account account;
                    string name = "plat:" + Field(form, "plat") + ":" + platUid;
                    return SignIn(session, accountsByName.TryGetValue(name, out account) ? account : Register(name, null, platUid));
                }
                case "User.tgtLogin":
                {
                    // From the channel's side (the SDK stand-in): its user signed in on the session whose cookie value is tgt.
                    string tgt = Field(form, "tgt"), user = Field(form, "userId");
                    if (!sessions.ContainsKey(tgt) || user.Length == 0)
                        return SppError("bad tgt");
                    channelUsers[tgt] = user;
                    return SppReply(new JObject());
                }
                case "User.anySdkStat":
                    return SppReply(new JObject());
                default:
                    return SppError("no answer for " + act);
            }
        }

        JObject SignIn(string session, Account account)
        {
            sessions[session] = account;
            return SppReply(Puinfo(account));
        }

        Account Register(string name, string password, string platUid)
        {
            var account = new Account { Name = name, Password = password, Puid = (nextPuid++).ToString(), Sign = Guid.NewGuid().ToString("N"), PlatUid = platUid };
            accountsByName[name] = account;
            accountsByPuid[account.Puid] = account;
            return account;
        }

        static JObject Puinfo(Account account)
        {
            string shown = account.PlatUid.Length > 0 ? account.PlatUid : account.Name;
            return new JObject
            {
                ["puid"] = account.Puid, ["sign"] = account.Sign, ["ptime"] = Now, ["Puname"] = shown, ["PSign"] = account.Sign,
                ["PWSign"] = "", ["IsBind"] = account.PlatUid.Length > 0 ? 1 : 0, ["guid"] = account.Puid, ["gname"] = shown,
                ["access_token"] = "", ["platUid"] = account.PlatUid, ["bstr"] = ""
            };
        }

        JObject ServerIndex()
        {
            var entries = LoadServers();
            var list = new JArray();
            int defaultId = 1;
            for (int id = 1; id <= ServerCount; id++)
            {
                var entry = (JObject)entries[(id - 1) % entries.Count];
                int round = (id - 1) / entries.Count;
                int status = (int?)entry["status"] ?? 0;
                if (status != 3)
                    defaultId = id;
                list.Add(new JObject
                {
                    ["lv"] = (int?)entry["lv"] ?? 0, ["serverId"] = id, ["serverName"] = (string)entry["name"] + (round > 0 ? " " + (round + 1) : ""),
                    ["serverUrl"] = GameUrl, ["status"] = status, ["chatServer"] = "127.0.0.1", ["chatPort"] = Port, ["ServerHasRole"] = 0,
                    ["ServerExt1"] = "", ["ServerExt2"] = "", ["ServerExt3"] = "", ["ServerStatus2"] = -1
                });
            }
            return new JObject
            {
                ["version"] = "1.0.0", ["defaultServerId"] = defaultId, ["lastLoginServerId"] = 0, ["serverList"] = list,
                ["defaultServer"] = list.Count > 0 ? list[defaultId - 1].DeepClone() : null
            };
        }

        /// <summary>servers.json next to the binaries: [{"name","status","lv"}...]; 25 plain entries when it is missing.</summary>
        static JArray LoadServers()
        {
            string path = Dir("servers.json");
            if (File.Exists(path))
                return JArray.Parse(File.ReadAllText(path));
            var list = new JArray();
            for (int i = 1; i <= 25; i++)
                list.Add(new JObject { ["name"] = "S" + i, ["status"] = 0, ["lv"] = 0 });
            return list;
        }

        static JObject SppReply(JToken data) => new JObject { ["retcode"] = 0, ["message"] = "", ["data"] = data };

        static JObject SppError(string message) => new JObject { ["retcode"] = 1, ["message"] = message, ["data"] = null };

        static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : "";
        }
    }
}
