// Stand-in for the game server: fights (combat logs from fights/*.json, filled with the player's unit) and the awards they give.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        static readonly string[] UnitTypes = { "man", "woman", "barbarian" };

        /// <summary>The idle fights, one log after another from fights/fight_N.json, each worth a tenth of the exp the player's level needs.</summary>
        JObject Act_Fight_fight(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            string[] files = Directory.GetFiles(Dir("fights"), "fight_*.json").OrderBy(f => f, System.StringComparer.Ordinal).ToArray();
            int n = (int?)account.State.GetValueOrDefault("fightNo") ?? 0;
            account.State["fightNo"] = n + 1;
            double need = (double?)Table("role_exp").FirstOrDefault(l => (int)l["lv"] == (int)account.User["lv"])?["exp"] ?? 0;
            var values = new Dictionary<string, string> { ["exp"] = ((int)System.Math.Ceiling(need / 10)).ToString() };
            return GameReply(Fight(Path.GetFileNameWithoutExtension(files[n % files.Length]), account, values));
        }

        /// <summary>
        /// The log fights/&lt;name&gt;.json with the player's unit filled from the profile; its award is added to the
        /// profile (level-ups by the role_exp table) and its packageChange's items to the bag.
        /// </summary>
        JObject Fight(string name, Account account, Dictionary<string, string> values = null)
        {
            JObject user = account.User;
            values = values ?? new Dictionary<string, string>();
            values["type"] = UnitTypes[((int)user["sex"] + 2) % 3];
            values["userItemId"] = "0";
            string text = Regex.Replace(File.ReadAllText(Dir(Path.Combine("fights", name + ".json"))), @"\{(\w+)\}",
                m => values.TryGetValue(m.Groups[1].Value, out string v) ? v : Escape(user[m.Groups[1].Value].ToString()));
            JObject log = JObject.Parse(text);
            if (log["packageChange"] is JObject change)
                log["packageChange"] = AddItems(account, new JArray(change["addItems"].Select(i => new JObject { ["itemId"] = i["itemId"], ["num"] = i["num"] })));
            if (log["award"] is JObject award)
                AddAward(user, (int)award["exp"], (int)award["gold"], (int)award["smelting"]);
            return log;
        }

        void AddAward(JObject user, int exp, int gold, int smelting)
        {
            user["gold"] = (long)user["gold"] + gold;
            user["smelting"] = (int)user["smelting"] + smelting;
            long total = (long)user["exp"] + exp;
            JArray levels = Table("role_exp");
            int lv = (int)user["lv"];
            JToken need;
            while ((need = levels.FirstOrDefault(l => (int)l["lv"] == lv)) != null && total >= (double)need["exp"] && lv < levels.Count)
            {
                total -= (long)(double)need["exp"];
                lv++;
            }
            user["exp"] = total;
            user["lv"] = lv;
            GrantArtifacts(user);
        }
    }
}
