// Stand-in for the game server: skills, attributes, worn equipment, artifacts and the god head (state per account).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        static readonly Random Dice = new Random();

        /// <summary>Sets a field of the user with that uid (test set-up: level, artifacts, skill points).</summary>
        public void SetUserField(string uid, string key, JToken value)
        {
            lock (gate)
                accountsByPuid.Values.First(a => (string)a.User?["uid"] == uid).User[key] = value;
        }

        /// <summary>Sets a field of the god head of the user with that uid (test set-up: stars).</summary>
        public void SetGodHeadField(string uid, string key, JToken value)
        {
            lock (gate)
                GodHead(accountsByPuid.Values.First(a => (string)a.User?["uid"] == uid))["godHood"][key] = value;
        }

        JObject Act_Skill_bring(Dictionary<string, string> form, Account account)
        {
            int id, pos;
            int.TryParse(Field(form, "skillId"), out id);
            int.TryParse(Field(form, "pos"), out pos);
            JObject skill = Row("skill", "id", id);
            if (account?.User == null)
                return GameError("not logged in");
            if (skill == null || (int)skill["id"] != (int)skill["ini_id"])
                return GameError("no such skill");
            if ((int)skill["unlock"] > (int)account.User["lv"])
                return GameError("level too low");
            var skills = (JArray)account.User["skills"];
            if (skills.Any(s => (int)Row("skill", "id", (int)s)["ini_id"] == id))
                return GameError("skill carried");
            if (pos >= 1 && pos <= skills.Count)
                skills[pos - 1] = id;
            else
                skills.Add(id);
            return GameReply(new JObject { ["user"] = account.User.DeepClone() });
        }

        JObject Act_User_showUserInfo(Dictionary<string, string> form, Account account)
        {
            string uid = Field(form, "uid");
            Account shown = accountsByPuid.Values.FirstOrDefault(a => a.User != null && (string)a.User["uid"] == uid);
            if (shown == null)
                return GameError("no such user");
            return GameReply(new JObject { ["user"] = shown.User.DeepClone(), ["equip"] = Equips(shown).DeepClone(), ["godHoodInfo"] = GodHead(shown).DeepClone(), ["advance"] = ArtifactValues(shown).DeepClone() });
        }

        /// <summary>Wears the piece (userItemId, itemId, level sent with it) in the part; the piece worn before goes back to the bag.</summary>
        JObject Act_Equip_fitup(Dictionary<string, string> form, Account account)
        {
            string part = Field(form, "type");
            int itemId, level, userItemId;
            int.TryParse(Field(form, "itemId"), out itemId);
            int.TryParse(Field(form, "level"), out level);
            int.TryParse(Field(form, "userItemId"), out userItemId);
            JObject item = Row("item", "sid", itemId);
            if (account?.User == null)
                return GameError("not logged in");
            if (!EquipParts.Contains(part) || item == null || (int)item["type"] != 2)
                return GameError("not equipment");
            if ((int)item["level"] > (int)account.User["lv"])
                return GameError("level too low");
            JObject bag = Bag(account), equips = Equips(account), piece = Stack(bag, userItemId.ToString());
            if (piece == null)
                return GameError("no such item");
            var change = NewChange();
            TakeItem(bag, piece, null, change);
            JToken old = equips[part];
            equips[part] = piece;
            if (old.Type != JTokenType.Null)
            {
                ((JArray)bag["items"]).Add(old);
                ((JArray)change["addItems"]).Add(old.DeepClone());
            }
            CountWorn(account);
            return GameReply(new JObject { ["packageChange"] = change, ["equip"] = equips.DeepClone() });
        }

        /// <summary>One advance: a tier-up with the row's chance, otherwise rand(schedule_min..schedule_max) progress.</summary>
        JObject Act_Artifact_advance(Dictionary<string, string> form, Account account)
        {
            string type = Field(form, "type");
            JObject row = ArtifactRow(account, type);
            if (row == null)
                return GameError("no artifact");
            if ((int)row["next_id"] == 0)
                return GameError("top tier");
            var change = NewChange();
            string shortage = TakeMaterials(account, new[] { (int)row["item_id"], (int)row["item2_id"] }, (int)row["item_num"], Field(form, "isPadded") == "1", change);
            if (shortage != null)
                return GameError(shortage);
            JObject values = ArtifactValues(account);
            int flag = Dice.Next(100) < (int)row["chance"] ? 1 : 2;
            if (flag == 1)
            {
                account.User[type] = (int)row["next_id"];
                values[type + "sch"] = 0;
            }
            else
                values[type + "sch"] = (int)values[type + "sch"] + Dice.Next((int)row["schedule_min"], (int)row["schedule_max"] + 1);
            return GameReply(new JObject { ["packageChange"] = change, ["advance"] = values.DeepClone(), ["flag"] = flag });
        }

        JObject Act_Artifact_diamondAdvance(Dictionary<string, string> form, Account account)
        {
            string type = Field(form, "type");
            JObject row = ArtifactRow(account, type);
            if (row == null || (int)row["next_id"] == 0)
                return GameError("no next tier");
            if ((int)account.User["diamond"] < (int)row["diamond"])
                return GameError("not enough diamond");
            account.User["diamond"] = (int)account.User["diamond"] - (int)row["diamond"];
            account.User[type] = (int)row["next_id"];
            ArtifactValues(account)[type + "sch"] = 0;
            return GameReply(new JObject { ["packageChange"] = null });
        }

        JObject Act_Godhood_main(Dictionary<string, string> form, Account account) =>
            account?.User == null ? GameError("not logged in") : GameReply(GodHead(account).DeepClone());

        JObject Act_Godhood_deblocking(Dictionary<string, string> form, Account account)
        {
            JObject info = (JObject)GodHead(account)["godHood"];
            if ((int)info["lv"] > 0)
                return GameError("already unlocked");
            info["lv"] = 1;
            info["deblockct"] = Now;
            SetGodHeadStats(info);
            return GameReply(new JObject { ["packageChange"] = null, ["godHood"] = info.DeepClone() });
        }

        /// <summary>Adds 10 exp; at the row's star_exp the star fills (exp back to 0) and the stats become the new star's.</summary>
        JObject Act_Godhood_starLevelup(Dictionary<string, string> form, Account account)
        {
            JObject info = (JObject)GodHead(account)["godHood"];
            if ((int)info["lv"] < 1 || (int)info["star"] >= 10)
                return GameError((int)info["lv"] < 1 ? "god head locked" : "stars full");
            JObject star = Row("godhead_star", "id", ((int)info["lv"] - 1) * 10 + (int)info["star"]);
            var change = NewChange();
            string shortage = TakeMaterials(account, new[] { (int)star["item_id"] }, (int)star["num"], Field(form, "isPadded") == "1", change);
            if (shortage != null)
                return GameError(shortage);
            info["exp"] = (int)info["exp"] + 10;
            if ((int)info["exp"] >= (int)star["star_exp"])
            {
                info["exp"] = 0;
                info["star"] = (int)info["star"] + 1;
                SetGodHeadStats(info);
            }
            return GameReply(new JObject { ["packageChange"] = change, ["godhood"] = info.DeepClone() });
        }

        /// <summary>At ten stars: the next level with the level row's chance (flag true), stars back to 0.</summary>
        JObject Act_Godhood_advance(Dictionary<string, string> form, Account account)
        {
            JObject head = GodHead(account);
            JObject info = (JObject)head["godHood"];
            JObject up = Row("godhead_up", "id", (int)info["lv"]);
            if ((int)info["star"] < 10 || up == null)
                return GameError("cannot advance");
            var change = NewChange();
            string shortage = TakeMaterials(account, new[] { (int)up["item_id"] }, (int)up["num"], Field(form, "isPadded") == "1", change);
            if (shortage != null)
                return GameError(shortage);
            bool ok = Dice.Next(100) < (int)up["chance"];
            if (ok)
            {
                info["lv"] = (int)up["next_lv"];
                info["star"] = 0;
                info["exp"] = 0;
                SetGodHeadStats(info);
            }
            return GameReply(new JObject { ["packageChange"] = change, ["godHood"] = info.DeepClone(), ["equip"] = head["equip"].DeepClone(), ["flag"] = ok });
        }

        /// <summary>Puts a bag piece on the god head: skillPos 1-3 a skill slot, otherwise the weapon, clothe or belt slot by its sub_type; the piece worn before goes back to the bag.</summary>
        JObject Act_Godhood_fitup(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null || (int)GodHead(account)["godHood"]["lv"] < 1)
                return GameError("god head locked");
            JObject bag = Bag(account), piece = Stack(bag, Field(form, "userItemId"));
            int sub = piece == null ? 0 : (int)Item((int)piece["itemId"])["sub_type"];
            string pos = Field(form, "skillPos"), slot = pos != "" ? "skill" + pos : sub == 9 ? "weapon" : sub == 2 ? "clothe" : sub == 5 ? "belt" : null;
            var equip = (JObject)GodHead(account)["equip"];
            if (piece == null || slot == null || !equip.ContainsKey(slot))
                return GameError("cannot wear");
            var change = NewChange();
            TakeItem(bag, piece, null, change);
            if (equip[slot].Type != JTokenType.Null)
            {
                ((JArray)bag["items"]).Add(equip[slot]);
                ((JArray)change["addItems"]).Add(equip[slot].DeepClone());
            }
            equip[slot] = piece;
            return GameReply(new JObject { ["packageChange"] = change });
        }

        /// <summary>Buys num of an item at its buy_price in diamonds into the bag; with an id, one of that good of the shop.</summary>
        JObject Act_Mall_doBuyItem(Dictionary<string, string> form, Account account)
        {
            if (Field(form, "id") != "")
                return MallBuy(Field(form, "id"), account);
            int itemId, num;
            int.TryParse(Field(form, "itemId"), out itemId);
            int.TryParse(Field(form, "num"), out num);
            if (account?.User == null)
                return GameError("not logged in");
            var change = NewChange();
            string error = Buy(account, itemId, num, change);
            return error != null ? GameError(error) : GameReply(new JObject { ["packageChange"] = change, ["user"] = account.User.DeepClone() });
        }

        string Buy(Account account, int itemId, int num, JObject change)
        {
            int price = int.Parse((string)Item(itemId)?["buy_price"] ?? "0");
            if (num < 1 || price < 1)
                return "该物品不能购买";
            if ((int)account.User["diamond"] < price * num)
                return "钻石不足";
            account.User["diamond"] = (int)account.User["diamond"] - price * num;
            AddItems(account, new JArray { new JObject { ["itemId"] = itemId, ["num"] = num } }, change);
            return null;
        }

        /// <summary>Takes num of the items, the first ones first; a shortage is bought (of the first item) when padded, otherwise refused. Returns the error or null.</summary>
        string TakeMaterials(Account account, int[] itemIds, int num, bool padded, JObject change)
        {
            JObject bag = Bag(account);
            int held = itemIds.Sum(id => bag["items"].Where(s => (int)s["itemId"] == id).Sum(s => (int)s["num"]));
            if (held < num)
            {
                string error = padded ? Buy(account, itemIds[0], num - held, change) : "材料不足";
                if (error != null)
                    return error;
            }
            foreach (int id in itemIds)
            {
                int take = Math.Min(num, bag["items"].Where(s => (int)s["itemId"] == id).Sum(s => (int)s["num"]));
                TakeItemId(bag, id, take, change);
                num -= take;
            }
            return null;
        }

        void SetGodHeadStats(JObject info)
        {
            JObject star = Row("godhead_star", "id", ((int)info["lv"] - 1) * 10 + (int)info["star"]) ?? Row("godhead_star", "id", ((int)info["lv"] - 1) * 10 + 9);
            foreach (string k in new[] { "hp", "mp", "attack", "armor", "hit", "dodge", "crit", "uncrit" })
                info[k] = star[k];
        }

        JObject Equips(Account account) => (JObject)Bag(account)["equip"];

        JObject GodHead(Account account)
        {
            JToken t;
            if (!account.State.TryGetValue("godhead", out t))
            {
                var info = new JObject { ["uid"] = int.Parse((string)account.User["uid"]), ["lv"] = 0, ["star"] = 0, ["exp"] = 0, ["sex"] = (int)account.User["sex"] == 2 ? 1 : 0, ["deblockct"] = 0, ["ttl"] = 0 };
                foreach (string k in new[] { "hp", "mp", "attack", "armor", "hit", "dodge", "crit", "uncrit" })
                    info[k] = 0;
                account.State["godhead"] = t = new JObject { ["godHood"] = info, ["equip"] = new JObject { ["weapon"] = null, ["clothe"] = null, ["belt"] = null, ["skill1"] = null, ["skill2"] = null, ["skill3"] = null } };
            }
            return (JObject)t;
        }

        /// <summary>Each artifact's first tier, given when the level reaches its module's unlock_lv (eternal: 领悟, as the client gates it).</summary>
        static readonly (string Field, int Module, int First)[] Artifacts = { ("mount", 2, 1001), ("likewise", 6, 2001), ("eternal", 10, 3001) };

        /// <summary>Gives the user each artifact not yet held whose unlock level the user has reached; returns the user.</summary>
        static JObject GrantArtifacts(JObject user)
        {
            foreach (var a in Artifacts)
                if ((int)user[a.Field] == 0 && (int)user["lv"] >= (int)Row("unlock_system", "id", a.Module)["unlock_lv"])
                    user[a.Field] = a.First;
            return user;
        }

        static readonly string[] StatKeys = { "hp", "mp", "attack", "armor", "hit", "dodge", "crit", "uncrit" };

        /// <summary>Counts the worn pieces' equip-table stats, raised by a tenth a strengthening level, into the user's stats in place of those counted before.</summary>
        void CountWorn(Account account)
        {
            JToken before;
            account.State.TryGetValue("worn", out before);
            var worn = new JObject();
            foreach (string k in StatKeys)
                worn[k] = 0;
            foreach (JObject piece in Equips(account).Values().OfType<JObject>())
            {
                JObject row = Row("equip", "item_id", (int)piece["itemId"]);
                foreach (string k in StatKeys)
                    worn[k] = (int)worn[k] + (row == null ? 0 : (int)row[k] * (10 + (int)piece["level"]) / 10);
            }
            foreach (string k in StatKeys)
                account.User[k] = (int)account.User[k] - (int)(before?[k] ?? 0) + (int)worn[k];
            account.State["worn"] = worn;
        }

        JObject ArtifactRow(Account account, string type) =>
            account?.User == null || !new[] { "eternal", "mount", "likewise" }.Contains(type) ? null : Row("artifact", "sid", (int)account.User[type]);

        JObject ArtifactValues(Account account)
        {
            JToken t;
            if (!account.State.TryGetValue("artifact", out t))
                account.State["artifact"] = t = new JObject { ["eternalsch"] = 0, ["likewisesch"] = 0, ["mountsch"] = 0, ["tmpeternalsch"] = 0, ["tmplikewisesch"] = 0, ["tmpmountsch"] = 0 };
            return (JObject)t;
        }

        /// <summary>The row of a static table (stubs/GameServer/data) whose key equals value, or null.</summary>
        static JObject Row(string table, string key, int value) =>
            Table(table).OfType<JObject>().FirstOrDefault(r => (int)r[key] == value);
    }
}
