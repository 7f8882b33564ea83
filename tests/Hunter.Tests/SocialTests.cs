/*
 * Drives the client through the arena, the worship ranking and guilds against the test server,
 * with each test building its own players first. Players other than the one on screen are made
 * over raw HTTP: Act logs a name in on the passport server and posts a game act with the returned
 * puid and sign, and Other uses Act to create a character and then writes fields onto it directly.
 * SignIn then plays the real login view as one of these players. Open, Rows, ClickIn, DialogText
 * and Confirm find views, list a grid's active rows and answer the current dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.Leaderboard;
using Galletor.Hunter.View.Login;
using Galletor.Hunter.View.Social;
using Galletor.Hunter.View.Society;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    /// <summary>The arena, friends and worship, and the guild (issues 15-17).</summary>
    public class SocialTests
    {
        /// <summary>
        /// The counter is bumped by NewName and by the guild-name tests. It is never reset, so each
        /// generated name within one process is new.
        /// </summary>
        static int names;
        static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// The process id modulo 1000 is joined to the counter. For example, process 12345 on its
        /// third call gives "S345_3", which keeps names from separate runs apart unless their ids
        /// collide modulo 1000.
        /// </summary>
        static string NewName() { return "S" + System.Diagnostics.Process.GetCurrentProcess().Id % 1000 + "_" + ++names; }

        static JObject Post(string url, Dictionary<string, string> form)
        {
            // The post blocks on the async call, and the whole reply body is parsed as JSON, so a
            // reply that is not JSON throws from JObject.Parse.
            var reply = http.PostAsync(url, new FormUrlEncodedContent(form)).GetAwaiter().GetResult();
            return JObject.Parse(reply.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }

        /// <summary>A game act sent as the named player by another client.</summary>
        static JObject Act(string name, string act, Dictionary<string, string> form = null)
        {
            // Every player made here logs in with the password "pw". The reply's data.puid and
            // data.sign are what the game act is sent with.
            var puinfo = (JObject)Post(Game.Server.PassportUrl + "?act=User.login", new Dictionary<string, string> { ["name"] = name, ["pwd"] = "pw" })["data"];
            // A null form becomes an empty one. A form passed in is changed in place when puid and
            // sign are added to it.
            form = form ?? new Dictionary<string, string>();
            form["puid"] = (string)puinfo["puid"];
            form["sign"] = (string)puinfo["sign"];
            return Post(Game.Server.GameUrl + "?act=" + act, form);
        }

        /// <summary>Another player on the server, with its character and the given fields.</summary>
        static string Other(object fields = null)
        {
            string name = NewName();
            Act(name, "Index.main");
            Act(name, "User.main", new Dictionary<string, string> { ["name"] = name, ["sex"] = "1" });
            // The fields are written after User.main has made the character, so they replace the
            // new character's values for those fields.
            if (fields != null) Game.Server.SetUser(name, JObject.FromObject(fields));
            return name;
        }

        /// <summary>The named player signs in through the login view and reaches the main screen.</summary>
        internal static HUDView SignIn(string name)
        {
            Game.Start();
            LoginView login = null;
            // The wait also requires a current server, so the click goes out only after the server
            // list has loaded.
            Assert.True(Game.WaitFor(() => (login = Object.FindObjectOfType<LoginView>()) != null && Galletor.Hunter.Model.Login.LoginModel.Instance.CurrentServer != null));
            Player.Wait(0.5f);
            login.nameInput.text = name;
            login.pwdInput.text = "pw";
            Game.Click(login.loginBtn);
            HUDView hud = null;
            // Both the HUD label and UserModel must carry the name, so a HUD left over from
            // another player does not satisfy the wait.
            Assert.True(Game.WaitFor(() => (hud = Object.FindObjectOfType<HUDView>()) != null && hud.Txt_Name.text == name && UserModel.Instance.UserName == name));
            Game.CloseOffLineFight();
            return hud;
        }

        static T Open<T>(Button button) where T : Component
        {
            // The method clicks, waits for any live instance of T, and gives it half a second
            // before returning it.
            Game.Click(button);
            T view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<T>()) != null));
            Player.Wait(0.5f);
            return view;
        }

        /// <summary>Rows share one name; the clicked row gets its own so the click's path finds it.</summary>
        static void ClickIn(Component row, Component target)
        {
            // The sibling index makes the name unique within the grid. For example, the third row
            // becomes "row2".
            row.name = "row" + row.transform.GetSiblingIndex();
            Game.Click(target);
        }

        static List<T> Rows<T>(Transform grid) where T : Component
        {
            // Inactive children are skipped, so hidden rows are not counted. A child without a T
            // component adds a null entry to the list.
            return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<T>()).ToList();
        }

        static string DialogText()
        {
            var dialog = DialogSystem.Instance.CurDialog;
            // The method returns null when no dialog is open or when the open dialog is neither a
            // ConfirmDialog nor an AffirmDialog.
            return dialog is ConfirmDialog ? ((ConfirmDialog)dialog).txt_content.text : dialog is AffirmDialog ? ((AffirmDialog)dialog).txt_content.text : null;
        }

        static void Confirm()
        {
            var dialog = DialogSystem.Instance.CurDialog;
            Player.Wait(0.3f);
            // Any dialog that is not a ConfirmDialog is cast to AffirmDialog, so this must only be
            // called while one of those two is open. The waits before and after the click let the
            // dialog appear and close.
            Game.Click(dialog is ConfirmDialog ? ((ConfirmDialog)dialog).Ok : ((AffirmDialog)dialog).Ok);
            Player.Wait(0.3f);
        }

        /// <summary>Opens the arena and taps away the arena guide's tip, which a new character sees there.</summary>
        static LeaderboardView Arena(HUDView hud)
        {
            var view = Open<LeaderboardView>(hud.Btn_Leaderboard);
            TipsDialog tip = null;
            Assert.True(Game.WaitFor(() => (tip = Object.FindObjectOfType<TipsDialog>()) != null));
            // The tip is dismissed by clicking its BackMask child through its scene path.
            Player.Click(Game.Path(tip.transform.Find("BackMask")));
            Player.Wait(0.3f);
            return view;
        }

        static LeaderboardView OpenArena(object fields)
        {
            // One extra player is made first, so the signed-in player has at least one opponent.
            Other();
            var view = Arena(SignIn(Other(fields)));
            // A non-empty time label marks the arena's data as loaded. Every arena test waits for
            // it before reading anything.
            Assert.True(Game.WaitFor(() => view.Txt_Time.text.Length > 0));
            return view;
        }

        [Fact]
        public void ArenaChallengeTabShowsServerOpponents()
        {
            // Players a and b exist before me, so both should appear among my opponents, and b's
            // row should show level 20.
            string a = Other(), b = Other(new { lv = 20 }), me = Other(new { lv = 10 });
            var view = Arena(SignIn(me));
            Assert.True(Game.WaitFor(() => view.Txt_Time.text.Length > 0));
            // A fresh player is expected to start with 10/10 challenges, an outbreak count of X0
            // and no cooldown.
            Assert.Contains("10/10", view.Txt_Time.text);
            Assert.Equal("X0", view.Txt_Outbreak.text);
            var rows = Rows<ChallengeItem>(view.Tf_ItemList);
            var rowB = rows.Single(r => r.Txt_Name.text == b);
            Assert.Equal("LV.20", rowB.Txt_Level.text);
            Assert.Contains(rows, r => r.Txt_Name.text == a);
            Assert.True(rowB.Btn_Challenge.gameObject.activeSelf);
            Assert.Contains("挑战冷却时间：00:00", view.Txt_CD.text);
        }

        static int Rank(string text)
        {
            // The digits between the two characters are captured, so "第7名" gives 7. Text without
            // that pattern leaves the group empty, and int.Parse then throws.
            return int.Parse(System.Text.RegularExpressions.Regex.Match(text, "第(\\d+)名").Groups[1].Value);
        }

        [Fact]
        public void ArenaChallengeSendsBattleAndRefetchesOpponents()
        {
            // Attack 1000 lets me beat the fresh b. The test expects me to take b's old rank
            // afterwards.
            string b = Other(), me = Other(new { lv = 10, attack = 1000 });
            var view = Arena(SignIn(me));
            Assert.True(Game.WaitFor(() => view.Txt_Time.text.Length > 0));
            var rowB = Rows<ChallengeItem>(view.Tf_ItemList).Single(r => r.Txt_Name.text == b);
            int rankB = Rank(rowB.Txt_Rank.text), credit = UserModel.Instance.Credit;
            ClickIn(rowB, rowB.Btn_Challenge);
            // A won challenge uses one attempt (9/10), adds 10 credit and moves me to b's rank.
            // The cooldown label then turns red.
            Assert.True(Game.WaitFor(() => view.Txt_Time.text.Contains("9/10")));
            Assert.Equal(credit + 10, UserModel.Instance.Credit);
            Assert.Equal(rankB, Rank(view.Txt_Rank.text));
            Player.Wait(0.1f);
            Assert.Contains("color=red", view.Txt_CD.text);
        }

        [Fact]
        public void ArenaRedDotFollowsBattlesAndCooldown()
        {
            string b = Other(), me = Other(new { lv = 10 });
            HUDView hud = SignIn(me);
            Game.StopIdleFights();
            // This dot under the leaderboard button is expected to be on while a challenge is
            // available.
            GameObject dot = hud.Btn_Leaderboard.transform.Find("HUD_LeaderBoardBtn/Tips").gameObject;
            Assert.True(Game.WaitFor(() => dot.activeSelf));
            var view = Arena(hud);
            Assert.True(Game.WaitFor(() => view.Txt_Time.text.Length > 0));
            var rowB = Rows<ChallengeItem>(view.Tf_ItemList).Single(r => r.Txt_Name.text == b);
            ClickIn(rowB, rowB.Btn_Challenge);
            Assert.True(Game.WaitFor(() => view.Txt_Time.text.Contains("9/10")));
            Assert.False(dot.activeSelf);
            // The test expects the challenge cooldown to have ended within 602 seconds of play,
            // which turns the dot back on.
            Player.Wait(602);
            Assert.True(dot.activeSelf);
        }

        [Fact]
        public void ArenaOutbreakChangesTheCount()
        {
            var view = OpenArena(new { lv = 10, diamond = 100 });
            // Pinning the server's roll at 0.05 makes the outbreak succeed. The finally block puts
            // the random roll back, so later tests are not affected.
            Game.Server.OutbreakRoll = () => 0.05;
            try
            {
                Game.Click(view.Btn_Outbreak);
                // The confirm text must show a price of 10 diamonds, which the drop from 100 to 90
                // confirms.
                Assert.Contains("10钻石", DialogText());
                Confirm();
                Assert.True(Game.WaitFor(() => view.Txt_Outbreak.text == "X1"));
                Assert.Equal(90, UserModel.Instance.Diamond);
            }
            finally
            {
                Game.Server.OutbreakRoll = System.Random.Shared.NextDouble;
            }
        }

        [Fact]
        public void ArenaOutbreakWithTooFewDiamondsAsksToRecharge()
        {
            var view = OpenArena(new { lv = 10, diamond = 0 });
            Game.Click(view.Btn_Outbreak);
            // With no diamonds, confirming leads to a second dialog that offers a recharge, and
            // the outbreak count stays at X0.
            Confirm();
            Assert.Equal("您的钻石不足，是否需要进行充值？", DialogText());
            Assert.Equal("X0", view.Txt_Outbreak.text);
        }

        [Fact]
        public void ArenaRankingPages()
        {
            // Eleven players here, plus two from OpenArena, give more than ten ranks, so the total
            // list needs a second page.
            for (int i = 0; i < 11; i++) Other();
            var view = OpenArena(new { lv = 10 });
            Game.Click(view.SBar.transform.Find("TotalListBtn").GetComponent<Button>());
            Assert.True(Game.WaitFor(() => view.PageText.text == "1" && Rows<ChallengeItem>(view.Tf_TotalList).Count == 10));
            Assert.Contains("第1名", Rows<ChallengeItem>(view.Tf_TotalList)[0].Txt_Rank.text);
            // The top row of the total list shows no challenge button.
            Assert.False(Rows<ChallengeItem>(view.Tf_TotalList)[0].Btn_Challenge.gameObject.activeSelf);
            Game.Click(view.Btn_Next);
            Assert.True(Game.WaitFor(() => view.PageText.text == "2"));
            // Page two starts at rank 11, so each page holds ten ranks.
            Assert.Contains("第11名", Rows<ChallengeItem>(view.Tf_TotalList)[0].Txt_Rank.text);
            Game.Click(view.Btn_Prev);
            Assert.True(Game.WaitFor(() => view.PageText.text == "1"));
        }

        static WorshipView OpenWorship(string me)
        {
            var social = Open<SocialView>(SignIn(me).Btn_Friends);
            Game.Click(social.WorshipBtn);
            WorshipView view = null;
            // A non-empty page label marks the worship list as loaded.
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<WorshipView>()) != null && view.PageText.text.Length > 0));
            Player.Wait(0.5f);
            return view;
        }

        [Fact]
        public void WorshipListShowsServerPlayersPageByPage()
        {
            for (int i = 0; i < 11; i++) Other();
            // The level-99 player is made after eleven default players and is expected at the top
            // of page one.
            string top = Other(new { lv = 99 }), me = Other();
            var view = OpenWorship(me);
            var rows = Rows<WorshipRankDetail>(view.RankListGrid.transform);
            Assert.Equal(10, rows.Count);
            Assert.Contains(top, rows[0].UserInfoText.text);
            Assert.Contains("LV99", rows[0].UserInfoText.text);
            Assert.StartsWith("1/", view.PageText.text);
            Assert.True(view.MyRankText.text.Length > 0);
            Game.Click(view.RightBtn);
            Player.Wait(0.3f);
            Assert.StartsWith("2/", view.PageText.text);
            // The first row on page two shows rank 11.
            Assert.Equal("11", Rows<WorshipRankDetail>(view.RankListGrid.transform)[0].RankText.text);
        }

        [Fact]
        public void WorshipGreysTheRowAndCounts()
        {
            string top = Other(new { lv = 98 }), me = Other();
            var view = OpenWorship(me);
            var row = Rows<WorshipRankDetail>(view.RankListGrid.transform).First(r => r.UserInfoText.text.Contains(top));
            string before = row.WorshipText.text;
            ClickIn(row, row.WorshipButton);
            // The worship button turning non-interactable is the sign that the reply arrived. The
            // daily count then reads 1/10.
            Assert.True(Game.WaitFor(() => !row.WorshipButton.interactable));
            Assert.NotEqual(before, row.WorshipText.text);
            Assert.Contains("1/10", view.LastWorshipTimeText.text);
            Assert.True(row.AddExpText.gameObject.activeSelf);
        }

        [Fact]
        public void WorshipPastTheLimitSendsNothing()
        {
            // Ten players are made at level 96 and one at level 100. others[10] is the level-100
            // player, whom the client later tries to worship.
            var others = Enumerable.Range(0, 11).Select(i => Other(new { lv = i < 10 ? 96 : 100 })).ToList();
            string me = Other();
            JArray list = (JArray)Act(me, "Ranking.main", new Dictionary<string, string> { ["type"] = "lv" })["data"]["list"];
            // Each player's uid is looked up by name in the level ranking.
            var uids = others.Select(n => (string)list.First(e => (string)e["name"] == n)["uid"]).ToList();
            // Sent in the session me signed in on: the act's puid field names the player worshipped.
            Act(me, "Index.main");
            // Ten worships are posted directly, so the client opens with the daily limit already
            // used up (10/10).
            foreach (string uid in uids.Take(10))
                Post(Game.Server.GameUrl + "?act=Ranking.worShipOpt", new Dictionary<string, string> { ["puid"] = uid });
            var view = OpenWorship(me);
            Assert.Contains("10/10", view.LastWorshipTimeText.text);
            var row = Rows<WorshipRankDetail>(view.RankListGrid.transform).First(r => r.UserInfoText.text.Contains(others[10]));
            // The button still looks available, so the click reaches the client's own limit check.
            Assert.True(row.WorshipButton.interactable);
            ClickIn(row, row.WorshipButton);
            Player.Wait(0.5f);
            Assert.Equal("今日膜拜次数已用完", DialogText());
            list = (JArray)Act(me, "Ranking.main", new Dictionary<string, string> { ["type"] = "lv" })["data"]["list"];
            // Reading the ranking again shows that others[10] still has zero worships, meaning the
            // refused click changed nothing on the server.
            Assert.Equal(0, (int)list.First(e => (string)e["name"] == others[10])["worship"]);
        }

        [Fact]
        public void ClosingAProfileFromTheWorshipRankingReturnsToIt()
        {
            string me = Other(new { attack = 100000 });
            var view = OpenWorship(me);
            Game.Click(view.BattleNumBtn);
            WorshipRankDetail row = null;
            Assert.True(Game.WaitFor(() => (row = Rows<WorshipRankDetail>(view.RankListGrid.transform).FirstOrDefault(r => r.UserInfoText.text.EndsWith(" " + me) && r.UserBattleNumGO.activeSelf)) != null));
            // Clicking the row itself opens the member button list, from which the profile is
            // viewed.
            ClickIn(row, row);
            MemberBtnListDialog list = null;
            Assert.True(Game.WaitFor(() => (list = Object.FindObjectOfType<MemberBtnListDialog>()) != null));
            Player.Wait(0.5f);
            Game.Click(list.transform.Find("Panel/ViewInfo"));
            AttributeView profile = null;
            Assert.True(Game.WaitFor(() => (profile = Object.FindObjectOfType<AttributeView>()) != null && profile.gameObject.activeInHierarchy));
            Player.Wait(0.5f);
            Game.Click(profile.Btn_Close);
            WorshipView back = null;
            // The closed profile must be disposed, and a new WorshipView instance (not the old
            // reference) must be active with battle-number rows shown.
            Assert.True(Game.WaitFor(() => profile.IsDisposed && (back = Object.FindObjectOfType<WorshipView>()) != null && back != view && back.gameObject.activeInHierarchy
                && Rows<WorshipRankDetail>(back.RankListGrid.transform).Any(r => r.UserBattleNumGO.activeSelf)));
            // The reopened view keeps the battle-number tab selected.
            Assert.True(back.BattleNumBtn.transform.Find("Select").gameObject.activeSelf);
        }

        /// <summary>
        /// These fields are meant to meet every guild-creation condition. The create test expects
        /// all 500 diamonds and some gold to be spent.
        /// </summary>
        static readonly object Founder = new { lv = 30, viplv = 1, gold = 3000000, diamond = 500 };

        [Fact]
        public void GuildCreateShowsItsInfoAndRefusesBadNames()
        {
            string me = Other(Founder);
            var view = Open<SocietyView>(SignIn(me).Btn_Society);
            // A new player sees the create panel, and each of the four condition rows shows its
            // check image.
            Assert.True(view.CreateSocietyPanel.activeSelf);
            for (int i = 0; i < 4; i++)
                Assert.True(view.CreateInfoText.transform.GetChild(i).Find("Image").gameObject.activeSelf);
            Game.Click(view.Create_CreateSocietyBtn);
            Assert.Equal("请输入公会名称", DialogText());
            Confirm();
            // An eight-character name is refused with a length message before any request is sent.
            view.Create_Input.text = "十二三四五六七八";
            Game.Click(view.Create_CreateSocietyBtn);
            Assert.Equal("公会名称大于七个字", DialogText());
            Confirm();
            // The guild name draws on the shared counter, so each name is new within the process.
            string guild = "G" + names++;
            view.Create_Input.text = guild;
            Game.Click(view.Create_CreateSocietyBtn);
            Assert.True(Game.WaitFor(() => DialogText() == "创建成功"));
            Confirm();
            var panel = view.SocietyMemberPanel;
            Assert.True(Game.WaitFor(() => panel.NameText.text == guild));
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(me, panel.LeaderText.text);
            Assert.Equal("1", panel.MemberNumText.text);
            Assert.NotEqual(0, UserModel.Instance.SocietyId);
            Assert.Equal(0, UserModel.Instance.Diamond);
            Assert.True(UserModel.Instance.Gold < 3000000);
        }

        [Fact]
        public void GuildCreateRefusedWithoutTheDiamonds()
        {
            string me = Other(new { lv = 30, viplv = 1, gold = 3000000 });
            var view = Open<SocietyView>(SignIn(me).Btn_Society);
            // Without diamonds, the fourth condition row shows no check image and creation is
            // refused.
            Assert.False(view.CreateInfoText.transform.GetChild(3).Find("Image").gameObject.activeSelf);
            view.Create_Input.text = "G" + names++;
            Game.Click(view.Create_CreateSocietyBtn);
            Assert.Equal("条件不满足无法创建", DialogText());
        }

        [Fact]
        public void GuildListPages()
        {
            // Eleven guilds are created, each by its own founder through the raw act.
            for (int i = 0; i < 11; i++)
                Act(Other(Founder), "Sociaty.create", new Dictionary<string, string> { ["name"] = "L" + names++ });
            string me = Other();
            // The server's own guild total sets the expected page count, so guilds left by earlier
            // tests are counted too.
            int total = ((JArray)Act(me, "Sociaty.main")["data"]["list"]).Count;
            var view = Open<SocietyView>(SignIn(me).Btn_Society);
            Game.Click(view.Btn_SocietyList);
            // This is ceiling division by ten: 11 guilds give (11 + 9) / 10 = 2 pages, 20 give 2,
            // and 21 give 3.
            int pages = (total + 9) / 10;
            Assert.True(Game.WaitFor(() => view.SocietyListPage.text == "1/" + pages));
            // The first page holds ten rows, and the left button is hidden.
            Assert.Equal(10, view.List_SocietyList.transform.childCount);
            Assert.False(view.Btn_Left.gameObject.activeSelf);
            Game.Click(view.Btn_Right);
            Player.Wait(0.3f);
            Assert.Equal("2/" + pages, view.SocietyListPage.text);
            Assert.True(view.Btn_Left.gameObject.activeSelf);
        }

        [Fact]
        public void GuildSearchWithNoResultSaysSo()
        {
            var view = Open<SocietyView>(SignIn(Other()).Btn_Society);
            Game.Click(view.Btn_SearchSociety);
            Player.Wait(0.3f);
            // A search with empty input opens no dialog. Only a named search with no match shows
            // the no-result message.
            Game.Click(view.Btn_Search);
            Player.Wait(0.5f);
            Assert.Null(DialogSystem.Instance.CurDialog);
            view.SearchInput.text = "nosuchguild";
            Game.Click(view.Btn_Search);
            Assert.True(Game.WaitFor(() => DialogText() == "未找到任何公会"));
        }
    }
}
