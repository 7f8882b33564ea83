// Stand-in for the game server: the skill screen's points and the carried skills' levels (state per account).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        const int SkillMaxPoints = 20, SkillRecoverTime = 300;

        /// <summary>
        /// Brings the user's points up to now. spoints_ct is when the running recovery began: one point comes back per
        /// SkillRecoverTime after it. A full user holds the cap with spoints_ct 0 (so a new user's 0 points at 0 are full).
        /// </summary>
        static void RecoverSkillPoints(JObject user)
        {
            long ct = (long)user["spoints_ct"], back = System.Math.Max(0, (Now - ct) / SkillRecoverTime);
            double points = (double)user["spoints"];
            if (points + back >= SkillMaxPoints)
            {
                user["spoints"] = (double)SkillMaxPoints;
                user["spoints_ct"] = 0;
            }
            else if (back > 0)
            {
                user["spoints"] = points + back;
                user["spoints_ct"] = ct + back * SkillRecoverTime;
            }
        }

        JObject Act_Skill_main(Dictionary<string, string> form, Account account)
        {
            JObject user = account?.User;
            if (user != null)
                RecoverSkillPoints(user);
            return GameReply(new JObject
            {
                ["skill_max_points"] = SkillMaxPoints, ["skill_point_recover_time"] = SkillRecoverTime,
                ["spoints"] = user?["spoints"], ["spoints_ct"] = user?["spoints_ct"], ["skills"] = user?["skills"].DeepClone()
            });
        }

        /// <summary>Puts the carried skill skillId up to its next level for its levelup_misc points, when the user's level reaches that level's unlock.</summary>
        JObject Act_Skill_levelUp(Dictionary<string, string> form, Account account)
        {
            int id;
            int.TryParse(Field(form, "skillId"), out id);
            JObject user = account?.User;
            if (user == null)
                return GameError("not logged in");
            var skills = (JArray)user["skills"];
            int slot = skills.Select(s => (int)s).ToList().IndexOf(id);
            JObject skill = Row("skill", "id", id);
            if (slot < 0 || skill == null)
                return GameError("skill not carried");
            JObject next = Row("skill", "id", (int)skill["next_id"]);
            if (next == null)
                return GameError("skill at its top level");
            if ((int)next["unlock"] > (int)user["lv"])
                return GameError("level too low: the next level needs Lv." + next["unlock"]);
            RecoverSkillPoints(user);
            double points = (double)user["spoints"];
            if (points < (int)skill["levelup_misc"])
                return GameError("not enough skill points");
            if (points >= SkillMaxPoints)
                user["spoints_ct"] = Now;
            user["spoints"] = points - (int)skill["levelup_misc"];
            skills[slot] = (int)next["id"];
            return GameReply(new JObject { ["user"] = user.DeepClone() });
        }
    }
}
