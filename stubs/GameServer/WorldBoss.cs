// Stand-in for the game server: the world boss (its hp and damage ranks shared by the run's players, boosts) and the daily quiz.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        const int BossInspireCoin = 200, BossInspireMax = 5, QuizTotal = 5, QuizPerSec = 20, QuizShowSec = 5, QuizRightScore = 10;

        static (string setting, JArray table) bossTable;

        /// <summary>data/world_boss.json; with HUNTER_BOSS_START = n, boss 1's half hour starts n seconds after the first look at that setting.</summary>
        static JArray BossTable()
        {
            string setting = Environment.GetEnvironmentVariable("HUNTER_BOSS_START");
            lock (tables)
                if (bossTable.table == null || bossTable.setting != setting)
                {
                    JArray table = JArray.Parse(File.ReadAllText(Dir(Path.Combine("data", "world_boss.json"))));
                    if (int.TryParse(setting, out int from))
                    {
                        DateTime start = DateTime.Now.AddSeconds(from);
                        table[0]["start_time"] = start.ToString("HH:mm:ss");
                        table[0]["end_time"] = start.AddMinutes(30).ToString("HH:mm:ss");
                    }
                    bossTable = (setting, table);
                }
            return bossTable.table;
        }

        static DateTime BossTime(JToken row, string key) => DateTime.Today + TimeSpan.Parse((string)row[key]);

        static bool BossOpen(JToken row) => BossTime(row, "start_time") < DateTime.Now && DateTime.Now < BossTime(row, "end_time");

        /// <summary>The boss whose hours hold now, else the next one to start (today, else tomorrow's first).</summary>
        static JToken CurBoss()
        {
            var rows = BossTable().OrderBy(r => (string)r["start_time"], StringComparer.Ordinal).ToList();
            return rows.FirstOrDefault(BossOpen) ?? rows.FirstOrDefault(r => BossTime(r, "start_time") > DateTime.Now) ?? rows[0];
        }

        /// <summary>Today's fight with one boss: hp left and damage by player name.</summary>
        readonly Dictionary<string, JObject> bossFights = new Dictionary<string, JObject>();

        JObject BossFight(JToken boss)
        {
            string key = DateTime.Today.ToString("yyyyMMdd") + "_" + boss["id"];
            if (!bossFights.TryGetValue(key, out JObject fight))
                bossFights[key] = fight = new JObject { ["key"] = key, ["hp"] = Row("npc", "npc_id", (int)boss["npc_id"])["hp"], ["damage"] = new JObject() };
            return fight;
        }

        static int BossInspires(Account account, JObject fight) => (int?)account.State.GetValueOrDefault("bossInspire" + fight["key"]) ?? 0;

        JObject BossReply(Account account)
        {
            JToken boss = CurBoss();
            JObject fight = BossFight(boss);
            var ranks = ((JObject)fight["damage"]).Properties().OrderByDescending(p => (int)p.Value).ToList();
            string name = (string)account.User["name"];
            int rank = ranks.FindIndex(p => p.Name == name) + 1;
            var rows = BossTable().OrderBy(r => (string)r["start_time"], StringComparer.Ordinal).ToList();
            return new JObject
            {
                ["damage"] = (int?)fight["damage"][name] ?? 0, ["rank"] = rank, ["inspire_succ_count"] = BossInspires(account, fight),
                ["inspire_type"] = 1, ["inspire_coin"] = BossInspireCoin,
                ["list"] = new JArray(ranks.Take(5).Select((p, i) => new JObject { ["rank"] = i + 1, ["damage"] = p.Value, ["name"] = p.Name })),
                ["worldBoss"] = new JObject { ["bossId"] = boss["id"], ["hp"] = fight["hp"], ["npc_id"] = boss["npc_id"] },
                ["nextBossId"] = rows[(rows.IndexOf(boss) + 1) % rows.Count]["id"]
            };
        }

        JObject Act_WorldBoss_main(Dictionary<string, string> form, Account account) =>
            account?.User == null ? GameError("not logged in") : GameReply(BossReply(account));

        /// <summary>Hits the open boss for the player's attack, 10% more per boost; the award is the damage in exp and gold.</summary>
        JObject Act_WorldBoss_fight(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JToken boss = CurBoss();
            JObject fight = BossFight(boss);
            if (!BossOpen(boss))
                return GameError("world boss not open");
            int hp = (int)fight["hp"];
            if (hp <= 0)
                return GameError("world boss killed");
            JObject user = account.User;
            int damage = Math.Min(hp, (int)user["attack"] * (10 + BossInspires(account, fight)) / 10);
            fight["hp"] = hp - damage;
            string name = (string)user["name"];
            fight["damage"][name] = ((int?)fight["damage"][name] ?? 0) + damage;
            JObject npc = Row("npc", "npc_id", (int)boss["npc_id"]);
            JObject log = Fight("world_boss", account, new Dictionary<string, string>
            {
                ["win"] = damage == hp ? "1" : "0", ["npcName"] = (string)npc["name"], ["npcHp"] = hp.ToString(), ["npcLv"] = npc["lv"].ToString(),
                ["npcModel"] = (string)npc["model"], ["half"] = damage.ToString(), ["exp"] = damage.ToString(), ["gold"] = damage.ToString()
            });
            return GameReply(log);
        }

        /// <summary>A boost costs inspire_coin gold and adds one success, up to BossInspireMax; at the top it fails and costs nothing.</summary>
        JObject Act_WorldBoss_inspire(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject fight = BossFight(CurBoss());
            int count = BossInspires(account, fight);
            if (count < BossInspireMax)
            {
                if ((long)account.User["gold"] < BossInspireCoin)
                    return GameError("gold not enough");
                account.User["gold"] = (long)account.User["gold"] - BossInspireCoin;
                account.State["bossInspire" + fight["key"]] = count + 1;
            }
            return GameReply(BossReply(account));
        }

        /// <summary>The account's quiz: it starts HUNTER_QUIZ_START seconds (default 60) after the account's first start of the game.</summary>
        JObject Quiz(Account account)
        {
            if (!account.State.ContainsKey("quiz"))
                account.State["quiz"] = new JObject
                {
                    ["st"] = Now + (int.TryParse(Environment.GetEnvironmentVariable("HUNTER_QUIZ_START"), out int lead) ? lead : 60),
                    ["signUp"] = false, ["score"] = 0, ["answers"] = new JObject()
                };
            return (JObject)account.State["quiz"];
        }

        JObject QuizVO(Account account)
        {
            JObject quiz = Quiz(account);
            var players = accountsByName.Values.Where(a => a.User != null && a.State.ContainsKey("quiz") && (bool)a.State["quiz"]["signUp"])
                .OrderByDescending(a => (int)a.State["quiz"]["score"]).ToList();
            return new JObject
            {
                ["st"] = quiz["st"], ["et"] = (long)quiz["st"] + QuizTotal * (QuizPerSec + QuizShowSec), ["total"] = QuizTotal, ["showSec"] = QuizShowSec,
                ["per_questeon_sec"] = QuizPerSec, ["signUp"] = quiz["signUp"], ["rewards"] = new JArray(),
                ["rankList"] = new JArray(players.Take(10).Select((a, i) => new JObject
                {
                    ["uid"] = (int)a.User["uid"], ["name"] = a.User["name"], ["rank"] = i + 1, ["score"] = a.State["quiz"]["score"]
                })),
                ["rank"] = players.IndexOf(account) + 1, ["score"] = quiz["score"]
            };
        }

        /// <summary>The question open now (1..total), or an error naming why there is none.</summary>
        JObject QuizSeq(Account account, out int seq)
        {
            seq = 0;
            if (account?.User == null)
                return GameError("not logged in");
            JObject quiz = Quiz(account);
            long from = Now - (long)quiz["st"];
            if (from < 0)
                return GameError("quiz not open yet");
            if (from >= QuizTotal * (QuizPerSec + QuizShowSec))
                return GameError("quiz is over");
            if (!(bool)quiz["signUp"])
                return GameError("not signed up");
            seq = (int)(from / (QuizPerSec + QuizShowSec)) + 1;
            return null;
        }

        JObject Act_Questions_main(Dictionary<string, string> form, Account account) =>
            account?.User == null ? GameError("not logged in") : GameReply(QuizVO(account));

        JObject Act_Questions_signUp(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject quiz = Quiz(account);
            if (Now >= (long)quiz["st"])
                return GameError("quiz already started");
            quiz["signUp"] = true;
            return GameReply(QuizVO(account));
        }

        /// <summary>The open question: its sid (question table rows in turn) and its four answer numbers in the order shown (answer 1 is right).</summary>
        JObject Act_Questions_getCurrQuestion(Dictionary<string, string> form, Account account)
        {
            JObject error = QuizSeq(account, out int seq);
            if (error != null)
                return error;
            JArray questions = Table("question");
            return GameReply(new JObject
            {
                ["seq"] = seq, ["sid"] = questions[(seq - 1) % questions.Count]["sid"],
                ["answers"] = new JArray(Enumerable.Range(0, 4).Select(k => (k + seq) % 4 + 1)), ["score"] = Quiz(account)["score"]
            });
        }

        /// <summary>Form seq, index (an answer number): once per question, within its time; a right one adds QuizRightScore.</summary>
        JObject Act_Questions_answer(Dictionary<string, string> form, Account account)
        {
            JObject error = QuizSeq(account, out int seq);
            if (error != null)
                return error;
            JObject quiz = Quiz(account);
            if (Field(form, "seq") != seq.ToString() || Now - (long)quiz["st"] - (seq - 1) * (QuizPerSec + QuizShowSec) >= QuizPerSec)
                return GameError("time is up");
            if (quiz["answers"][seq.ToString()] != null)
                return GameError("already answered");
            int index;
            int.TryParse(Field(form, "index"), out index);
            int add = index == 1 ? QuizRightScore : 0;
            quiz["answers"][seq.ToString()] = index;
            quiz["score"] = (int)quiz["score"] + add;
            return GameReply(new JObject { ["seq"] = seq, ["index"] = index, ["right"] = index == 1, ["addScore"] = add, ["score"] = quiz["score"] });
        }
    }
}
