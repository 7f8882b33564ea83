// Stand-in for the game server: the activities (login gifts, artifact rewards, recharge rebates, red-bag savings, red packets, ranking activity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        /// <summary>Diamonds recharged on the whole server by other players (the all-server rebate counts these).</summary>
        const int ServerRecharge = 3000;
        /// <summary>Make-ups a month allows.</summary>
        const int MonthResigns = 3;
        static readonly long ActivityStart = Now;
        static readonly string[] PacketSenders = { "金不换", "钱多多" };
        readonly Random random = new Random();


        JObject Claims(Account account, string key) =>
            (JObject)(account.State.TryGetValue(key, out JToken t) ? t : account.State[key] = new JObject());

        /// <summary>Day of the seven-day calendar the account is on (1 = day of joining).</summary>
        static int LoginDay(Account account) => (int)Math.Min(7, (Now - (long)account.User["joinTime"]) / 86400 + 1);

        static string MonthKey(int date) => DateTime.Now.ToString("yyyyMM") + "_" + date;

        int GiftStatus(Account account, int type, int date)
        {
            JObject claimed = Claims(account, "gift" + type);
            int today = type == 1 ? LoginDay(account) : DateTime.Now.Day;
            bool got = claimed[type == 1 ? date.ToString() : MonthKey(date)] != null;
            return date > today ? 0 : got ? 2 : date == today ? 1 : 3;
        }

        int ResignLeft(Account account)
        {
            JObject claimed = Claims(account, "gift2");
            return MonthResigns - (int)(claimed["resign_" + DateTime.Now.ToString("yyyyMM")] ?? 0);
        }

        /// <summary>The reward's parts as the get-item dialog reads them; gold and diamond go to the user.</summary>
        JObject Award(Account account, string item, int gold, int diamond, int exp)
        {
            var items = new JArray();
            foreach (string entry in (item ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = entry.Split('_');
                items.Add(new JObject { ["itemId"] = int.Parse(p[0]), ["num"] = p.Length > 1 ? int.Parse(p[1]) : 1, ["level"] = p.Length > 2 ? int.Parse(p[2]) : 0 });
            }
            account.User["gold"] = (int)account.User["gold"] + gold;
            account.User["diamond"] = (int)account.User["diamond"] + diamond;
            account.User["exp"] = (int)account.User["exp"] + exp;
            if (diamond > 0)
            {
                JObject saved = Claims(account, "redbag");
                string day = LoginDay(account).ToString();
                saved[day] = (int)(saved[day] ?? 0) + diamond / 10;
            }
            return new JObject { ["gold"] = gold, ["diamond"] = diamond, ["exp"] = exp, ["items"] = items };
        }

        JObject Act_User_showGift(Dictionary<string, string> form, Account account)
        {
            int type = Field(form, "type") == "2" ? 2 : 1;
            int days = type == 1 ? 7 : DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
            var list = new JArray(Enumerable.Range(1, days).Select(d => new JObject { ["date"] = d, ["status"] = GiftStatus(account, type, d) }));
            return GameReply(new JObject { ["list"] = list, ["resignNum"] = type == 2 ? ResignLeft(account) : 0 });
        }

        JObject Act_User_getGiftAward(Dictionary<string, string> form, Account account)
        {
            int type = Field(form, "type") == "2" ? 2 : 1;
            int.TryParse(Field(form, "date"), out int date);
            JObject row = (JObject)Table(type == 1 ? "seven_login_award" : "month_login_award").FirstOrDefault(r => (int)r["date"] == date);
            if (row == null)
                return GameError("no such day");
            int status = GiftStatus(account, type, date);
            if (status == 0)
                return GameError("day not open");
            if (status == 2)
                return GameError("already claimed");
            JObject claimed = Claims(account, "gift" + type);
            if (status == 3)
            {
                if (type == 1 || ResignLeft(account) <= 0)
                    return GameError("no make-ups left");
                string resign = "resign_" + DateTime.Now.ToString("yyyyMM");
                claimed[resign] = (int)(claimed[resign] ?? 0) + 1;
            }
            claimed[type == 1 ? date.ToString() : MonthKey(date)] = Now;
            return GameReply(new JObject { ["award"] = Award(account, (string)row["item"], (int)row["gold"], (int)row["diamond"], (int)row["exp"]) });
        }

        /// <summary>The artifact type whose advance is rewarded, its level field on the user and the end of the window.</summary>
        static readonly string[] ArtifactFields = { null, "likewise", "eternal", "mount" };
        const int ArtifactRewardType = 3;

        /// <summary>The level of the rewarded artifact the user holds (its field holds the artifact's sid), 0 without one.</summary>
        static int ArtifactLevel(Account account) => (int?)Row("artifact", "sid", (int)(account.User[ArtifactFields[ArtifactRewardType]] ?? 0))?["level"] ?? 0;

        JObject Act_ArtifactReward_main(Dictionary<string, string> form, Account account)
        {
            JObject claimed = Claims(account, "artifactReward");
            int level = ArtifactLevel(account);
            var list = new JArray(Table("artifact_reward").Where(r => (int)r["type"] == ArtifactRewardType).Select(r => new JObject
            {
                ["sid"] = r["sid"], ["status"] = claimed[(string)r["sid"]] != null ? 2 : level >= (int)r["level"] ? 1 : 0
            }));
            return GameReply(new JObject { ["type"] = ArtifactRewardType, ["remainTime"] = Math.Max(0, ActivityStart + 7 * 86400 - Now), ["list"] = list });
        }

        JObject Act_ArtifactReward_getAward(Dictionary<string, string> form, Account account)
        {
            JObject row = (JObject)Table("artifact_reward").FirstOrDefault(r => (string)r["sid"] == Field(form, "sid"));
            JObject claimed = Claims(account, "artifactReward");
            if (row == null || (int)row["type"] != ArtifactRewardType)
                return GameError("no such reward");
            if (claimed[(string)row["sid"]] != null)
                return GameError("already claimed");
            if (ArtifactLevel(account) < (int)row["level"])
                return GameError("level not reached");
            claimed[(string)row["sid"]] = Now;
            return GameReply(new JObject { ["award"] = Award(account, (string)row["item_id"], 0, 0, 0) });
        }

        /// <summary>Type 1 single-server rebate (the player's own recharges), type 2 all-server rebate (the server's).</summary>
        int RebateStatus(Account account, JToken row, out int received)
        {
            received = (int)(Claims(account, "rebate")[(string)row["sid"]] ?? 0);
            int recharged = (int)row["type"] == 2 ? ServerRecharge : (int)(account.User["vipPoint"] ?? 0);
            if (received >= (int)row["receive_num"])
                return 2;
            return recharged >= (int)row["diamond_misc"] ? 1 : 0;
        }

        JObject Act_Recharge_main(Dictionary<string, string> form, Account account)
        {
            long remain = Math.Max(0, ActivityStart + 7 * 86400 - Now);
            var types = new JArray(new JObject { ["type"] = 1, ["remainTime"] = remain }, new JObject { ["type"] = 2, ["remainTime"] = remain });
            var list = new JArray(Table("recharge_activity").Select(r =>
            {
                int status = RebateStatus(account, r, out int received);
                return new JObject { ["sid"] = r["sid"], ["status"] = status, ["receive_num"] = received };
            }));
            return GameReply(new JObject { ["rechargeType"] = types, ["rechargeList"] = list });
        }

        JObject Act_Recharge_award(Dictionary<string, string> form, Account account)
        {
            JToken row = Table("recharge_activity").FirstOrDefault(r => (string)r["sid"] == Field(form, "sid"));
            if (row == null)
                return GameError("no such tier");
            if (RebateStatus(account, row, out int received) != 1)
                return GameError("not claimable");
            Claims(account, "rebate")[(string)row["sid"]] = received + 1;
            return GameReply(new JObject { ["award"] = Award(account, (string)row["item"], 0, 0, 0) });
        }

        /// <summary>Red-bag savings: a day's deposit is a tenth of the diamonds gained that day (see Award), paid out after the seven days; status 1 once paid.</summary>
        JObject Act_User_showRedbagActivity(Dictionary<string, string> form, Account account)
        {
            JObject saved = Claims(account, "redbag");
            long end = (long)account.User["joinTime"] + 7 * 86400;
            var days = new JArray(Enumerable.Range(1, LoginDay(account)).Select(d => (int)(saved[d.ToString()] ?? 0)));
            return GameReply(new JObject { ["diamonds"] = days, ["lastTime"] = Math.Max(0, end - Now), ["status"] = saved["paid"] != null ? 1 : 0 });
        }

        JObject Act_User_getRedbagAward(Dictionary<string, string> form, Account account)
        {
            JObject saved = Claims(account, "redbag");
            if (Now < (long)account.User["joinTime"] + 7 * 86400)
                return GameError("not ended");
            if (saved["paid"] != null)
                return GameError("already received");
            int total = saved.Properties().Where(p => p.Name != "paid").Sum(p => (int)p.Value);
            saved["paid"] = Now;
            Award(account, "", 0, total, 0);
            return GameReply(new JObject());
        }

        /// <summary>Red packets on the server: sent by rich players when the server starts, robbed once per player, until they end.</summary>
        JArray packets;
        readonly JArray packetLog = new JArray();
        const int PacketSeconds = 1800;

        JObject Act_User_showRedBag(Dictionary<string, string> form, Account account)
        {
            if (packets == null)
                packets = new JArray(PacketSenders.Select((n, i) => new JObject { ["id"] = i + 1, ["name"] = n, ["left"] = 500 }));
            JObject robbed = Claims(account, "robbed");
            var list = new JArray(packets.Where(p => (int)p["left"] > 0 && robbed[(string)p["id"]] == null)
                .Select(p => new JObject { ["id"] = p["id"], ["name"] = p["name"] }));
            return GameReply(new JObject { ["redbagList"] = list, ["logList"] = packetLog.DeepClone(), ["endTime"] = ActivityStart + PacketSeconds });
        }

        JObject Act_User_robRedBag(Dictionary<string, string> form, Account account)
        {
            JObject packet = (JObject)packets?.FirstOrDefault(p => (string)p["id"] == Field(form, "id"));
            JObject robbed = Claims(account, "robbed");
            if (packet == null || Now >= ActivityStart + PacketSeconds)
                return GameError("red packet over");
            if (robbed[(string)packet["id"]] != null || (int)packet["left"] <= 0)
                return GameError("already robbed");
            int diamond = Math.Min((int)packet["left"], random.Next(1, 101));
            packet["left"] = (int)packet["left"] - diamond;
            robbed[(string)packet["id"]] = diamond;
            packetLog.Insert(0, new JObject { ["name"] = account.User["name"], ["toName"] = packet["name"], ["diamond"] = diamond });
            Award(account, "", 0, diamond, 0);
            return GameReply(new JObject { ["diamond"] = diamond });
        }

        static long RankActiviEnd => ActivityStart + 7 * 86400;

        /// <summary>The level ranking activity (activitype 1): the first place is the highest level on the server.</summary>
        JObject Act_Ranking_rankactivi(Dictionary<string, string> form, Account account)
        {
            JObject first = accountsByPuid.Values.Where(a => a.User != null).Select(a => a.User)
                .OrderByDescending(u => (int)u["lv"]).ThenBy(u => (long)u["joinTime"]).FirstOrDefault();
            return GameReply(new JObject { ["activitype"] = 1, ["countdown"] = RankActiviEnd, ["firstname"] = first?["name"] ?? "" });
        }
    }
}
