// Stand-in for the game server: the player's bag and worn equipment for the run (Bag.*, Equip.levelUp/advance/smelting).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        static readonly string[] EquipParts = { "helmet", "clothe", "pant", "shoe", "belt", "necklace", "ring1", "ring2", "jade", "weapon" };

        /// <summary>The account's bag {slot, openFrom, nextId, items:[{userItemId,itemId,level,num,reforge}], equip:{part: item|null}}; a new one holds the starting kit.</summary>
        JObject Bag(Account account)
        {
            JToken bag;
            if (account.State.TryGetValue("bag", out bag))
                return (JObject)bag;
            var b = new JObject { ["slot"] = 35, ["openFrom"] = Now, ["nextId"] = 1, ["items"] = new JArray(), ["equip"] = new JObject() };
            account.State["bag"] = b;
            var kit = new JArray();
            foreach (var stack in new[] { new[] { 901, 1 }, new[] { 100, 1 }, new[] { 30001, 40 }, new[] { 30000, 3 }, new[] { 30006, 1 }, new[] { 31000, 5 } })
                kit.Add(new JObject { ["itemId"] = stack[0], ["num"] = stack[1] });
            for (int tier = 1; tier <= 3; tier++)
                for (int part = 1; part <= (tier == 3 ? 8 : 9); part++)
                    kit.Add(new JObject { ["itemId"] = 20000 + part * 100 + tier, ["num"] = 1 });
            AddItems(account, kit);
            var equip = (JObject)b["equip"];
            foreach (string part in EquipParts)
                equip[part] = null;
            equip["weapon"] = NewStack(b, 20901, 1, 2);
            equip["clothe"] = NewStack(b, 20201, 1, 10);
            CountWorn(account);
            return b;
        }

        static JObject NewStack(JObject bag, int itemId, int num, int level = 0)
        {
            int id = (int)bag["nextId"];
            bag["nextId"] = id + 1;
            return new JObject { ["userItemId"] = id, ["itemId"] = itemId, ["level"] = level, ["num"] = num, ["reforge"] = 0 };
        }

        static JObject NewChange() => new JObject { ["addItems"] = new JArray(), ["updateItems"] = new JArray(), ["delItems"] = new JArray() };

        /// <summary>
        /// Adds items [{itemId, num[, level]}] to the bag and returns the packageChange the client applies:
        /// addItems (a new stack, or num gained on a held stack of the same userItemId), updateItems, delItems.
        /// Equipment (item type 2) gets one stack per piece; other items join the held stack.
        /// </summary>
        JObject AddItems(Account account, JArray items, JObject change = null)
        {
            JObject bag = Bag(account);
            change = change ?? NewChange();
            var held = (JArray)bag["items"];
            foreach (JObject item in items)
            {
                int itemId = (int)item["itemId"], num = (int?)item["num"] ?? 1;
                bool equip = (int?)Item(itemId)?["type"] == 2;
                JObject stack = equip ? null : held.Cast<JObject>().FirstOrDefault(s => (int)s["itemId"] == itemId);
                for (int i = 0; i < (equip ? num : 1); i++)
                {
                    if (stack == null)
                    {
                        var added = NewStack(bag, itemId, equip ? 1 : num, (int?)item["level"] ?? 0);
                        held.Add(added);
                        ((JArray)change["addItems"]).Add(added.DeepClone());
                    }
                    else
                    {
                        stack["num"] = (int)stack["num"] + num;
                        var gained = (JObject)stack.DeepClone();
                        gained["num"] = num;
                        ((JArray)change["addItems"]).Add(gained);
                    }
                }
            }
            return change;
        }

        /// <summary>Takes num of the stack off (all of it when num is null), noting it in change.</summary>
        static void TakeItem(JObject bag, JObject stack, int? num, JObject change)
        {
            int left = num == null ? 0 : (int)stack["num"] - num.Value;
            if (left > 0)
            {
                stack["num"] = left;
                ((JArray)change["updateItems"]).Add(stack.DeepClone());
            }
            else
            {
                ((JArray)bag["items"]).Remove(stack);
                ((JArray)change["delItems"]).Add(stack.DeepClone());
            }
        }

        /// <summary>Takes num of an item id off the bag's stacks; false (and nothing taken) when fewer are held.</summary>
        static bool TakeItemId(JObject bag, int itemId, int num, JObject change)
        {
            var stacks = bag["items"].Cast<JObject>().Where(s => (int)s["itemId"] == itemId).ToList();
            if (stacks.Sum(s => (int)s["num"]) < num)
                return false;
            foreach (var s in stacks)
            {
                if (num <= 0)
                    break;
                int take = Math.Min(num, (int)s["num"]);
                TakeItem(bag, s, take, change);
                num -= take;
            }
            return true;
        }

        static JObject Stack(JObject bag, string userItemId) =>
            bag["items"].Cast<JObject>().FirstOrDefault(s => (string)s["userItemId"] == userItemId);

        static readonly Dictionary<string, JArray> tables = new Dictionary<string, JArray>();

        static JArray Table(string name)
        {
            JArray t;
            lock (tables)
                if (!tables.TryGetValue(name, out t))
                    tables[name] = t = JArray.Parse(File.ReadAllText(Dir(Path.Combine("data", name + ".json"))));
            return t;
        }

        static JObject Item(int itemId) => Table("item").Cast<JObject>().FirstOrDefault(i => (int)i["sid"] == itemId);

        static int BagTimes(int slot) => (int?)Table("bag").FirstOrDefault(r => (int)r["id"] == slot)?["times"] ?? 0;

        JObject BagReply(JObject bag) => new JObject
        {
            ["slot"] = bag["slot"], ["nextOpenTime"] = (long)bag["openFrom"] + BagTimes((int)bag["slot"] + 1),
            ["items"] = bag["items"].DeepClone(), ["equip"] = bag["equip"].DeepClone()
        };

        JObject Act_Bag_getBag(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            return GameReply(BagReply(Bag(account)));
        }

        /// <summary>A gift (sub_type 5) gives 10 strengthening stones and one of its level's advance pills; other non-equipment is used up.</summary>
        JObject Act_Bag_useItem(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject bag = Bag(account);
            JObject stack = Stack(bag, Field(form, "userItemId"));
            JObject item = stack == null ? null : Item((int)stack["itemId"]);
            if (item == null || Field(form, "itemId") != (string)stack["itemId"])
                return GameError("没有该物品");
            if ((int)item["type"] == 2)
                return GameError("装备不能使用");
            if ((int)item["level"] > (int)account.User["lv"])
                return GameError("等级不足");
            if ((int)item["sub_type"] != 5)
            {
                TakeItem(bag, stack, 1, NewChange());
                return GameReply(new JObject { ["packageChange"] = null });
            }
            var change = NewChange();
            TakeItem(bag, stack, 1, change);
            AddItems(account, new JArray { new JObject { ["itemId"] = 30001, ["num"] = 10 }, new JObject { ["itemId"] = 31000, ["num"] = 1 } }, change);
            return GameReply(new JObject { ["packageChange"] = change });
        }

        /// <summary>Paid: orderNum more slots for the sum of their bag-table diamonds. Free (type 1): slot orderNum once its time has run.</summary>
        JObject Act_Bag_expand(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject bag = Bag(account);
            int slot = (int)bag["slot"], order;
            int.TryParse(Field(form, "orderNum"), out order);
            if (Field(form, "type") == "1")
            {
                if (order != slot + 1 || BagTimes(order) == 0)
                    return GameError("该格子不能开启");
                if (Now < (long)bag["openFrom"] + BagTimes(order))
                    return GameError("开启时间未到");
                order = 1;
            }
            else
            {
                var rows = Table("bag").Where(r => (int)r["id"] > slot && (int)r["id"] <= slot + order).ToList();
                if (order < 1 || rows.Count < order)
                    return GameError("背包格子已满");
                int price = rows.Sum(r => (int)r["diamond"]);
                if ((int)account.User["diamond"] < price)
                    return GameError("钻石不足");
                account.User["diamond"] = (int)account.User["diamond"] - price;
            }
            bag["slot"] = slot + order;
            bag["openFrom"] = Now;
            return GameReply(new JObject { ["nextOpenTime"] = BagReply(bag)["nextOpenTime"] });
        }

        JObject Worn(Account account, string part) => Bag(account)["equip"][part] as JObject;

        /// <summary>Costs (level+1)*3 stones a try; up to +3 it always works, from +3 on each level fails once before it works; +10 is the top.</summary>
        JObject Act_Equip_levelUp(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject bag = Bag(account), piece = Worn(account, Field(form, "type"));
            if (piece == null)
                return GameError("该部位没有装备");
            int level = (int)piece["level"];
            if (level >= 10)
                return GameError("已强化到最高级");
            var change = NewChange();
            if (!TakeItemId(bag, 30001, (level + 1) * 3, change))
                return GameError("强化石不足");
            bool fail = level >= 3 && (int?)piece["failedAt"] != level;
            if (fail)
                piece["failedAt"] = level;
            else
                piece["level"] = level + 1;
            CountWorn(account);
            return GameReply(new JObject { ["flag"] = fail ? 2 : 1, ["packageChange"] = change });
        }

        /// <summary>A +10 piece with a next tier turns into it for the advance table's materials; otherwise the advance fails (flag 2).</summary>
        JObject Act_Equip_advance(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject bag = Bag(account), piece = Worn(account, Field(form, "type"));
            if (piece == null)
                return GameError("该部位没有装备");
            var row = Table("advance").FirstOrDefault(r => (int)r["equip_id"] == (int)piece["itemId"]);
            var change = NewChange();
            bool ok = row != null && (int)row["next_id"] != 0 && (int)piece["level"] >= 10 && TakeItemId(bag, (int)row["item_id"], (int)row["item_num"], change);
            if (ok)
            {
                piece["itemId"] = row["next_id"];
                CountWorn(account);
            }
            return GameReply(new JObject { ["flag"] = ok ? 1 : 2, ["packageChange"] = change });
        }

        /// <summary>Smelts bag equipment: points = the pieces' sale prices, and one strengthening stone back per piece.</summary>
        JObject Act_Equip_smelting(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JObject bag = Bag(account);
            var stacks = Field(form, "userItemIds").Split('_').Select(id => Stack(bag, id)).ToList();
            if (stacks.Count == 0 || stacks.Any(s => s == null || (int?)Item((int)s["itemId"])?["type"] != 2))
                return GameError("只能熔炼背包里的装备");
            var change = NewChange();
            int points = 0;
            foreach (var s in stacks)
            {
                points += (int)Item((int)s["itemId"])["sale_price"];
                TakeItem(bag, s, null, change);
            }
            AddItems(account, new JArray { new JObject { ["itemId"] = 30001, ["num"] = stacks.Count } }, change);
            account.User["smelting"] = (int)account.User["smelting"] + points;
            return GameReply(new JObject { ["add_smelting"] = points, ["packageChange"] = change });
        }
    }
}
