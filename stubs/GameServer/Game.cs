// Stand-in for the game server and the passport server: the game part (Index.main, User.main, StaticData.getConf, acts/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        /// <summary>Starting hp, mp, attack, armor, hit, dodge, crit, uncrit of career 1 warrior, 2 mage, 3 archer.</summary>
        static readonly int[][] StartStats =
        {
            new[] { 1200, 100, 40, 30, 95, 5, 5, 10 },
            new[] { 800, 300, 55, 15, 100, 8, 8, 5 },
            new[] { 950, 150, 50, 20, 110, 12, 10, 5 },
        };

        readonly HashSet<string> nicknames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        int nextUid = 100001;

        /// <summary>The account of the game request being answered (one at a time, under gate).</summary>
        Account current;

        /// <summary>A game request, answered as the account of its session; Index.main binds the session to its puid's account.</summary>
        JObject Game(string act, Dictionary<string, string> form, string session)
        {
            Account account = current = sessions[session];
            switch (act)
            {
                case "Index.main":
                {
                    if (!accountsByPuid.TryGetValue(Field(form, "puid"), out account))
                        return GameError("not logged in");
                    if (Field(form, "sign").Length > 0 && Field(form, "sign") != account.Sign)
                        return GameError("bad sign");
                    sessions[session] = current = account;
                    return GameReply(new JObject
                    {
                        ["isCreate"] = account.User == null ? 1 : 0, ["user"] = account.User?.DeepClone(),
                        ["serverInfo"] = new JObject { ["chatServer"] = "127.0.0.1", ["chatPort"] = ChatPort }
                    });
                }
                case "User.main":
                {
                    string name = Field(form, "name").Trim();
                    int sex;
                    int.TryParse(Field(form, "sex"), out sex);
                    if (account == null)
                        return GameError("not logged in");
                    if (account.User != null)
                        return GameError("role exists");
                    if (name.Length == 0)
                        return GameError("empty name");
                    if (sex < 1 || sex > 3)
                        return GameError("bad sex");
                    if (nicknames.Contains(name))
                        return GameError("name exists");
                    nicknames.Add(name);
                    account.User = NewUser(name, sex);
                    Bag(account); // the starting kit: its worn pieces count in the stats from the start
                    return GameReply(new JObject { ["user"] = account.User.DeepClone() });
                }
                case "StaticData.getConf":
                {
                    var tables = new JObject();
                    string dir = Dir("data");
                    if (Directory.Exists(dir))
                        foreach (string file in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                            tables[Path.GetFileNameWithoutExtension(file)] = Path.GetFileName(file) == "world_boss.json" ? BossTable().DeepClone() : JToken.Parse(File.ReadAllText(file));
                    return GameReply(tables);
                }
                default:
                {
                    // Acts that keep state for the run: a method Act_<Controller>_<method>(form, account) in any part of this class.
                    var handler = GetType().GetMethod("Act_" + act.Replace('.', '_'), BindingFlags.NonPublic | BindingFlags.Instance);
                    if (handler != null && Regex.IsMatch(act, @"^\w+\.\w+$"))
                        return (JObject)handler.Invoke(this, new object[] { form, account });
                    return ActFile(act, form);
                }
            }
        }

        /// <summary>The reply from acts/&lt;act&gt;.json, each {field} filled from the form or the current user.</summary>
        JObject ActFile(string act, Dictionary<string, string> form)
        {
            string file = Dir(Path.Combine("acts", act + ".json"));
            if (!Regex.IsMatch(act, @"^\w+\.\w+$") || !File.Exists(file))
                return GameError("no answer for " + act);
            JObject user = current?.User;
            var missing = new List<string>();
            string text = Regex.Replace(File.ReadAllText(file), @"\{(\w+)\}", m =>
            {
                string key = m.Groups[1].Value;
                if (form.ContainsKey(key))
                    return Escape(form[key]);
                JValue value = user?[key] as JValue;
                if (value == null)
                    missing.Add(key);
                return value != null ? Escape(Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture)) : m.Value;
            });
            try
            {
                return GameReply(JToken.Parse(text));
            }
            catch (JsonReaderException e)
            {
                return GameError("bad answer for " + act + (missing.Count > 0 ? ", no value for " + string.Join(",", missing) : ": " + e.Message));
            }
        }

        JObject NewUser(string name, int career)
        {
            int[] s = StartStats[career - 1];
            long today = Now / 86400;
            int regct = 1 + accountsByPuid.Values.Count(a => a.User != null && (long)a.User["joinTime"] / 86400 == today);
            return GrantArtifacts(new JObject
            {
                ["uid"] = (nextUid++).ToString(), ["name"] = name, ["lv"] = StartSetting("HUNTER_START_LEVEL", 1), ["exp"] = 0, ["career"] = career,
                ["hp"] = s[0], ["mp"] = s[1], ["attack"] = s[2], ["armor"] = s[3], ["hit"] = s[4], ["dodge"] = s[5], ["crit"] = s[6], ["uncrit"] = s[7],
                ["skills"] = new JArray(), ["spoints"] = 0.0, ["spoints_ct"] = 0, ["gold"] = StartSetting("HUNTER_START_GOLD", 1000), ["viplv"] = StartSetting("HUNTER_START_VIPLV", 0), ["diamond"] = StartSetting("HUNTER_START_DIAMOND", 100),
                ["likewise"] = 0, ["mount"] = 0, ["eternal"] = 0, ["regct"] = regct, ["credit"] = 0, ["smelting"] = 0,
                ["sociatyId"] = 0, ["sociatyName"] = "", ["contribution"] = StartSetting("HUNTER_START_CONTRIBUTION", 0), ["totalContribution"] = 0, ["sign"] = 0, ["sex"] = career,
                ["teamId"] = 0, ["mailNum"] = StartMails.Length, ["currStage"] = 0, ["newHand"] = 0, ["vipPoint"] = 0, ["joinTime"] = Now,
                ["continueDays"] = 1, ["currTitle"] = 0
            });
        }

        static string Escape(string value)
        {
            string quoted = JsonConvert.ToString(value);
            return quoted.Substring(1, quoted.Length - 2);
        }

        static JObject GameReply(JToken data) =>
            new JObject { ["code"] = 0, ["msg"] = "", ["ct"] = Now, ["data"] = data, ["system"] = null, ["url"] = null };

        static JObject GameError(string msg) =>
            new JObject { ["code"] = 1, ["msg"] = msg, ["ct"] = Now, ["data"] = null, ["system"] = null, ["url"] = null };
    }
}
