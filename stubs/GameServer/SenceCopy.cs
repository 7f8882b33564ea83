// Stand-in for the game server: the team dungeon (teams kept for the run, runs per day, fights pushed over the chat channel and their replays, sweeping).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        sealed class SenceTeam
        {
            public int TeamId, Sid, FightVal;
            public string Passwd = "";
            public readonly List<Account> Members = new List<Account>();
        }

        /// <summary>Diamonds a swept run costs, and the item each swept run drops.</summary>
        const int MopupDiamondPerRun = 10, SenceCopyDrop = 30001;
        readonly List<SenceTeam> senceTeams = new List<SenceTeam>();
        readonly Dictionary<string, JObject> replays = new Dictionary<string, JObject>();
        int nextSenceTeamId = 1, nextReplayId = 1;

        SenceTeam SenceTeamOf(Account a) => senceTeams.FirstOrDefault(t => t.Members.Contains(a));

        /// <summary>Runs of each dungeon today, kept per account and day.</summary>
        JObject SenceRuns(Account account)
        {
            string key = "senceCopy" + Now / 86400;
            if (!account.State.ContainsKey(key))
                account.State[key] = new JObject();
            return (JObject)account.State[key];
        }

        int RunsLeft(Account account, JObject config) => (int)config["limit_time"] - ((int?)SenceRuns(account)[config["sid"].ToString()] ?? 0);

        /// <summary>Runs a sweep takes: those left today in every dungeon open at the player's level.</summary>
        int SweepRuns(Account account) =>
            Table("sence_copy").Cast<JObject>().Where(c => (int)account.User["lv"] >= (int)c["limit_level"]).Sum(c => System.Math.Max(0, RunsLeft(account, c)));

        JArray SenceMembers(SenceTeam t) => new JArray(t.Members.Select(a => new JObject
        {
            ["name"] = a.User["name"], ["power"] = Power(a.User), ["isCaptain"] = a == t.Members[0]
        }));

        JObject SenceMain(Account account)
        {
            SenceTeam team = SenceTeamOf(account);
            JObject runs = SenceRuns(account);
            return new JObject
            {
                ["list"] = new JArray(Table("sence_copy").Select(c => new JObject { ["sid"] = c["sid"], ["count"] = (int?)runs[c["sid"].ToString()] ?? 0 })),
                ["memberList"] = team == null ? JValue.CreateNull() : SenceMembers(team), ["sid"] = team?.Sid ?? 0,
                ["mopupDiamond"] = MopupDiamondPerRun * SweepRuns(account)
            };
        }

        /// <summary>Tells the other members how many the team has now.</summary>
        void SenceTeamChanged(SenceTeam team, Account except)
        {
            int full = (int)Row("sence_copy", "sid", team.Sid)["player_num"];
            foreach (Account a in team.Members.Where(a => a != except))
                Push((string)a.User["uid"], new JObject { ["type"] = "senceCopyJoin", ["num"] = team.Members.Count, ["isFull"] = team.Members.Count >= full, ["isLeader"] = a == team.Members[0] });
        }

        string CanEnter(Account account, JObject config)
        {
            if (config == null)
                return "副本不存在";
            if ((int)account.User["lv"] < (int)config["limit_level"])
                return "等级不足";
            if (RunsLeft(account, config) < 1)
                return "今日次数已用完";
            return SenceTeamOf(account) != null ? "已在队伍中" : null;
        }

        JObject Act_SenceCopy_main(Dictionary<string, string> form, Account account) =>
            account?.User == null ? GameError("not logged in") : GameReply(SenceMain(account));

        JObject Act_SenceCopy_getTeamList(Dictionary<string, string> form, Account account)
        {
            var list = new JArray(senceTeams.Where(t => t.Sid.ToString() == Field(form, "sid")).Select(t => new JObject
            {
                ["teamId"] = t.TeamId, ["fightVal"] = t.FightVal, ["memberNum"] = t.Members.Count, ["teamLeaderName"] = t.Members[0].User["name"], ["isLock"] = t.Passwd != ""
            }));
            return GameReply(new JObject { ["teamList"] = list });
        }

        JObject Act_SenceCopy_create(Dictionary<string, string> form, Account account)
        {
            int.TryParse(Field(form, "senceId"), out int sid);
            string error = CanEnter(account, Row("sence_copy", "sid", sid));
            if (error != null)
                return GameError(error);
            int.TryParse(Field(form, "fightVal"), out int power);
            var team = new SenceTeam { TeamId = nextSenceTeamId++, Sid = sid, FightVal = power, Passwd = Field(form, "passwd") ?? "" };
            team.Members.Add(account);
            senceTeams.Add(team);
            return GameReply(SenceMain(account));
        }

        JObject Act_SenceCopy_join(Dictionary<string, string> form, Account account)
        {
            SenceTeam team = senceTeams.FirstOrDefault(t => t.TeamId.ToString() == Field(form, "teamId"));
            if (team == null)
                return GameError("队伍不存在");
            JObject config = Row("sence_copy", "sid", team.Sid);
            string error = CanEnter(account, config);
            if (error != null)
                return GameError(error);
            if (team.Members.Count >= (int)config["player_num"])
                return GameError("队伍已满");
            if (team.Passwd != "" && team.Passwd != Field(form, "passwd"))
                return GameError("密码错误");
            if (Power(account.User) < team.FightVal)
                return GameError("战力不足");
            team.Members.Add(account);
            SenceTeamChanged(team, account);
            return GameReply(new JObject { ["memberList"] = SenceMembers(team) });
        }

        /// <summary>Invites every other player: a notice (the chat message form) over the chat channel.</summary>
        JObject Act_SenceCopy_teamCall(Dictionary<string, string> form, Account account)
        {
            SenceTeam team = SenceTeamOf(account);
            if (team == null)
                return GameError("不在队伍中");
            string text = new JObject
            {
                ["UName"] = account.User["name"], ["SocietyName"] = account.User["sociatyName"], ["Content"] = "邀请你加入副本空间" + Row("sence_copy", "sid", team.Sid)["name"] + "的队伍"
            }.ToString(Newtonsoft.Json.Formatting.None);
            foreach (Account other in accountsByPuid.Values.Where(a => a.User != null && !team.Members.Contains(a)))
                Push((string)other.User["uid"], new JObject { ["type"] = "chat", ["channel"] = "world", ["msg"] = text });
            return GameReply(new JObject());
        }

        JObject Act_SenceCopy_quit(Dictionary<string, string> form, Account account)
        {
            SenceTeam team = SenceTeamOf(account);
            if (team == null)
                return GameError("不在队伍中");
            team.Members.Remove(account);
            if (team.Members.Count == 0)
                senceTeams.Remove(team);
            else
                SenceTeamChanged(team, null);
            return GameReply(new JObject());
        }

        /// <summary>
        /// The leader starts: the team meets the dungeon's monsters in order, winning while its power reaches the dungeon's;
        /// each member gets each fight as a push (isContinue while more follow), and a cleared dungeon gives each its exp and gold.
        /// </summary>
        JObject Act_SenceCopy_fight(Dictionary<string, string> form, Account account)
        {
            SenceTeam team = SenceTeamOf(account);
            if (team == null || team.Members[0] != account)
                return GameError("only the leader starts");
            JObject config = Row("sence_copy", "sid", team.Sid);
            bool win = team.Members.Sum(a => Power(a.User)) >= (int)config["power"];
            string[] npcs = ((string)config["monster_id"]).Split(';', System.StringSplitOptions.RemoveEmptyEntries);
            int last = win ? npcs.Length - 1 : 0;
            senceTeams.Remove(team);
            foreach (Account a in team.Members)
            {
                JObject runs = SenceRuns(a);
                runs[team.Sid.ToString()] = ((int?)runs[team.Sid.ToString()] ?? 0) + 1;
                for (int i = 0; i <= last; i++)
                {
                    JObject npc = Row("npc", "npc_id", int.Parse(npcs[i]));
                    JObject log = Fight(win ? "tower_win" : "tower_lose", a, new Dictionary<string, string>
                    {
                        ["npcName"] = (string)npc["name"], ["npcHp"] = npc["hp"].ToString(), ["npcLv"] = npc["lv"].ToString(), ["npcModel"] = (string)npc["model"],
                        ["half"] = ((int)npc["hp"] / 2).ToString(), ["exp"] = "0", ["gold"] = "0"
                    });
                    log["senceName"] = config["name"];
                    string fid = "sc" + nextReplayId++;
                    replays[fid] = log;
                    Push((string)a.User["uid"], new JObject { ["type"] = "senceCopyFight", ["fightId"] = fid, ["isContinue"] = i < last });
                }
                if (win)
                    AddAward(a.User, (int)config["rew_exp"], (int)config["rew_gold"], 0);
            }
            return GameReply(new JObject());
        }

        JObject Act_Fight_replay(Dictionary<string, string> form, Account account)
        {
            JObject log = replays.GetValueOrDefault(Field(form, "fid") ?? "");
            return log == null ? GameError("no such fight") : GameReply(new JObject { ["fightResult"] = log });
        }

        /// <summary>Sweeps every run left in the dungeons open at the player's level for diamonds: their exp, gold and drops.</summary>
        JObject Act_SenceCopy_mopup(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject user = account.User;
            var open = Table("sence_copy").Cast<JObject>().Where(c => (int)user["lv"] >= (int)c["limit_level"] && RunsLeft(account, c) > 0).ToList();
            int runs = open.Sum(c => RunsLeft(account, c)), cost = MopupDiamondPerRun * runs;
            if (runs == 0)
                return GameError("今日次数已用完");
            if ((int)user["diamond"] < cost)
                return GameError("钻石不足");
            user["diamond"] = (int)user["diamond"] - cost;
            int exp = open.Sum(c => (int)c["rew_exp"] * RunsLeft(account, c)), gold = open.Sum(c => (int)c["rew_gold"] * RunsLeft(account, c));
            foreach (JObject c in open)
                SenceRuns(account)[c["sid"].ToString()] = c["limit_time"];
            AddAward(user, exp, gold, 0);
            var items = new JArray(new JObject { ["itemId"] = SenceCopyDrop, ["num"] = runs });
            return GameReply(new JObject
            {
                ["award"] = new JObject { ["exp"] = exp, ["gold"] = gold, ["items"] = items.DeepClone() }, ["packageChange"] = AddItems(account, items)
            });
        }
    }
}
