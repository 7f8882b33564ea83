// Stand-in for the game server: recharge goods, pay orders, the first-recharge gift. The channel's billing is not rebuilt:
// an order is only handed out, no act marks one paid, and nothing here adds recharged diamonds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        const string FirstRechargeItems = "30001_20;31000_5;32002_1";
        const int FirstRechargeGold = 20000;
        int nextOrder;

        JObject Act_Recharge_showRechargeList(Dictionary<string, string> form, Account account) =>
            GameReply(new JObject { ["list"] = Table("recharge").DeepClone() });

        /// <summary>A pay order for the goods of form productid, with what the channel adapters read from it.</summary>
        JObject Act_User_recharge(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            JToken goods = Table("recharge").FirstOrDefault(r => (string)r["productid"] == Field(form, "productid"));
            if (goods == null)
                return GameError("no such goods");
            string orderId = account.User["uid"] + "_" + goods["id"] + "_" + Interlocked.Increment(ref nextOrder);
            string sign = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(orderId + ":" + goods["rmb"]))).ToLowerInvariant();
            return GameReply(new JObject
            {
                ["orderId"] = orderId, ["rmb"] = goods["rmb"], ["submit_time"] = DateTime.Now.ToString("yyyyMMddHHmmss"),
                ["sign"] = sign, ["signCode"] = sign, ["payNotifyUrl"] = BaseUrl + "pay/notify"
            });
        }

        JObject FirstRechargeGift() => new JObject
        {
            ["gold"] = FirstRechargeGold,
            ["items"] = new JArray(FirstRechargeItems.Split(';').Select(e => e.Split('_')).Select(p => new JObject { ["itemId"] = int.Parse(p[0]), ["num"] = int.Parse(p[1]), ["level"] = 0 }))
        };

        JObject Act_User_showFristRechargeGift(Dictionary<string, string> form, Account account) =>
            GameReply(new JObject { ["award"] = FirstRechargeGift() });

        /// <summary>Refused until the account has recharged (vipPoint, which only the channel's payment would raise), and once taken.</summary>
        JObject Act_User_getFristRechargeGift(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            if ((int)(account.User["vipPoint"] ?? 0) <= 0)
                return GameError("首充后才能领取");
            JObject claimed = Claims(account, "firstRecharge");
            if (claimed["got"] != null)
                return GameError("already received");
            claimed["got"] = Now;
            return GameReply(new JObject { ["award"] = Award(account, FirstRechargeItems, FirstRechargeGold, 0, 0) });
        }
    }
}
