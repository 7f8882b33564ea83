// Stand-in for the game server: the adventure acts (tower floors and their ranks, VIP stages and their cleared runs per day).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        /// <summary>Best damage per player name on each tower floor, for every account of the run.</summary>
        readonly Dictionary<int, Dictionary<string, int>> towerDamage = new Dictionary<int, Dictionary<string, int>>();

        /// <summary>A new character's level, VIP level, gold, diamonds or guild contribution from a setting (so a run can reach the adventure screen, found a guild or spend in its shop), else the default.</summary>
        static int StartSetting(string name, int value) => int.TryParse(Environment.GetEnvironmentVariable(name), out int set) && set > 0 ? set : value;

        int CurTower(Account account) => (int?)account.State.GetValueOrDefault("tower") ?? 1;

        JArray TowerRanks(int floor)
        {
            var ranks = towerDamage.GetValueOrDefault(floor) ?? new Dictionary<string, int>();
            return new JArray(ranks.OrderByDescending(p => p.Value).Take(3).Select((p, i) => new JObject { ["rank"] = i + 1, ["damage"] = p.Value, ["name"] = p.Key }));
        }

        JObject Act_Tower_main(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            int floor;
            if (!int.TryParse(Field(form, "towerId"), out floor))
                floor = CurTower(account);
            return GameReply(new JObject { ["currTowerId"] = CurTower(account), ["list"] = TowerRanks(floor) });
        }

        /// <summary>The current floor: the player's damage (its attack) wins when it reaches the floor's damage_desc; a win awards the floor and moves up.</summary>
        JObject Act_Tower_fight(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            int floor = CurTower(account);
            JObject config = Row("tower", "id", floor);
            JObject user = account.User;
            if ((int)user["lv"] < (int)config["level"])
                return GameError("level not enough");
            int damage = (int)user["attack"];
            bool win = damage >= (int)config["damage_desc"];
            var ranks = towerDamage.GetValueOrDefault(floor) ?? (towerDamage[floor] = new Dictionary<string, int>());
            ranks[(string)user["name"]] = Math.Max(damage, ranks.GetValueOrDefault((string)user["name"]));
            JObject npc = Row("npc", "npc_id", (int)config["npc_id"]);
            var values = new Dictionary<string, string>
            {
                ["npcName"] = (string)npc["name"], ["npcHp"] = npc["hp"].ToString(), ["npcLv"] = npc["lv"].ToString(), ["npcModel"] = (string)npc["model"],
                ["half"] = ((int)npc["hp"] / 2).ToString(), ["exp"] = win ? config["exp"].ToString() : "0", ["gold"] = win ? config["gold"].ToString() : "0"
            };
            JObject log = Fight(win ? "tower_win" : "tower_lose", account, values);
            if (win && (int)config["next_id"] > 0)
                account.State["tower"] = (int)config["next_id"];
            return GameReply(new JObject { ["damage"] = damage, ["fightResult"] = log, ["list"] = TowerRanks(floor) });
        }

        /// <summary>Runs of each VIP stage today, kept per account and day.</summary>
        JObject VipRuns(Account account)
        {
            string key = "vipSence" + Now / 86400;
            if (!account.State.ContainsKey(key))
                account.State[key] = new JObject();
            return (JObject)account.State[key];
        }

        JObject Act_Fight_showVipSence(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject runs = VipRuns(account);
            return GameReply(new JObject
            {
                ["senceCount"] = new JArray(Table("vip_sence").Select(r => new JObject { ["sid"] = r["sid"], ["count"] = (int?)runs[r["sid"].ToString()] ?? 0 }))
            });
        }

        /// <summary>Won when the player's power reaches the stage's; only a won run counts toward the day's limit, as the client counts.</summary>
        JObject Act_Fight_fightVipSence(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            int sid;
            int.TryParse(Field(form, "sid"), out sid);
            JObject stage = Row("vip_sence", "sid", sid);
            JObject runs = VipRuns(account);
            if (stage == null)
                return GameError("no such stage");
            if ((int?)runs[sid.ToString()] >= (int)stage["limit_num"])
                return GameError("no runs left today");
            if ((int)account.User["viplv"] < (int)stage["vip_lv"])
                return GameError("vip level too low");
            bool win = Power(account.User) >= (int)stage["power"];
            if (win)
                runs[sid.ToString()] = ((int?)runs[sid.ToString()] ?? 0) + 1;
            JObject npc = Row("npc", "npc_id", int.Parse((string)stage["npc_id"]));
            return GameReply(Fight(win ? "tower_win" : "tower_lose", account, new Dictionary<string, string>
            {
                ["npcName"] = (string)npc["name"], ["npcHp"] = npc["hp"].ToString(), ["npcLv"] = npc["lv"].ToString(), ["npcModel"] = (string)npc["model"],
                ["half"] = ((int)npc["hp"] / 2).ToString(), ["exp"] = win ? npc["exp"].ToString() : "0", ["gold"] = win ? npc["gold"].ToString() : "0"
            }));
        }
    }
}
