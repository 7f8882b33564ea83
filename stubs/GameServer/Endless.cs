// Stand-in for the game server: the endless challenge (UnlimitedBoss.*), floors from data/endless.json, the player's floor per account.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        const int EndlessResetsPerDay = 1;

        static int EndlessState(Account account, string key, int value) => (int?)account.State.GetValueOrDefault(key) ?? value;

        /// <summary>The floor to fight (past the last when all are cleared), the best floor cleared, and the resets left today.</summary>
        static JObject EndlessVO(Account account) => new JObject
        {
            ["currId"] = EndlessState(account, "endless", 1), ["maxId"] = EndlessState(account, "endlessMax", 0),
            ["resetNum"] = EndlessResetsPerDay - EndlessState(account, "endlessReset" + Now / 86400, 0)
        };

        JObject Act_UnlimitedBoss_main(Dictionary<string, string> form, Account account) =>
            account?.User == null ? GameError("not logged in") : GameReply(EndlessVO(account));

        /// <summary>The current floor: won when the player's power reaches the floor's; a win gives its exp and gold and moves up.</summary>
        JObject Act_UnlimitedBoss_fight(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            int floor = EndlessState(account, "endless", 1);
            JObject config = Row("endless", "id", floor);
            if (config == null)
                return GameError("无尽试炼已全部通关");
            bool win = Power(account.User) >= (int)config["power"];
            JObject npc = Row("npc", "npc_id", (int)config["npc_id"]);
            JObject log = Fight(win ? "tower_win" : "tower_lose", account, new Dictionary<string, string>
            {
                ["npcName"] = (string)npc["name"], ["npcHp"] = npc["hp"].ToString(), ["npcLv"] = config["level"].ToString(), ["npcModel"] = (string)npc["model"],
                ["half"] = ((int)npc["hp"] / 2).ToString(), ["exp"] = win ? config["exp"].ToString() : "0", ["gold"] = win ? config["gold"].ToString() : "0"
            });
            log["senceName"] = "无尽试炼";
            if (win)
            {
                account.State["endless"] = floor + 1;
                account.State["endlessMax"] = Math.Max(floor, EndlessState(account, "endlessMax", 0));
            }
            JObject reply = EndlessVO(account);
            reply["fightResult"] = log;
            return GameReply(reply);
        }

        /// <summary>Back to floor 1, so the floors' rewards can be won again; once a day.</summary>
        JObject Act_UnlimitedBoss_reset(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            if ((int)EndlessVO(account)["resetNum"] <= 0)
                return GameError("今日重置次数已用完");
            string key = "endlessReset" + Now / 86400;
            account.State[key] = EndlessState(account, key, 0) + 1;
            account.State["endless"] = 1;
            return GameReply(EndlessVO(account));
        }

        /// <summary>Sweeps the floors from the current one up to the best cleared: their exp and gold at once.</summary>
        JObject Act_UnlimitedBoss_mopup(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            int floor = EndlessState(account, "endless", 1), best = EndlessState(account, "endlessMax", 0);
            if (floor > best)
                return GameError("没有可扫荡的层数");
            var floors = Table("endless").Where(r => (int)r["id"] >= floor && (int)r["id"] <= best).ToList();
            int exp = floors.Sum(r => (int)r["exp"]), gold = floors.Sum(r => (int)r["gold"]);
            AddAward(account.User, exp, gold, 0);
            account.State["endless"] = best + 1;
            JObject reply = EndlessVO(account);
            reply["award"] = new JObject { ["exp"] = exp, ["gold"] = gold, ["items"] = null };
            return GameReply(reply);
        }
    }
}
