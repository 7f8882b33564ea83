// Stand-in for the game server: the main screen's guides (User.updateGuide) and their flags in User.initGame.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        static readonly string[] Guides = { "equip_levelup", "inlay_guide", "artifact_advance", "arena_guide", "huanjing_guide", "sociaty_guide" };

        /// <summary>acts/User.initGame.json with guide.* = 1 for each guide the account has finished (0: still to show), the arena's battles left and cooldown, today's login gifts (1 claimable, 2 claimed), the quiz, openActivi 1 while the ranking activity runs, the red packets' end while they are on.</summary>
        JObject Act_User_initGame(Dictionary<string, string> form, Account account)
        {
            JObject reply = ActFile("User.initGame", form);
            JToken done;
            if (account != null && account.State.TryGetValue("guide", out done) && reply["data"]?["guide"] is JObject guide)
                foreach (JProperty p in ((JObject)done).Properties())
                    guide[p.Name] = 1;
            if (account?.User != null && reply["data"] is JObject data)
            {
                JObject arena = Arena(account);
                data["remainBattleTimes"] = arena["times"];
                data["cdtime"] = System.Math.Max(0, (long)arena["cdEnd"] - Now);
                data["login_week_status"] = GiftStatus(account, 1, LoginDay(account));
                data["login_month_status"] = GiftStatus(account, 2, System.DateTime.Now.Day);
                data["questions"] = QuizVO(account);
                data["openActivi"] = Now < RankActiviEnd ? 1 : 0;
                data["redBagEndTime"] = Now < ActivityStart + PacketSeconds ? (JToken)(ActivityStart + PacketSeconds) : null;
            }
            return reply;
        }

        /// <summary>Marks the guide in form type finished.</summary>
        JObject Act_User_updateGuide(Dictionary<string, string> form, Account account)
        {
            string type = Field(form, "type");
            if (account?.User == null)
                return GameError("not logged in");
            if (System.Array.IndexOf(Guides, type) < 0)
                return GameError("no guide " + type);
            JToken done;
            if (!account.State.TryGetValue("guide", out done))
                account.State["guide"] = done = new JObject();
            done[type] = 1;
            return GameReply(new JObject());
        }
    }
}
