// Stand-in for the game server: the shop (Mall.*: goods for gold in "store", for diamonds in "mystore", free and paid
// refresh) and the exchange shops' purchases (ExcShop.buy: arena prestige, smelt points, guild contribution), per account.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        const int MallFreeCd = 7200, MallRefreshCash = 20, MallRefreshTimes = 5;

        /// <summary>State of the account kept for today only: a new day starts it empty.</summary>
        JObject Daily(Account account, string key)
        {
            JToken t;
            long day = Now / 86400;
            if (!account.State.TryGetValue(key, out t) || (long)t["day"] != day)
                account.State[key] = t = new JObject { ["day"] = day };
            return (JObject)t;
        }

        /// <summary>The account's shop {round, freeAt, bought:{id: n}}: round picks the goods, a refresh moves it on.</summary>
        JObject Mall(Account account)
        {
            JToken t;
            if (!account.State.TryGetValue("mall", out t))
                account.State["mall"] = t = new JObject { ["round"] = 0, ["freeAt"] = 0L, ["bought"] = new JObject() };
            return (JObject)t;
        }

        /// <summary>The goods of a store this round: n rows of data/mall.json, starting two rows further each round.</summary>
        IEnumerable<JObject> MallGoods(Account account, string store, int n)
        {
            var rows = Table("mall").Cast<JObject>().Where(r => (string)r["store"] == store).ToList();
            int start = (int)Mall(account)["round"] * 2;
            return Enumerable.Range(start, n).Select(i => rows[i % rows.Count]);
        }

        JObject MallReply(Account account)
        {
            JObject mall = Mall(account);
            Func<JObject, JObject> good = r => new JObject
            {
                ["id"] = r["id"], ["item_id"] = r["item_id"], ["count"] = r["count"], ["price"] = r["price"], ["bought"] = (int?)mall["bought"][(string)r["id"]] ?? 0
            };
            return GameReply(new JObject
            {
                ["limitTimes"] = MallRefreshTimes, ["usedTimes"] = (int?)Daily(account, "mallRefresh")["used"] ?? 0, ["cdTime"] = MallFreeCd,
                ["cd"] = Math.Max(0, (long)mall["freeAt"] - Now), ["user"] = account.User.DeepClone(),
                ["mallInfo"] = new JObject { ["store"] = new JArray(MallGoods(account, "store", 4).Select(good)), ["mystore"] = new JArray(MallGoods(account, "mystore", 2).Select(good)) }
            });
        }

        JObject Act_Mall_doGetMall(Dictionary<string, string> form, Account account) => MallReply(account);

        JObject Act_Mall_doRefresh(Dictionary<string, string> form, Account account)
        {
            JObject mall = Mall(account);
            if ((long)mall["freeAt"] > Now)
                return GameError("免费刷新冷却中");
            mall["freeAt"] = Now + MallFreeCd;
            return NewRound(account);
        }

        JObject Act_Mall_diamondRefresh(Dictionary<string, string> form, Account account)
        {
            JObject today = Daily(account, "mallRefresh");
            if (((int?)today["used"] ?? 0) >= MallRefreshTimes)
                return GameError("今日刷新次数已用完");
            if (Int(account.User, "diamond") < MallRefreshCash)
                return GameError("钻石不足");
            account.User["diamond"] = Int(account.User, "diamond") - MallRefreshCash;
            today["used"] = ((int?)today["used"] ?? 0) + 1;
            return NewRound(account);
        }

        JObject NewRound(Account account)
        {
            JObject mall = Mall(account);
            mall["round"] = (int)mall["round"] + 1;
            mall["bought"] = new JObject();
            return MallReply(account);
        }

        /// <summary>Buys one of a good on show (form id): gold in the store, diamonds in the mystore.</summary>
        JObject MallBuy(string id, Account account)
        {
            JObject mall = Mall(account);
            JObject row = MallGoods(account, "store", 4).Concat(MallGoods(account, "mystore", 2)).FirstOrDefault(r => (string)r["id"] == id);
            if (row == null)
                return GameError("商品不存在");
            string currency = (string)row["store"] == "store" ? "gold" : "diamond";
            int bought = (int?)mall["bought"][id] ?? 0;
            if (bought >= (int)row["count"])
                return GameError("该商品已售罄");
            if (Int(account.User, currency) < (int)row["price"])
                return GameError(currency == "gold" ? "金币不足" : "钻石不足");
            account.User[currency] = Int(account.User, currency) - (int)row["price"];
            mall["bought"][id] = bought + 1;
            var change = AddItems(account, new JArray { new JObject { ["itemId"] = row["item_id"], ["num"] = 1 } });
            return GameReply(new JObject { ["packageChange"] = change, ["user"] = account.User.DeepClone() });
        }

        /// <summary>Exchanges one of an exchange shop row (form id) for its price in the currency of its type, within its limit for today.</summary>
        JObject Act_ExcShop_buy(Dictionary<string, string> form, Account account)
        {
            JObject row = Table("exc_shop").Cast<JObject>().FirstOrDefault(r => (string)r["id"] == Field(form, "id"));
            if (row == null)
                return GameError("商品不存在");
            int type = (int)row["type"];
            string currency = type == 1 ? "credit" : type == 2 ? "smelting" : "contribution";
            JObject bought = Daily(account, "excShop");
            int left = (int)row["limit_num"] - ((int?)bought[(string)row["id"]] ?? 0);
            if (left <= 0)
                return GameError("今日兑换次数已用完");
            if (Int(account.User, currency) < (int)row["price"])
                return GameError(type == 1 ? "声望不足" : type == 2 ? "炼化值不足" : "贡献不足");
            account.User[currency] = Int(account.User, currency) - (int)row["price"];
            bought[(string)row["id"]] = (int)row["limit_num"] - left + 1;
            var change = AddItems(account, new JArray { new JObject { ["itemId"] = row["item_id"], ["num"] = 1 } });
            return GameReply(new JObject { ["packageChange"] = change, ["user"] = account.User.DeepClone(), ["remainNum"] = left - 1 });
        }
    }
}
