// Stand-in for the game server: the abattoir (three-player teams, matching, score ranking) and its pushes over the chat channel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        sealed class AbattoirTeam
        {
            public int TeamId, FightVal;
            public string Passwd = "";
            public readonly List<Account> Members = new List<Account>();
            public Timer Match;
        }

        /// <summary>The season's reward items.</summary>
        static readonly string[] AbattoirAwards = { "32001_1", "32002_5", "30001_20" };
        const int AbattoirWin = 30, AbattoirLoss = 20, MatchSeconds = 3;
        readonly List<AbattoirTeam> abattoirTeams = new List<AbattoirTeam>();
        int nextTeamId = 1;

        static int Power(JObject u) => (int)((int)u["hp"] * 0.3f + (int)u["mp"] + (int)u["attack"] * 15 + (int)u["armor"] * 15
            + (int)u["hit"] + (int)u["dodge"] * 10 + (int)u["crit"] * 2 + (int)u["uncrit"]);

        static int Score(Account a) => (int)(a.State.TryGetValue("abattoirScore", out JToken s) ? s : 0);

        int Rank(Account a) => 1 + accountsByPuid.Values.Count(o => o.User != null && Score(o) > Score(a));

        AbattoirTeam TeamOf(Account a) => abattoirTeams.FirstOrDefault(t => t.Members.Contains(a));

        JObject Member(Account a) => new JObject
        {
            ["uid"] = int.Parse((string)a.User["uid"]), ["name"] = a.User["name"], ["lv"] = a.User["lv"], ["viplv"] = a.User["viplv"],
            ["rank"] = Rank(a), ["score"] = Score(a), ["fightVal"] = Power(a.User)
        };

        JObject TeamData(AbattoirTeam t) => new JObject
        {
            ["teamId"] = t.TeamId, ["leaderId"] = int.Parse((string)t.Members[0].User["uid"]), ["memberList"] = new JArray(t.Members.Select(Member))
        };

        JObject TeamReply(AbattoirTeam t) => GameReply(TeamData(t));

        /// <summary>After a join, quit or kick: the team as it is now to its members other than the one who acted (who has the reply).</summary>
        void TeamChanged(AbattoirTeam team, Account actor)
        {
            foreach (Account a in team.Members.Where(a => a != actor))
                Push((string)a.User["uid"], new JObject { ["type"] = "abattoirTeam", ["team"] = TeamData(team) });
        }

        JObject Act_Abattoir_getTeamList(Dictionary<string, string> form, Account account)
        {
            var list = new JArray(abattoirTeams.Select(t => new JObject
            {
                ["teamId"] = t.TeamId, ["fightVal"] = t.FightVal, ["memberNum"] = t.Members.Count, ["teamLeaderName"] = t.Members[0].User["name"], ["isLock"] = t.Passwd != ""
            }));
            return GameReply(new JObject { ["teamList"] = list, ["currentScore"] = Score(account), ["awardItem"] = new JArray(AbattoirAwards) });
        }

        JObject Act_Abattoir_create(Dictionary<string, string> form, Account account)
        {
            if (TeamOf(account) != null)
                return GameError("已在队伍中");
            int.TryParse(Field(form, "fightVal"), out int power);
            var team = new AbattoirTeam { TeamId = nextTeamId++, FightVal = power, Passwd = Field(form, "passwd") };
            team.Members.Add(account);
            abattoirTeams.Add(team);
            return TeamReply(team);
        }

        JObject JoinTeam(AbattoirTeam team, Account account, string passwd)
        {
            if (team == null)
                return GameError("队伍不存在");
            if (TeamOf(account) != null)
                return GameError("已在队伍中");
            if (team.Members.Count >= 3)
                return GameError("队伍已满");
            if (team.Passwd != "" && team.Passwd != passwd)
                return GameError("密码错误");
            if (Power(account.User) < team.FightVal)
                return GameError("战力不足");
            team.Members.Add(account);
            TeamChanged(team, account);
            return TeamReply(team);
        }

        JObject Act_Abattoir_join(Dictionary<string, string> form, Account account) =>
            JoinTeam(abattoirTeams.FirstOrDefault(t => t.TeamId.ToString() == Field(form, "teamId")), account, Field(form, "passwd"));

        JObject Act_Abattoir_quickJoin(Dictionary<string, string> form, Account account)
        {
            AbattoirTeam team = abattoirTeams.FirstOrDefault(t => t.Passwd == "" && t.Members.Count < 3 && t.Match == null && Power(account.User) >= t.FightVal);
            return team == null ? GameError("没有可加入的队伍") : JoinTeam(team, account, "");
        }

        JObject Act_Abattoir_quit(Dictionary<string, string> form, Account account)
        {
            AbattoirTeam team = TeamOf(account);
            if (team == null)
                return GameError("不在队伍中");
            team.Members.Remove(account);
            if (team.Members.Count == 0)
            {
                team.Match?.Dispose();
                abattoirTeams.Remove(team);
            }
            else
                TeamChanged(team, account);
            return GameReply(new JObject());
        }

        JObject Act_Abattoir_kick(Dictionary<string, string> form, Account account)
        {
            AbattoirTeam team = TeamOf(account);
            if (team == null || team.Members[0] != account)
                return GameError("only the leader kicks");
            Account kicked = team.Members.FirstOrDefault(a => (string)a.User["uid"] == Field(form, "uid") && a != account);
            if (kicked == null)
                return GameError("no such member");
            team.Members.Remove(kicked);
            Push((string)kicked.User["uid"], new JObject { ["type"] = "abattoirTeam", ["team"] = JValue.CreateNull() });
            TeamChanged(team, account);
            return TeamReply(team);
        }

        /// <summary>type 0: the guild's members, 1: the player's friends (State "friends", their uids); each gets an invitation push.</summary>
        JObject Act_Abattoir_teamCall(Dictionary<string, string> form, Account account)
        {
            AbattoirTeam team = TeamOf(account);
            if (team == null)
                return GameError("不在队伍中");
            var friends = account.State.TryGetValue("friends", out JToken f) ? f.Select(x => (string)x).ToList() : new List<string>();
            int guild = (int)account.User["sociatyId"];
            foreach (Account other in accountsByPuid.Values.Where(a => a != account && a.User != null && !team.Members.Contains(a)))
                if (Field(form, "type") == "1" ? friends.Contains((string)other.User["uid"]) : guild != 0 && (int)other.User["sociatyId"] == guild)
                    Push((string)other.User["uid"], new JObject { ["type"] = "abattoirInvite", ["teamId"] = team.TeamId, ["content"] = account.User["name"] + "邀请你加入斗兽场队伍" });
            return GameReply(new JObject());
        }

        /// <summary>Every member gets the match push; after MatchSeconds the team meets another matching team, or a challenger team by score; the stronger team wins.</summary>
        JObject Act_Abattoir_startMatch(Dictionary<string, string> form, Account account)
        {
            AbattoirTeam team = TeamOf(account);
            if (team == null || team.Members[0] != account)
                return GameError("only the leader starts");
            if (team.Match != null)
                return GameError("already matching");
            foreach (Account a in team.Members)
                Push((string)a.User["uid"], new JObject { ["type"] = "abattoirMatch" });
            team.Match = new Timer(_ => { lock (gate) Fight(team); }, null, MatchSeconds * 1000, Timeout.Infinite);
            return GameReply(new JObject());
        }

        JObject Act_Abattoir_cancelMatch(Dictionary<string, string> form, Account account)
        {
            AbattoirTeam team = TeamOf(account);
            if (team == null || team.Members[0] != account)
                return GameError("only the leader cancels");
            team.Match?.Dispose();
            team.Match = null;
            return GameReply(new JObject());
        }

        static JObject Unit(JObject u, int camp) => new JObject
        {
            ["camp"] = camp, ["name"] = u["name"], ["type"] = "player", ["pid"] = u["uid"], ["lv"] = u["lv"], ["viplv"] = u["viplv"],
            ["sex"] = u["sex"], ["sociatyName"] = u["sociatyName"], ["hp"] = u["hp"], ["mhp"] = u["hp"], ["mp"] = u["mp"], ["icon"] = ""
        };

        void Fight(AbattoirTeam team)
        {
            if (team.Match == null || !abattoirTeams.Contains(team))
                return;
            team.Match.Dispose();
            team.Match = null;
            AbattoirTeam other = abattoirTeams.FirstOrDefault(t => t != team && t.Match != null);
            List<JObject> theirs;
            if (other != null)
            {
                other.Match.Dispose();
                other.Match = null;
                theirs = other.Members.Select(a => a.User).ToList();
            }
            else
                theirs = Challengers(team);
            int ours = team.Members.Sum(a => Power(a.User)), their = theirs.Sum(Power);
            var fighters = other == null ? team.Members.ToList() : team.Members.Concat(other.Members).ToList();
            var before = fighters.ToDictionary(a => a, Rank);
            Result(team, theirs.Select(u => Unit(u, 2)), ours >= their);
            if (other != null)
                Result(other, team.Members.Select(a => Unit(a.User, 2)), their > ours);
            // Ranks are taken once every fighter's score has changed.
            foreach (Account a in fighters)
            {
                a.State["abattoirResult"]["rank"] = Rank(a);
                a.State["abattoirResult"]["rankChange"] = before[a] - Rank(a);
            }
            // The members' rows (and the player's own row in the ranking) show the new scores and ranks.
            foreach (AbattoirTeam t in new[] { team, other }.Where(t => t != null))
                TeamChanged(t, null);
        }

        /// <summary>A challenger team (data/abattoir_opponent.json) for a team no other team meets: the last row whose score the team's mean score reaches.</summary>
        static List<JObject> Challengers(AbattoirTeam team)
        {
            double score = team.Members.Average(Score);
            return Table("abattoir_opponent").Last(r => (int)r["score"] <= score)["members"].Cast<JObject>().ToList();
        }

        /// <summary>Each member sees their own camp as 1; the result waits for Abattoir.fightOver.</summary>
        void Result(AbattoirTeam team, IEnumerable<JObject> enemies, bool win)
        {
            var units = new JArray(team.Members.Select(a => Unit(a.User, 1)).Concat(enemies));
            foreach (Account a in team.Members)
            {
                int score = Score(a), change = win ? AbattoirWin : -Math.Min(score, AbattoirLoss);
                a.State["abattoirScore"] = score + change;
                a.State["abattoirResult"] = new JObject { ["isWin"] = win, ["point"] = score + change, ["pointChange"] = change };
                Push((string)a.User["uid"], new JObject { ["type"] = "abattoirFight", ["units"] = units });
            }
        }

        JObject Act_Abattoir_fightOver(Dictionary<string, string> form, Account account)
        {
            if (!account.State.TryGetValue("abattoirResult", out JToken result))
                return GameError("no fight");
            account.State.Remove("abattoirResult");
            return GameReply(result);
        }

        JObject Act_Abattoir_getRankList(Dictionary<string, string> form, Account account)
        {
            int.TryParse(Field(form, "start"), out int start);
            int.TryParse(Field(form, "end"), out int end);
            var rows = accountsByPuid.Values.Where(a => a.User != null).OrderByDescending(Score).ThenBy(a => (string)a.User["uid"])
                .Skip(Math.Max(0, start - 1)).Take(Math.Max(0, end - start + 1)).Select(Member);
            return GameReply(new JObject { ["list"] = new JArray(rows) });
        }
    }
}
