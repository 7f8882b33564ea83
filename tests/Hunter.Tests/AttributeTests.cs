// Issues 12 and 13: attributes, equipment, artifacts, the god head and the skills screen, played through the HUD.
using System.Linq;
using Galletor.Hunter;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.Martial;
using Galletor.Hunter.View.Social;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class AttributeTests
    {
        /// <summary>Changes the player's fields on the server and reloads them into the client.</summary>
        static void SetUser(string key, JToken value)
        {
            Game.Server.SetUserField(UserModel.Instance.Uid, key, value);
            UserModel.Instance.RequestUserInfo();
            Player.Wait(1);
        }

        /// <summary>
        /// Clicks btn and waits for a T that is active in the hierarchy. A T that exists but is
        /// hidden does not count, so a view being reopened is waited for again.
        /// </summary>
        static T Open<T>(Button btn) where T : Component
        {
            Player.Wait(0.5f);
            Game.Click(btn);
            T view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<T>()) != null && view.gameObject.activeInHierarchy));
            Player.Wait(0.5f);
            return view;
        }

        /// <summary>
        /// FindChild takes a slash path below the view. A path that finds nothing makes
        /// GetComponent throw a NullReferenceException.
        /// </summary>
        static string Text(Component view, string path) { return view.transform.FindChild(path).GetComponent<Text>().text; }

        /// <summary>
        /// Every click made through this helper is followed by a one-second pause, unlike a bare
        /// Game.Click.
        /// </summary>
        static void Click(Component view, string path) { Game.Click(view.transform.FindChild(path)); Player.Wait(1); }

        [Fact]
        public void MyAttributesShowTheServersValues()
        {
            HUDView hud = Game.Login();
            // Only the server's field is changed here. The test expects that opening the attribute
            // view shows 4321 without a separate reload.
            Game.Server.SetUserField(UserModel.Instance.Uid, "hp", 4321);
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Assert.Equal(hud.Txt_Name.text, Text(view, "Name"));
            // A new player is level 1 and wears no helmet.
            Assert.Equal("Lv.1", Text(view, "Level"));
            Assert.StartsWith("生命4321 ", Text(view, "Stats"));
            Assert.Equal("未装备", Text(view, "Equips/helmet/Name"));
        }

        [Fact]
        public void WearingAChosenPieceShowsItWornAndRaisesThePower()
        {
            HUDView hud = Game.Login();
            // Requests the bag and waits until item 20101, the piece that will be worn, is in it.
            PackageModel.Instance.GetBag();
            Assert.True(Game.WaitFor(() => PackageModel.Instance.GetItemByItemId(20101) != null));
            var view = Open<AttributeView>(hud.Btn_Attribut);
            string power = Text(view, "Power");
            Click(view, "Equips/helmet");
            // Exactly one entry in the equipment dialog may show the recommend marker, because
            // Single throws on none or on several.
            var item = Object.FindObjectOfType<Galletor.Hunter.View.Equipment.EquipmentDialog>().Tf_Grid.GetComponentsInChildren<Galletor.Hunter.View.Equipment.EquipmentDialogItem>().Single(i => i.Go_Recommend.activeSelf);
            item.name = "Recommended";
            Game.Click(item.Btn_Select);
            Assert.True(Game.WaitFor(() => Text(view, "Equips/helmet/Name").StartsWith("青铜头盔")));
            // Once worn, the piece leaves the bag, and the power text, parsed as an int, must rise
            // above its earlier value.
            Assert.Null(PackageModel.Instance.GetItemByItemId(20101));
            Assert.True(int.Parse(Text(view, "Power")) > int.Parse(power));
        }

        [Fact]
        public void AnArtifactAdvanceToTheNextTierShowsItsDialog()
        {
            HUDView hud = Game.Login();
            // The diamond field is set without a reload. SetUser for mount then calls
            // RequestUserInfo, which brings both values into the client.
            Game.Server.SetUserField(UserModel.Instance.Uid, "diamond", 100000);
            SetUser("mount", 1001);
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Click(view, "Tabs/mount");
            var artifact = Open<ArtifactView>(view.Btn_Advance);
            // Auto-buy is turned on before auto advance starts, and Btn_Return is clicked right
            // after the auto advance begins.
            artifact.Toggle_AutoBuy.isOn = true;
            Game.Click(artifact.Btn_AutoAdvance);
            Click(artifact, "Btn_Return");
            artifact = Open<ArtifactView>(view.Btn_Advance);
            Assert.True(artifact.Btn_AutoAdvance.gameObject.activeSelf); // returning ended the auto advance
            // Clicks Btn_Advance up to 60 times, a second apart, and stops as soon as the advance
            // dialog appears. The NotNull below fails if 60 clicks are not enough.
            for (int i = 0; i < 60 && Object.FindObjectOfType<ArtifactAdvanceDialog>() == null; i++)
                Click(artifact, "Btn_Advance");
            var dialog = Object.FindObjectOfType<ArtifactAdvanceDialog>();
            Assert.NotNull(dialog);
            // The dialog names the new tier and level, and the attribute panel's artifact name
            // must follow it.
            Assert.Equal("坐骑2阶 Lv.2", dialog.Txt_Name.text);
            Assert.True(Game.WaitFor(() => Text(view, "Artifact/Name") == "坐骑2阶"));
        }

        [Fact]
        public void AtItsUnlockLevelTheMountAdvancesFromItsTabWithTheBagsMaterialsUntilTheyRunOut()
        {
            // Sets level 20 for this login only. The finally clears it so other logins in the same
            // process start at the default level.
            System.Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", "20");
            HUDView hud;
            try { hud = Game.Login(); }
            finally { System.Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", null); }
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Click(view, "Tabs/mount");
            Assert.Equal("坐骑1阶", Text(view, "Artifact/Name"));
            var artifact = Open<ArtifactView>(view.Btn_Advance);
            // The consume line must read 5 of the 5 needed materials.
            Assert.Equal("消耗坐骑进阶丹：5/5", artifact.Txt_Consume.text);
            Game.Click(artifact.Btn_Advance);
            // A tier-up (a 30% chance) goes back to the attribute panel; otherwise the progress grows.
            Assert.True(Game.WaitFor(() => PackageModel.Instance.GetItemNumById(31000, true) == 0
                && (artifact.Txt_Progress.text != "进阶进度：0" || Text(view, "Artifact/Name") == "坐骑2阶")));
            // On a tier-up the artifact view is no longer active, so it is reopened from the
            // attribute panel before the second click.
            if (!artifact.gameObject.activeSelf)
                artifact = Open<ArtifactView>(view.Btn_Advance);
            // The bag now holds none of item 31000, so this click must open the buy dialog with
            // the missing-material line.
            Game.Click(artifact.Btn_Advance);
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<AttrBuyItemDialog>() != null));
            Assert.StartsWith("缺少坐骑进阶丹×", Object.FindObjectOfType<AttrBuyItemDialog>().Txt_Content.text);
        }

        /// <summary>
        /// Unlocks the god head from its tab, waits for Lv.1, then enters the god head view through
        /// the EnterBtn under GodHead. Each caller starts from a new login, so the unlock runs once
        /// for each player.
        /// </summary>
        static GodHeadView OpenGodHead(HUDView hud)
        {
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Click(view, "Tabs/godhead");
            Click(view, "GodHead/UnlockBtn");
            Assert.True(Game.WaitFor(() => Text(view, "GodHead/Level") == "Lv.1"));
            return Open<GodHeadView>(view.transform.FindChild("GodHead/EnterBtn").GetComponent<Button>());
        }

        [Fact]
        public void AShortStarUpOpensTheBuyDialogAndSendsNothing()
        {
            var god = OpenGodHead(Game.Login());
            // With auto-buy off, a star-up without stones opens the buy dialog naming one stone.
            // After a second, neither the progress text nor the controller's exp has moved from
            // zero.
            Game.Click(god.Btn_StarUp);
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<AttrBuyItemDialog>() != null));
            Assert.Contains("神将升星石×1", Object.FindObjectOfType<AttrBuyItemDialog>().Txt_Content.text);
            Player.Wait(1);
            Assert.Equal("0/100", god.Txt_Progress.text);
            Assert.Equal(0, GodHeadController.Instance.GodHead.godHood.exp);
        }

        [Fact]
        public void AStarUpAddsProgress()
        {
            var god = OpenGodHead(Game.Login());
            // With auto-buy on, the same click goes through and adds 10 of the 100 exp.
            god.Toggle_AutoBuy.isOn = true;
            Game.Click(god.Btn_StarUp);
            Assert.True(Game.WaitFor(() => god.Txt_Progress.text == "10/100"));
            Assert.Equal(10, GodHeadController.Instance.GodHead.godHood.exp);
        }

        [Fact]
        public void AGodHeadAdvanceAtTenStarsShowsItsChanceAndRaisesTheLevel()
        {
            HUDView hud = Game.Login();
            // Gives the player 1000 diamonds and reloads them into the client, to fund the
            // auto-buy below.
            SetUser("diamond", 1000);
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Click(view, "Tabs/godhead");
            Click(view, "GodHead/UnlockBtn");
            // The star is set directly on the server after unlocking. Clicking the tab again is
            // what the test expects to bring 10 stars into view.
            Game.Server.SetGodHeadField(UserModel.Instance.Uid, "star", 10);
            Click(view, "Tabs/godhead");
            Assert.True(Game.WaitFor(() => Text(view, "GodHead/Star") == "10星"));
            var god = Open<GodHeadView>(view.transform.FindChild("GodHead/EnterBtn").GetComponent<Button>());
            Assert.Equal("进阶成功率100%", god.Txt_AdvanceText.text);
            // None of the 5 required items are held, so the advance depends on auto-buy.
            Assert.Equal("消耗神将解锁令：0/5", god.Txt_Consume.text);
            god.Toggle_AutoBuy.isOn = true;
            Game.Click(god.Btn_Advance);
            // The advance raises the level to Lv.2 and closes the god head view. With 1000
            // diamonds going down to 750, 250 were spent.
            Assert.True(Game.WaitFor(() => Text(view, "GodHead/Level") == "Lv.2" && !god.gameObject.activeSelf));
            Assert.Equal(750, UserModel.Instance.Diamond);
        }

        [Fact]
        public void AnotherPlayersAttributesCoverTheCallersScreenUntilClosed()
        {
            // Builds a name from the process id and the clock ticks. For example, process 12345 at
            // ticks ending 67890 gives o345_67890, so repeated runs make a new player.
            string other = "o" + System.Diagnostics.Process.GetCurrentProcess().Id % 1000 + "_" + System.DateTime.Now.Ticks % 100000;
            Game.Login(other);
            // This other player is raised to level 98 on the server. The default player then signs
            // in and looks for the other player in the worship ranking.
            Game.Server.SetUserField(UserModel.Instance.Uid, "lv", 98);
            HUDView hud = Game.Login();
            var social = Open<SocialView>(hud.Btn_Friends);
            Game.Click(social.WorshipBtn);
            WorshipRankDetail row = null;
            // A row matches when its info text ends with a space followed by the other player's
            // name.
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<WorshipView>() != null && (row = Object.FindObjectOfType<WorshipView>().RankListGrid.GetComponentsInChildren<WorshipRankDetail>().FirstOrDefault(r => r.UserInfoText.text.EndsWith(" " + other))) != null));
            Player.Wait(0.5f);
            row.name = "row";
            Game.Click(row);
            Galletor.Hunter.View.Dialog.MemberBtnListDialog list = null;
            Assert.True(Game.WaitFor(() => (list = Object.FindObjectOfType<Galletor.Hunter.View.Dialog.MemberBtnListDialog>()) != null));
            Player.Wait(0.5f);
            // ViewInfo in the member button list opens the other player's attributes over the
            // caller's screen.
            Game.Click(list.transform.FindChild("Panel/ViewInfo"));
            AttributeView view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<AttributeView>()) != null && view.gameObject.activeInHierarchy));
            Assert.Equal(other, Text(view, "Name"));
            // While the other player's attributes are shown, the game status is ShowOtherUser, the
            // social view is hidden and the HUD attribute button is not active in the hierarchy.
            Assert.Equal(GameStatusMode.ShowOtherUser, MpassportController.Instance().CurGameStatusMode);
            Assert.False(social.gameObject.activeSelf);
            Assert.False(hud.Btn_Attribut.gameObject.activeInHierarchy);
            Player.Wait(0.5f);
            Game.Click(view.Btn_Close);
            // Closing disposes the view and restores the social view and the HUD button. All
            // RoleParent models under UI3DCamera must be gone before the status is checked again.
            Assert.True(Game.WaitFor(() => view.IsDisposed && social.gameObject.activeSelf && hud.Btn_Attribut.gameObject.activeInHierarchy));
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<UI3DCamera>().GetComponentsInChildren<RoleParent>().Length == 0));
            Assert.NotEqual(GameStatusMode.ShowOtherUser, MpassportController.Instance().CurGameStatusMode);
        }

        [Fact]
        public void TheTitleDialogShowsTheTitlesAndClosesAfterItsCountdown()
        {
            Game.Login();
            // The dialog is created and shown directly, not through the HUD. start is taken before
            // Init begins the countdown.
            var dialog = MonoView.Create<GetTitleDialog>().View;
            DialogSystem.Instance.Show(dialog);
            float start = Time.time;
            dialog.Init(new[] { 1, 2 });
            Assert.Equal(2, dialog.TitleNameGrid.transform.childCount);
            Assert.Equal("3秒后关闭", dialog.CountDownText.text);
            // Each step of the countdown must arrive within 1.1 seconds, and the close must come
            // within 2 more. Overall, 2.9 to 3.2 seconds must pass.
            Assert.True(Player.WaitUntil(() => dialog.CountDownText.text == "2秒后关闭", 1.1f));
            Assert.True(Player.WaitUntil(() => dialog.CountDownText.text == "1秒后关闭", 1.1f));
            Assert.True(Player.WaitUntil(() => dialog.IsDisposed, 2));
            Assert.InRange(Time.time - start, 2.9f, 3.2f);
        }

        [Fact]
        public void SkillPointsCatchUpByTheTimePassed()
        {
            HUDView hud = Game.Login();
            // Sets 3 points and a count time 650 seconds before server now. The expected 5/20 and
            // a countdown of 04:10 or just under fit a 300-second recovery: two points take 600 s,
            // leaving 250 s of the third.
            Game.Server.SetUserField(UserModel.Instance.Uid, "spoints", 3);
            SetUser("spoints_ct", TimeManager.NowServer - 650);
            var view = Open<MartialView>(hud.Btn_Martial);
            var detail = view.GetComponentInChildren<MartialDetail>();
            Assert.Equal("技能点：5/20", Text(detail, "Points"));
            // The pattern accepts 04:00 to 04:10, which allows for seconds that pass before the
            // text is read.
            Assert.Matches(@"^04:(0\d|10)后恢复1点$", Text(detail, "Recover"));
        }

        [Fact]
        public void ASlotClickInEachStateShowsItsPanel()
        {
            HUDView hud = Game.Login();
            var detail = Open<MartialView>(hud.Btn_Martial).GetComponentInChildren<MartialDetail>();
            // The empty Slot1 opens the martial list. Entry 2001 is expected to stay in state 3
            // and add no skill, while 1001 is learned and fills Slot1 at Lv.1. Clicking the filled
            // slot then shows the state panel with that skill's name.
            Click(detail, "Slots/Slot1");
            Assert.True(detail.transform.FindChild("MartialList").gameObject.activeSelf);
            Click(detail, "MartialList/Grid/2001");
            Assert.Equal(3, detail.transform.FindChild("MartialList/Grid/2001").GetComponent<MartialItem>().ItemState);
            Assert.Empty(UserModel.Instance.Skills);
            Click(detail, "MartialList/Grid/1001");
            Assert.True(Game.WaitFor(() => UserModel.Instance.Skills.SequenceEqual(new[] { 1001 })));
            Assert.Equal("Lv.1", Text(detail, "Slots/Slot1/Level"));
            Click(detail, "Slots/Slot1");
            Assert.True(detail.transform.FindChild("MartialState").gameObject.activeSelf);
            Assert.Equal("烈焰斩", Text(detail, "MartialState/Name"));
        }

        [Fact]
        public void ALockedTabShowsItsMessage()
        {
            HUDView hud = Game.Login();
            var view = Open<MartialView>(hud.Btn_Martial);
            // At a new player's level the button is refused with the Lv40 message, and the GodBody
            // panel stays hidden.
            Game.Click(view.UnderstandBtn);
            ConfirmDialog dialog = null;
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<ConfirmDialog>()) != null));
            Assert.Equal("神祭功能Lv40开启！", dialog.txt_content.text);
            Assert.False(view.transform.FindChild("bottom/GodBody").gameObject.activeSelf);
        }
    }
}
