// Issue 13 job 4: the skills red dot on the HUD.
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.HUD;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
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
            foreach (var f in new[] { ("skills", (JToken)new JArray(1001)), ("spoints", 0), ("spoints_ct", TimeManager.NowServer - 298) })
                Game.Server.SetUserField(UserModel.Instance.Uid, f.Item1, f.Item2);
            Game.Server.SetUserField(UserModel.Instance.Uid, "lv", 6);
            UserModel.Instance.RequestUserInfo();
            Assert.True(Game.WaitFor(() => UserModel.Instance.Level == 6));
            Assert.False(dot.activeSelf);
            Player.Wait(3);
            Assert.True(dot.activeSelf);
        }
    }
}
