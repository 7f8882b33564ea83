// Stand-in for the game server: the arena, friends, the worship ranking and guilds, kept for the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        const int ArenaTimes = 10, ArenaCd = 600, ClearCdCash = 20, OutBreakCash = 10;
        readonly List<string> ladder = new List<string>();
        readonly Dictionary<string, int> worshipped = new Dictionary<string, int>();
        readonly List<JObject> guilds = new List<JObject>();

        /// <summary>The roll of an arena outbreak, 0..1; below 0.1 succeeds.</summary>
        public Func<double> OutbreakRoll = Random.Shared.NextDouble;

        /// <summary>Sets fields of the user of a login name (a player grown elsewhere; seen at the next login).</summary>
        public void SetUser(string name, JObject fields)
        {
            lock (gate)
                accountsByName[name].User.Merge(fields);
        }

        IEnumerable<Account> Players => accountsByPuid.Values.Where(a => a.User != null);

        Account Player(string uid) => Players.FirstOrDefault(a => (string)a.User["uid"] == uid);

        static int Int(JObject o, string key) => (int?)o[key] ?? 0;

        int Power(Account a)
        {
            JObject u = a.User;
            double p = Int(u, "hp") * 0.3 + Int(u, "mp") + Int(u, "attack") * 15 + Int(u, "armor") * 15 + Int(u, "hit") + Int(u, "dodge") * 10 + Int(u, "crit") * 2 + Int(u, "uncrit");
            return (int)(p * (1 + 0.1 * Int(Arena(a), "outBreak")));
        }

        JObject Arena(Account a)
        {
            JToken s;
            if (!a.State.TryGetValue("arena", out s))
                a.State["arena"] = s = new JObject { ["score"] = 0, ["times"] = ArenaTimes, ["cdEnd"] = 0L, ["outBreak"] = 0 };
            return (JObject)s;
        }

        List<string> Ladder()
        {
            foreach (Account a in Players.OrderBy(a => (string)a.User["uid"], StringComparer.Ordinal))
                if (!ladder.Contains((string)a.User["uid"]))
                    ladder.Add((string)a.User["uid"]);
            return ladder;
        }

        JObject Enemy(string uid)
        {
            Account a = Player(uid);
            return new JObject
            {
                ["uid"] = uid, ["name"] = a.User["name"], ["level"] = a.User["lv"], ["totalForce"] = Power(a), ["rank"] = Ladder().IndexOf(uid) + 1,
                ["outbreak"] = Arena(a)["outBreak"], ["sex"] = a.User["sex"], ["viplv"] = a.User["viplv"]
            };
        }

        JObject Act_Arena_main(Dictionary<string, string> form, Account account)
        {
            string me = (string)account.User["uid"];
            int rank = Ladder().IndexOf(me);
            // The five nearest players, those ranked above first.
            var near = ladder.Take(rank).Reverse().Concat(ladder.Skip(rank + 1)).Take(5);
            JObject s = Arena(account);
            return GameReply(new JObject
            {
                ["totalForce"] = Power(account), ["rank"] = rank + 1, ["score"] = s["score"], ["remainBattleTimes"] = s["times"], ["maxBattleTimes"] = ArenaTimes,
                ["outBreak"] = s["outBreak"], ["outBreakCash"] = OutBreakCash, ["clearCdCash"] = ClearCdCash, ["cdtime"] = Math.Max(0, (long)s["cdEnd"] - Now),
                ["list"] = new JArray(near.OrderBy(ladder.IndexOf).Select(Enemy))
            });
        }

        JObject Act_Arena_totalRank(Dictionary<string, string> form, Account account)
        {
            int page;
            int.TryParse(Field(form, "page"), out page);
            if (page < 0 || page > 0 && page * 10 >= Ladder().Count)
                return GameError(page < 0 ? "已经是第一页" : "已经是最后一页");
            return GameReply(new JObject { ["list"] = new JArray(Ladder().Skip(page * 10).Take(10).Select(Enemy)) });
        }

        JObject Act_Arena_battle(Dictionary<string, string> form, Account account)
        {
            JObject s = Arena(account);
            int rank;
            int.TryParse(Field(form, "rank"), out rank);
            string me = (string)account.User["uid"];
            if (rank < 1 || rank > Ladder().Count || ladder[rank - 1] == me)
                return GameError("对手不存在");
            if ((int)s["times"] <= 0)
                return GameError("今日挑战次数已用完");
            if ((long)s["cdEnd"] > Now)
                return GameError("挑战冷却中");
            Account enemy = Player(ladder[rank - 1]);
            bool win = Power(account) >= Power(enemy);
            if (win && rank < ladder.IndexOf(me) + 1)
            {
                ladder[ladder.IndexOf(me)] = ladder[rank - 1];
                ladder[rank - 1] = me;
            }
            s["times"] = (int)s["times"] - 1;
            s["score"] = (int)s["score"] + (win ? 10 : 2);
            account.User["credit"] = Int(account.User, "credit") + (win ? 10 : 2);
            s["cdEnd"] = Now + ArenaCd;
            var units = new JArray(new[] { account, enemy }.Select((a, i) => new JObject
            {
                ["camp"] = i + 1, ["hp"] = a.User["hp"], ["mhp"] = a.User["hp"], ["mp"] = a.User["mp"], ["name"] = a.User["name"], ["type"] = "player",
                ["pid"] = "p_" + a.User["uid"], ["lv"] = a.User["lv"], ["viplv"] = a.User["viplv"], ["sex"] = a.User["sex"], ["sociatyName"] = a.User["sociatyName"]
            }));
            return GameReply(new JObject { ["fightResult"] = new JObject { ["win"] = win ? 1 : 0, ["playerList"] = units, ["rounds"] = new JArray() }, ["user"] = account.User.DeepClone() });
        }

        JObject Act_Arena_buyCd(Dictionary<string, string> form, Account account)
        {
            if (Int(account.User, "diamond") < ClearCdCash)
                return GameError("钻石不足");
            account.User["diamond"] = Int(account.User, "diamond") - ClearCdCash;
            Arena(account)["cdEnd"] = 0L;
            return GameReply(new JObject { ["user"] = account.User.DeepClone() });
        }

        JObject Act_Arena_outBreak(Dictionary<string, string> form, Account account)
        {
            JObject s = Arena(account);
            int cost = OutBreakCash + (int)s["outBreak"] * 20;
            if ((int)s["outBreak"] >= 10)
                return GameError("最多爆发10次");
            if (Int(account.User, "diamond") < cost)
                return GameError("钻石不足");
            account.User["diamond"] = Int(account.User, "diamond") - cost;
            int flag = OutbreakRoll() < 0.1 ? 1 : 0;
            s["outBreak"] = (int)s["outBreak"] + flag;
            return GameReply(new JObject { ["flag"] = flag, ["user"] = account.User.DeepClone() });
        }

        JArray Uids(Account a, string key)
        {
            JToken list;
            if (!a.State.TryGetValue(key, out list))
                a.State[key] = list = new JArray();
            return (JArray)list;
        }

        JObject Friend(string uid)
        {
            Account a = Player(uid);
            return new JObject { ["uid"] = uid, ["name"] = a.User["name"], ["lv"] = a.User["lv"], ["viplv"] = a.User["viplv"], ["sex"] = a.User["sex"], ["power"] = Power(a) };
        }

        JObject Act_User_getFriends(Dictionary<string, string> form, Account account) => GameReply(new JObject
        {
            ["list"] = new JArray(Uids(account, "friends").Select(u => Friend((string)u))), ["applyList"] = new JArray(Uids(account, "applies").Select(u => Friend((string)u)))
        });

        JObject Act_User_apply(Dictionary<string, string> form, Account account)
        {
            string me = (string)account.User["uid"];
            Account target = Player(Field(form, "uid"));
            if (target == null || target == account)
                return GameError("无法添加该玩家");
            if (Uids(account, "friends").Any(u => (string)u == Field(form, "uid")))
                return GameError("已经是好友");
            if (!Uids(target, "applies").Any(u => (string)u == me))
                Uids(target, "applies").Add(me);
            JObject reply = GameReply(new JObject());
            reply["msg"] = "好友申请已发送";
            return reply;
        }

        JObject Act_User_agree(Dictionary<string, string> form, Account account)
        {
            Account other = Player(Field(form, "uid"));
            JToken apply = Uids(account, "applies").FirstOrDefault(u => (string)u == Field(form, "uid"));
            if (other == null || apply == null)
                return GameError("申请不存在");
            apply.Remove();
            Uids(account, "friends").Add(other.User["uid"]);
            Uids(other, "friends").Add(account.User["uid"]);
            return GameReply(new JObject());
        }

        JObject Act_User_refuse(Dictionary<string, string> form, Account account)
        {
            Uids(account, "applies").FirstOrDefault(u => (string)u == Field(form, "uid"))?.Remove();
            return GameReply(new JObject());
        }

        JObject Act_Ranking_main(Dictionary<string, string> form, Account account)
        {
            string type = Field(form, "type");
            Func<Account, int> key = type == "fight" ? Power : type == "likewise" || type == "mount" || type == "eternal" ? a => Int(a.User, type) : a => Int(a.User, type == "godhood" ? "godlv" : "lv");
            var ranked = Players.Where(a => type == "lv" || type == "fight" || key(a) > 0).OrderByDescending(key).ThenBy(a => (string)a.User["uid"], StringComparer.Ordinal).ToList();
            var list = ranked.Select(a => new JObject
            {
                ["uid"] = int.Parse((string)a.User["uid"]), ["name"] = a.User["name"], ["sociatyName"] = a.User["sociatyName"], ["lv"] = a.User["lv"], ["viplv"] = a.User["viplv"],
                ["worship"] = worshipped.GetValueOrDefault((string)a.User["uid"]), ["eternal"] = Int(a.User, "eternal"), ["mount"] = Int(a.User, "mount"),
                ["likewise"] = Int(a.User, "likewise"), ["score"] = Power(a), ["godlv"] = Int(a.User, "godlv"), ["star"] = Int(a.User, "star")
            });
            return GameReply(new JObject { ["list"] = new JArray(list), ["worship"] = WorshipToday(account), ["myrank"] = ranked.IndexOf(account) + 1 });
        }

        JArray WorshipToday(Account a)
        {
            JToken day;
            if (!a.State.TryGetValue("worshipDay", out day) || (long)day != Now / 86400)
            {
                a.State["worshipDay"] = Now / 86400;
                a.State["worship"] = new JArray();
            }
            return Uids(a, "worship");
        }

        JObject Act_Ranking_worShipOpt(Dictionary<string, string> form, Account account)
        {
            JArray today = WorshipToday(account);
            Account target = Player(Field(form, "puid"));
            if (target == null)
                return GameError("玩家不存在");
            if (today.Count >= 10)
                return GameError("今日膜拜次数已用完");
            if (today.Any(u => (string)u == Field(form, "puid")))
                return GameError("今日已膜拜过该玩家");
            today.Add(int.Parse(Field(form, "puid")));
            worshipped[Field(form, "puid")] = worshipped.GetValueOrDefault(Field(form, "puid")) + 1;
            account.User["exp"] = Int(account.User, "exp") + 10 * Int(account.User, "lv");
            return GameReply(new JObject { ["user"] = account.User.DeepClone() });
        }

        JObject Guild(int id) => guilds.FirstOrDefault(g => (int)g["id"] == id);

        static JObject GuildInfo(JObject g)
        {
            var info = (JObject)g.DeepClone();
            info.Remove("members");
            info.Remove("applies");
            info["memberNum"] = ((JArray)g["members"]).Count;
            return info;
        }

        JObject Act_Sociaty_main(Dictionary<string, string> form, Account account) =>
            GameReply(new JObject { ["list"] = new JArray(guilds.Select(GuildInfo)) });

        JObject Act_Sociaty_search(Dictionary<string, string> form, Account account) =>
            GameReply(new JObject { ["list"] = new JArray(guilds.Where(g => ((string)g["name"]).Contains(Field(form, "name"))).Select(GuildInfo)) });

        JObject Act_Sociaty_create(Dictionary<string, string> form, Account account)
        {
            JObject u = account.User;
            string name = Field(form, "name").Trim();
            if (Int(u, "sociatyId") != 0)
                return GameError("已有公会");
            if (name.Length == 0 || name.Length > 7 || guilds.Any(g => (string)g["name"] == name))
                return GameError("公会名称不可用");
            if (Int(u, "lv") < 30 || Int(u, "viplv") < 1 || Int(u, "gold") < 3000000 || Int(u, "diamond") < 500)
                return GameError("条件不满足无法创建");
            var guild = new JObject
            {
                ["id"] = guilds.Count + 1, ["name"] = name, ["level"] = 1, ["leader"] = int.Parse((string)u["uid"]), ["needApply"] = 0, ["notice"] = "",
                ["members"] = new JArray(u["uid"])
            };
            guilds.Add(guild);
            u["gold"] = Int(u, "gold") - 3000000;
            u["diamond"] = Int(u, "diamond") - 500;
            u["sociatyId"] = guild["id"];
            u["sociatyName"] = name;
            return GameReply(new JObject { ["sociatyInfo"] = GuildInfo(guild), ["user"] = u.DeepClone() });
        }

        JObject Act_Sociaty_getSociaty(Dictionary<string, string> form, Account account)
        {
            JObject g = Guild(Int(account.User, "sociatyId"));
            if (g == null)
                return GameError("没有公会");
            return GameReply(new JObject { ["sociatyInfo"] = GuildInfo(g), ["memberInfos"] = new JArray(g["members"].Select(m => Player((string)m).User.DeepClone())) });
        }

        JObject Act_Sociaty_apply(Dictionary<string, string> form, Account account)
        {
            int id;
            int.TryParse(Field(form, "sociatyId"), out id);
            JObject g = Guild(id);
            if (g == null)
                return GameError("公会不存在");
            if (Int(account.User, "sociatyId") != 0)
                return GameError("已有公会");
            JArray applies = (JArray)(g["applies"] ?? (g["applies"] = new JArray()));
            if (!applies.Any(u => (string)u == (string)account.User["uid"]))
                applies.Add(account.User["uid"]);
            return GameReply(new JObject());
        }

        JObject Act_Sociaty_updateNeedApply(Dictionary<string, string> form, Account account)
        {
            JObject g = Guild(Int(account.User, "sociatyId"));
            if (g == null || (int)g["leader"] != int.Parse((string)account.User["uid"]))
                return GameError("只有会长可以设置");
            g["needApply"] = Field(form, "needApply") == "1" ? 1 : 0;
            return GameReply(new JObject { ["needApply"] = g["needApply"] });
        }

        JObject Act_Sociaty_showFight(Dictionary<string, string> form, Account account)
        {
            JObject g = Guild(Int(account.User, "sociatyId"));
            return g == null ? GameError("没有公会") : GameReply(new JObject { ["sence"] = g["level"], ["remainNum"] = 3 });
        }

        JObject Act_ExcShop_main(Dictionary<string, string> form, Account account)
        {
            JObject bought = Daily(account, "excShop");
            var rows = Table("exc_shop");
            return GameReply(new JObject
            {
                ["goodsList"] = new JArray(rows.Select(r => new JObject { ["id"] = r["id"], ["remainNum"] = (int)r["limit_num"] - ((int?)bought?[(string)r["id"]] ?? 0) }))
            });
        }
    }
}
