using System.Linq;
using System.Reflection;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.LvUpView;
using Galletor.Hunter.View.Mail;
using Galletor.Hunter.View.Props;
using Galletor.Hunter.View.Shop;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class HudTests
    {
        /// <summary>The dialogs under the DialogLayer, hidden ones included.</summary>
        static T[] Dialogs<T>() where T : Component
        {
            // Passing true includes inactive children, so a level-up dialog that has been hidden
            // but not destroyed is still returned; Object.FindObjectOfType would skip it.
            return GameObject.FindWithTag(LayerTagNames.DialogLayer).GetComponentsInChildren<T>(true);
        }

        static bool Tips(HUDView hud, string button, string marker)
        {
            // Builds a path such as "TopBtns/EmailBtn/HUD_EmailBtn/Tips" under the HUD and reads
            // the dot's own activeSelf flag, so the result ignores whether a parent is hidden;
            // Find returns null, and this line then throws, if any part of the path is missing.
            return hud.transform.Find("TopBtns/" + button + "/" + marker + "/Tips").gameObject.activeSelf;
        }

        [Fact]
        public void LockedButtonShowsLevelConfirmAndUnlockedOneOpensScreen()
        {
            // A default character is below level 10, so the leaderboard button only shows the
            // unlock-level text while the store opens its screen.
            HUDView hud = Game.Login();
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Leaderboard);
            ConfirmDialog confirm = null;
            Assert.True(Game.WaitFor(() => (confirm = Object.FindObjectOfType<ConfirmDialog>()) != null));
            Assert.Equal("天榜功能Lv10开启！", confirm.txt_content.text);
            Game.Click(hud.Btn_Store);
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<ShopView>() != null));
        }

        /// <summary>A new character of that level (HUNTER_START_LEVEL), on the main screen.</summary>
        static HUDView LoginAt(int level)
        {
            // Game.Login picks this up for the new character; the finally clears it even if login
            // throws, so later tests start at the default level.
            System.Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", level.ToString());
            try { return Game.Login(); }
            finally { System.Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", null); }
        }

        [Fact]
        public void PendingGuideShowsUntilUpdateGuideMarksIt()
        {
            // At level 10 the leaderboard has a pending guide, which shows as the AlfaImage
            // highlight on its button.
            HUDView hud = LoginAt(10);
            GameObject highlight = hud.Btn_Leaderboard.transform.Find("AlfaImage").gameObject;
            Assert.True(Game.WaitFor(() => highlight.activeSelf));
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Leaderboard);
            TipsDialog tips = null;
            Assert.True(Game.WaitFor(() => (tips = Object.FindObjectOfType<TipsDialog>()) != null));
            // Opening the tips hides the highlight at once; the guide flag clears only after the
            // tips are closed through BackMask.
            Assert.False(highlight.activeSelf);
            Player.Wait(0.5f);
            Player.Click(Game.Path(tips.transform.Find("BackMask")));
            Assert.True(Game.WaitFor(() => !LeaderboardController.Instance.arena_guide));
            // The reference is kept so the wait below can tell when signing in again has replaced
            // the start-of-game data; checking arena_guide before that would read the stale copy.
            var before = ShowIconTipsController.Instance.InitData;
            // Signing in again under the same name shows whether the server kept the guide as
            // done: the flag and the highlight stay off.
            hud = SocialTests.SignIn(UserModel.Instance.UserName);
            Assert.True(Game.WaitFor(() => ShowIconTipsController.Instance.InitData != before));
            Assert.False(LeaderboardController.Instance.arena_guide);
            Assert.False(hud.Btn_Leaderboard.transform.Find("AlfaImage").gameObject.activeSelf);
        }

        [Fact]
        public void IdleFightsLevelUpAcrossUnlockLevelWithUnlockDialogsAndGift()
        {
            // Starting at 9 and giving skill 3001 on the server lets idle fights carry the
            // character across level 10; the 120-second wait allows for the fights.
            HUDView hud = LoginAt(9);
            Game.Server.SetUserField(UserModel.Instance.Uid, "skills", new Newtonsoft.Json.Linq.JArray(3001));
            PropsView gift = null;
            // The level gift appears before any level-up dialog, and the level-up dialogs follow
            // only after it is closed.
            Assert.True(Game.WaitFor(() => (gift = Object.FindObjectOfType<PropsView>()) != null, 120));
            Assert.Equal("LV.10", hud.Txt_Level.text);
            Assert.Equal("5级礼包", gift.Name.text);
            Player.Wait(0.5f);
            Player.Click(Game.Path(gift.transform.Find("BackMask")));
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<LvUpDialog>() != null));
            LvUpDialog first = Object.FindObjectOfType<LvUpDialog>();
            Assert.Equal("恭喜升到10级", first.LevelText.text);
            Assert.Equal("开启新系统：强化", first.FunctionText.text);
            Player.Wait(0.5f);
            Player.Click(Game.Path(first.transform.Find("BackClick")));
            // Dialogs is used rather than FindObjectOfType because the first dialog may still be
            // under the layer, hidden; the d != first filter waits for a second one with the
            // leaderboard unlock text.
            Assert.True(Game.WaitFor(() => Dialogs<LvUpDialog>().Any(d => d != first && d.FunctionText.text == "开启新系统：天榜")));
            LvUpDialog second = Dialogs<LvUpDialog>().First(d => d != first);
            Player.Wait(0.5f);
            Player.Click(Game.Path(second.transform.Find("BackClick")));
            // The skill dialog comes after both unlock dialogs, so the order of the three asserts
            // follows the order in which they appear.
            Assert.True(Game.WaitFor(() => Dialogs<LvUpDialog>().Any(d => d.FunctionText.text == "学会新技能：雷霆一击")));
        }

        [Fact]
        public void LevelUpOffersAHeldLevelGiftForUse()
        {
            HUDView hud = Game.Login();
            // Waiting for item 100 makes sure the gift is in the bag before the level changes,
            // since the test expects that held gift to be offered.
            Assert.True(Game.WaitFor(() => PackageModel.Instance.GetItemByItemId(100) != null));
            // The level is changed only on the server; the test expects the client to show LV.5
            // and offer the gift once the attribute button has been clicked.
            Game.Server.SetUserField(UserModel.Instance.Uid, "lv", 5);
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Attribut);
            PropsView tips = null;
            Assert.True(Game.WaitFor(() => (tips = Object.FindObjectOfType<PropsView>()) != null));
            Assert.Equal("LV.5", hud.Txt_Level.text);
            Assert.Equal("5级礼包", tips.Name.text);
            Player.Wait(0.5f);
            Game.Click(tips.Buttons.transform.Find("use_btn"));
            // Using the gift from its tips removes item 100 from the bag entirely.
            Assert.True(Game.WaitFor(() => PackageModel.Instance.GetItemByItemId(100) == null));
        }

        [Fact]
        public void CombatScreenAfterTheBagBringsBackTheTopButtons()
        {
            HUDView hud = Game.Login();
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Package);
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<Galletor.Hunter.View.Package.PackageView>() != null));
            // The bag screen hides the top buttons; going back to combat through Btn_Index must
            // show them again, and the mail button must then work.
            Assert.False(hud.GO_TopBtns.activeSelf);
            Game.Click(hud.Btn_Index);
            Assert.True(Game.WaitFor(() => Galletor.Hunter.Controller.CombatUI.CombatUIController.Instance.IsShowingCombat));
            Assert.True(hud.GO_TopBtns.activeSelf);
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Email);
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<MailView>() != null));
        }

        [Fact]
        public void NoticeScrollsThenClears()
        {
            HUDView hud = Game.Login();
            // The notice text is prefixed with the sender's name, and the society name is hidden
            // while a notice is showing.
            HUDController.Instance.SetNotice(MsgJsonData.GetJsonString("hello"));
            Assert.Equal(UserModel.Instance.UserName + ":hello", hud.NoticeText.text);
            Assert.False(hud.Txt_SocietyName.gameObject.activeSelf);
            float start = hud.NoticeText.transform.localPosition.x;
            Player.Wait(1f);
            // A smaller x after one second shows that the text scrolls to the left.
            Assert.True(hud.NoticeText.transform.localPosition.x < start);
            // About 19 seconds after it is set, the notice has ended: the text is empty and the
            // society name is back.
            Player.Wait(18f);
            Assert.Equal("", hud.NoticeText.text);
            Assert.True(hud.Txt_SocietyName.gameObject.activeSelf);
        }

        [Fact]
        public void RedDotRegistersWithItsButtonAndFollowsItsRule()
        {
            // This is the same set-and-clear pattern as LoginAt, written inline.
            System.Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", "10");
            HUDView hud;
            try { hud = Game.Login(); }
            finally { System.Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", null); }
            Player.Wait(0.5f);
            Assert.True(Tips(hud, "EmailBtn", "HUD_EmailBtn"));
            // Clearing and showing the HUD again with MailNum at 0 rebuilds the tips, so the mail
            // dot follows its rule; the rebuilt view is read from HUDController.Instance.View, not
            // from the earlier hud.
            HUDController.Instance.Clear();
            UserModel.Instance.MailNum = 0;
            HUDController.Instance.Show();
            Player.Wait(0.5f);
            Assert.False(Tips(HUDController.Instance.View, "EmailBtn", "HUD_EmailBtn"));
            // the arena's rule reads the start-of-game data: battles left and no cooldown
            Assert.True(HUDController.Instance.View.transform.Find("Bottom/LeaderboardBtn/HUD_LeaderBoardBtn/Tips").gameObject.activeSelf);
        }

        static MailDetail[] Rows()
        {
            // Without the includeInactive flag only active rows are counted, so a removed or
            // hidden row drops out of the count.
            return Object.FindObjectOfType<MailView>().GridPanel.GetComponentsInChildren<MailDetail>();
        }

        static MailView OpenMail(HUDView hud)
        {
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Email);
            // A new character starts with three mails; waiting for all three keeps a half-filled
            // list from being read.
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<MailView>() != null && Rows().Length == 3));
            Player.Wait(0.5f);
            return Object.FindObjectOfType<MailView>();
        }

        /// <summary>A pointer click on that row's button (rows share one name, so a path would reach the first).</summary>
        static void Take(string title)
        {
            var go = Rows().First(r => r.TitleText.text == title).GetBtn.gameObject;
            // The click event is sent straight to that row's own button object, so rows that share
            // a name are told apart by their title.
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        [Fact]
        public void TakingAttachmentRemovesMailAndFillsBag()
        {
            HUDView hud = Game.Login();
            // The Local kind makes ToUnixTimeSeconds apply the machine's offset, so the three
            // creation times are 0 s, 2 hours and 28 days before one fixed local noon.
            long day = new System.DateTimeOffset(new System.DateTime(2026, 3, 5, 12, 0, 0, System.DateTimeKind.Local)).ToUnixTimeSeconds();
            Game.Server.SetMailField(UserModel.Instance.Uid, "开服补偿", "ct", day);
            Game.Server.SetMailField(UserModel.Instance.Uid, "欢迎来到游戏", "ct", day - 7200);
            Game.Server.SetMailField(UserModel.Instance.Uid, "新手奖励", "ct", day - 28 * 86400); // the 5th of the month before
            MailView mail = OpenMail(hud);
            // The rows are listed newest first, matching the creation times set above.
            Assert.Equal(new[] { "开服补偿", "欢迎来到游戏", "新手奖励" }, Rows().Select(r => r.TitleText.text));
            Assert.Equal("3/20", mail.MailNum.text);
            // Item 30001 is counted before taking the mail; the attachment of that mail adds 5.
            int stones = PackageModel.Instance.GetItemNumById(30001);
            Take("新手奖励");
            // The counter shows the mail count over 20 and drops from 3/20 to 2/20 once the mail
            // is taken.
            Assert.True(Game.WaitFor(() => mail.MailNum.text == "2/20"));
            Assert.DoesNotContain(Rows(), r => r.TitleText.text == "新手奖励");
            Assert.Equal(stones + 5, PackageModel.Instance.GetItemNumById(30001));
        }

        [Fact]
        public void DeletingRemovesMailAndFailedReplyKeepsList()
        {
            MailView mail = OpenMail(Game.Login());
            MailDetail welcome = Rows().First(r => r.TitleText.text == "欢迎来到游戏");
            // The private _vo record is read by reflection before the row is removed, so the same
            // mail can be requested again after it is gone.
            var vo = (Galletor.Hunter.Model.Mail.MailVo)typeof(MailDetail).GetField("_vo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(welcome);
            Take("欢迎来到游戏");
            Assert.True(Game.WaitFor(() => mail.MailNum.text == "2/20"));
            Assert.Equal(2, Rows().Length);
            // Asking for the already-taken mail again must leave both the counter and the rows
            // unchanged after the reply.
            Galletor.Hunter.Controller.Mail.MailController.Instance.GetMail(vo);
            Player.Wait(1f);
            Assert.Equal("2/20", mail.MailNum.text);
            Assert.Equal(2, Rows().Length);
        }

        [Fact]
        public void MailRedDotGoesWithLastMail()
        {
            HUDView hud = Game.Login();
            OpenMail(hud);
            Assert.True(Tips(hud, "EmailBtn", "HUD_EmailBtn"));
            Take("新手奖励");
            Assert.True(Game.WaitFor(() => Rows().Length == 2));
            Take("开服补偿");
            Assert.True(Game.WaitFor(() => Rows().Length == 1));
            // With one mail left the dot stays on; it goes off only when the last row is gone.
            Assert.True(Tips(hud, "EmailBtn", "HUD_EmailBtn"));
            Take("欢迎来到游戏");
            Assert.True(Game.WaitFor(() => Rows().Length == 0));
            Assert.False(Tips(hud, "EmailBtn", "HUD_EmailBtn"));
        }
    }
}
