// Issue 13 job 4: the skills red dot on the HUD. Issue 33: levelling a skill up with its points.
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    public class SkillBadgeTests
    {
        [Fact]
        public void TheSkillsRedDotShowsWhileAHeldSkillCanBeLevelled()
        {
            HUDView hud = Game.Login();
            MartialController.Instance.Init(); // the start-of-game step that initGame reaches once CombatUIController.Init runs
            var dot = hud.Btn_Martial.transform.FindChild("HUD_MartialBtn/Tips").gameObject;
            // The cast on the first entry makes each tuple's second item a JToken, so 0 and the
            // timestamp convert implicitly. The player holds only skill 1001 with no points, and
            // spoints_ct lies 298 seconds in the past.
            foreach (var f in new[] { ("skills", (JToken)new JArray(1001)), ("spoints", 0), ("spoints_ct", TimeManager.NowServer - 298) })
                Game.Server.SetUserField(UserModel.Instance.Uid, f.Item1, f.Item2);
            // The level is set apart from the other fields. RequestUserInfo then pulls all the
            // changed fields into the client, and waiting for Level == 6 confirms the refresh
            // landed before the dot is read.
            Game.Server.SetUserField(UserModel.Instance.Uid, "lv", 6);
            UserModel.Instance.RequestUserInfo();
            Assert.True(Game.WaitFor(() => UserModel.Instance.Level == 6));
            // Right after the refresh the dot must still be off. The three seconds of play that
            // follow are what the test expects to bring a point from the 298-second-old timestamp
            // and light the dot.
            Assert.False(dot.activeSelf);
            Player.Wait(3);
            Assert.True(dot.activeSelf);
        }

        [Fact]
        public void ASkillLevelsUpForAPointUntilTheLevelGateRefusesIt()
        {
            HUDView hud = Game.Login();
            // Only skill 1001 and level 6 are set. The test expects one level-up to succeed and
            // the next to be refused because it needs level 11.
            Game.Server.SetUserField(UserModel.Instance.Uid, "skills", new JArray(1001));
            Game.Server.SetUserField(UserModel.Instance.Uid, "lv", 6);
            UserModel.Instance.RequestUserInfo();
            Assert.True(Game.WaitFor(() => UserModel.Instance.Level == 6));
            Game.Click(hud.Btn_Martial);
            MartialDetail detail = null;
            Assert.True(Game.WaitFor(() => (detail = Object.FindObjectOfType<MartialDetail>()) != null && detail.gameObject.activeInHierarchy));
            // The helper reads the Text under the detail view by child path. Because it is a
            // lambda, each call rereads the label's current value.
            System.Func<string, string> text = path => detail.transform.FindChild(path).GetComponent<Text>().text;
            // Slot 1 is selected first, so the level-up button acts on skill 1001.
            Game.Click(detail.transform.FindChild("Slots/Slot1"));
            Game.Click(detail.transform.FindChild("MartialState/LevelUpBtn"));
            // After one level-up, the level reads Lv.2, points fall from 20 to 19 and the held id
            // moves from 1001 to 1002.
            Assert.True(Game.WaitFor(() => text("MartialState/Level") == "Lv.2"));
            Assert.Equal("技能点：19/20", text("Points"));
            Assert.Equal(new[] { 1002 }, UserModel.Instance.Skills);
            Game.Click(detail.transform.FindChild("MartialState/LevelUpBtn"));
            TipsDialog tip = null;
            Assert.True(Game.WaitFor(() => (tip = Object.FindObjectOfType<TipsDialog>()) != null));
            // The refusal must leave both the level and the points exactly as they were after the
            // first level-up.
            Assert.Equal("level too low: the next level needs Lv.11", tip.TipsText.text);
            Assert.Equal("Lv.2", text("MartialState/Level"));
            Assert.Equal("技能点：19/20", text("Points"));
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<TipsDialog>() == null)); // a tip left to the next test's reset hangs TopMsgController.Clear
        }
    }
}
