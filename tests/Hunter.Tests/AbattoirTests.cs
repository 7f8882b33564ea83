/*
 * End-to-end UI tests for the abattoir team tab. Each test logs the game's player in, opens the
 * tab through the adventure controller, clicks real buttons, then polls until a view, a dialog or
 * model state changes. Other accounts act on the server through GuildApplyTests.Act, which takes
 * an account, an action name and form fields, so joins, invitations, matches and friend requests
 * come from a second player. OpenAbattoir has to run before any AbattoirView is read. CreateTeam
 * builds on it and leaves the player as the sole member and leader of a new team. The tests read
 * ids from the shared singletons AbattoirModel and UserModel after these helpers have run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Adventure.SenceCopy;
using Galletor.Hunter.View.Dialog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class AbattoirTests
    {
        /// <summary>Logs in and opens the abattoir tab while it is open (the window set and the chat joined here; the tab's level gate is the adventure screen's).</summary>
        static AbattoirView OpenAbattoir()
        {
            Game.Login();
            // The tab's window runs from one minute before server time to one hour after it, so it
            // stays open for the whole test. For example, a server time of 1000 gives a window
            // from 940 to 4600.
            AbattoirModel.Instance.InitAbattoir((int)TimeManager.NowServer - 60, (int)TimeManager.NowServer + 3600);
            ChatManager.Instance.JoinWorldChannel();
            // A fixed real-time pause follows the chat channel join, with no condition checked,
            // before the tab is shown.
            System.Threading.Thread.Sleep(300);
            AdventureController.Instance.Show(ModuleEnum.Abattoir);
            AbattoirView view = null;
            // The view is found and captured inside the same polled lambda, so the assertion fails
            // if the view never appears within WaitFor.
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<AbattoirView>()) != null));
            Player.Wait(0.5f);
            return view;
        }

        /// <summary>
        /// Three clicks in order: the team panel button, the create button that opens
        /// AbattoirCreateTeamDlg, then its Btn_Create. The tests treat AddMemberGO becoming active
        /// as proof that the player is in a team.
        /// </summary>
        static AbattoirView CreateTeam()
        {
            AbattoirView view = OpenAbattoir();
            Game.Click(view.Btn_CreateTeam);
            Assert.True(Game.WaitFor(() => view.AbattoirTeamGO.activeSelf));
            Player.Wait(0.5f);
            Game.Click(view.AbattoirCreateBtn);
            AbattoirCreateTeamDlg dlg = null;
            Assert.True(Game.WaitFor(() => (dlg = Object.FindObjectOfType<AbattoirCreateTeamDlg>()) != null));
            Player.Wait(0.5f);
            Game.Click(dlg.Btn_Create);
            Assert.True(Game.WaitFor(() => view.AddMemberGO.activeSelf));
            return view;
        }

        [Fact]
        public void CreatingTeamShowsYouAsLeader()
        {
            AbattoirView view = CreateTeam();
            // Row 0 of MemberGrid is taken as the player's own row, and the name check searches
            // every Text under it.
            AbattoirMemberView me = view.MemberGrid.transform.GetChild(0).GetComponent<AbattoirMemberView>();
            // The leader id is compared through ToString, so its text form must equal the Uid
            // string exactly.
            Assert.Equal(Singleton<UserModel>.Instance.Uid, AbattoirModel.Instance.GetLeaderId().ToString());
            Assert.True(view.Btn_StartBattle.gameObject.activeSelf);
            Assert.Contains(me.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == Singleton<UserModel>.Instance.UserName);
        }
    
        [Fact]
        public void NonLeaderSeesNoStart()
        {
            // The team created here is what the team list of the second OpenAbattoir, after a new
            // Game.Login, is expected to offer. FastAddTeamBtn must then give a two-member team
            // whose leader is not the current Uid.
            CreateTeam();
            AbattoirView view = OpenAbattoir();
            Game.Click(view.Btn_CreateTeam);
            Assert.True(Game.WaitFor(() => view.AbattoirTeamGO.activeSelf && view.TeamListGrid.transform.childCount > 0));
            Player.Wait(0.5f);
            Game.Click(view.FastAddTeamBtn);
            Assert.True(Game.WaitFor(() => view.AddMemberGO.activeSelf));
            Assert.Equal(2, AbattoirModel.Instance.AbattoirVO.memberList.Length);
            Assert.NotEqual(Singleton<UserModel>.Instance.Uid, AbattoirModel.Instance.GetLeaderId().ToString());
            Assert.False(view.Btn_StartBattle.gameObject.activeSelf);
        }

        [Fact]
        public void TheLeaderSeesWhoJoinedAndKicksThem()
        {
            // The second account's name is later compared with the row's NameText, so it must be
            // the name that the server returns.
            string other = GuildApplyTests.Other();
            AbattoirView view = CreateTeam();
            // Row 1 is captured before anyone joins and checked again afterwards, so the test
            // relies on the grid updating this same row object.
            AbattoirMemberView row = view.MemberGrid.transform.GetChild(1).GetComponent<AbattoirMemberView>();
            // The join is sent with an empty password field, which an unlocked team accepts.
            GuildApplyTests.Act(other, "Abattoir.join", new Dictionary<string, string> { ["teamId"] = AbattoirModel.Instance.AbattoirVO.teamId.ToString(), ["passwd"] = "" });
            Assert.True(Game.WaitFor(() => row.HasMemberGO.activeSelf && row.NameText.text == other));
            Player.Wait(0.5f);
            Game.Click(row.Btn_Kick);
            Assert.True(Game.WaitFor(() => row.AddMemberGO.activeSelf && !row.HasMemberGO.activeSelf));
            // Only the leader remains in the model after the kick.
            Assert.Single(AbattoirModel.Instance.AbattoirVO.memberList);
            // The kicked player's own team, joined on their invitation: the same row now shows the player, with no kick.
            Game.Click(view.Btn_ExitTeam);
            // Leaving counts as complete once AbattoirVO becomes null. Only then do the friend
            // request and the other account's new team follow.
            Assert.True(Game.WaitFor(() => AbattoirModel.Instance.AbattoirVO == null));
            Befriend(other);
            GuildApplyTests.Act(other, "Abattoir.create", new Dictionary<string, string> { ["fightVal"] = "0", ["passwd"] = "" });
            GuildApplyTests.Act(other, "Abattoir.teamCall", new Dictionary<string, string> { ["type"] = "1" });
            AbattoirInviteDialog invite = null;
            Assert.True(Game.WaitFor(() => (invite = Object.FindObjectOfType<AbattoirInviteDialog>()) != null));
            Player.Wait(0.5f);
            Game.Click(invite.Btn_OK);
            Assert.True(Game.WaitFor(() => row.HasMemberGO.activeSelf && row.NameText.text == Singleton<UserModel>.Instance.UserName));
            Assert.False(row.Btn_Kick.gameObject.activeSelf);
        }

        /// <summary>A lone new player meets the table's first challenger team, which is stronger.</summary>
        [Fact]
        public void MatchShowsLineUpThenResult()
        {
            AbattoirView view = CreateTeam();
            Player.Wait(0.5f);
            Game.Click(view.Btn_StartBattle);
            AbattoirMatchDialog match = null;
            Assert.True(Game.WaitFor(() => (match = Object.FindObjectOfType<AbattoirMatchDialog>()) != null));
            Assert.True(match.CancelBtn.gameObject.activeSelf);
            AbattoirBattleDlg lineUp = null;
            // The stand-in matches after 3 s of real time.
            for (int i = 0; i < 100 && (lineUp = Object.FindObjectOfType<AbattoirBattleDlg>()) == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                Player.Wait(0.1f);
            }
            Assert.NotNull(lineUp);
            // The line-up is checked only by entry counts: one in the top grid and three in the
            // bottom grid.
            Assert.Equal(1, lineUp.TopGrid.transform.childCount);
            Assert.Equal(3, lineUp.BottomGrid.transform.childCount);
            AbattoirEndDialog end = null;
            Assert.True(Game.WaitFor(() => (end = Object.FindObjectOfType<AbattoirEndDialog>()) != null));
            // The title must be the literal loss text, and the score staying at 0 shows that a
            // loss adds nothing.
            Assert.Equal("失败", end.Title.text);
            Assert.Equal(0, AbattoirModel.Instance.currentScore);
        }

        /// <summary>A teammate who was level with the player before the fight ends above: the player's result rank counts them.</summary>
        [Fact]
        public void ATeamResultRanksEachMemberByTheNewScores()
        {
            string strong = GuildApplyTests.Other();
            // Attack 100000 is set on the strong account before it fights alone, so that it
            // already holds a score when it later joins the player's team.
            Game.Server.SetUser(strong, JObject.FromObject(new { attack = 100000 }));
            GuildApplyTests.Act(strong, "Abattoir.create", new Dictionary<string, string> { ["fightVal"] = "0", ["passwd"] = "" });
            GuildApplyTests.Act(strong, "Abattoir.startMatch");
            // The loop asserts nothing. If fightOver never returns code 0, the test carries on
            // after about 100 polls spaced 100 ms apart.
            for (int i = 0; i < 100 && (int)GuildApplyTests.Act(strong, "Abattoir.fightOver")["code"] != 0; i++)
                System.Threading.Thread.Sleep(100);
            // Quitting its own team leaves the strong account free to join the player's team
            // below.
            GuildApplyTests.Act(strong, "Abattoir.quit");
            AbattoirView view = CreateTeam();
            GuildApplyTests.Act(strong, "Abattoir.join", new Dictionary<string, string> { ["teamId"] = AbattoirModel.Instance.AbattoirVO.teamId.ToString(), ["passwd"] = "" });
            Assert.True(Game.WaitFor(() => AbattoirModel.Instance.AbattoirVO.memberList.Length == 2));
            Player.Wait(0.5f);
            Game.Click(view.Btn_StartBattle);
            AbattoirEndDialog end = null;
            // This is the same bounded poll as in the match test, stepping both real time and game
            // time until the end dialog exists.
            for (int i = 0; i < 100 && (end = Object.FindObjectOfType<AbattoirEndDialog>()) == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                Player.Wait(0.1f);
            }
            Assert.Equal("胜利", end.Title.text);
            // The ranking is fetched as the strong account over positions 1 to 100000. The rank in
            // the player's row, after the fixed prefix, is the text the end dialog must show.
            var rows = GuildApplyTests.Act(strong, "Abattoir.getRankList", new Dictionary<string, string> { ["start"] = "1", ["end"] = "100000" })["data"]["list"];
            Assert.Equal("排名：" + rows.First(r => (string)r["name"] == Singleton<UserModel>.Instance.UserName)["rank"], end.RankText.text);
        }

        [Fact]
        public void RankingShowsTopRowsAndYours()
        {
            AbattoirView view = CreateTeam();
            Player.Wait(0.5f);
            Game.Click(view.Btn_ScoreRank);
            AbattoirRankDlg rank = null;
            Assert.True(Game.WaitFor(() => (rank = Object.FindObjectOfType<AbattoirRankDlg>()) != null && rank.Grid.transform.childCount > 0));
            // The grid must show at least 1 and at most 20 rows.
            Assert.InRange(rank.Grid.transform.childCount, 1, 20);
            // The player's name is matched between '>' and '<', so it is expected inside a tag
            // pair of some Text's rich text.
            Assert.Contains(rank.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.Contains(">" + Singleton<UserModel>.Instance.UserName + "<"));
        }

        /// <summary>The named player and the game's player become friends.</summary>
        static void Befriend(string name)
        {
            // The named account applies to the player's Uid. The player's account, addressed by
            // UserName, then agrees using the uid stored for that name in GuildApplyTests.Uids.
            GuildApplyTests.Act(name, "User.apply", new Dictionary<string, string> { ["uid"] = Singleton<UserModel>.Instance.Uid });
            GuildApplyTests.Act(Singleton<UserModel>.Instance.UserName, "User.agree", new Dictionary<string, string> { ["uid"] = GuildApplyTests.Uids[name] });
        }

        [Fact]
        public void JoiningALockedTeamAsksItsPassword()
        {
            string leader = GuildApplyTests.Other();
            // The locked team is created on the server with password "4321", and its id is read
            // from data.teamId of the reply.
            int teamId = (int)GuildApplyTests.Act(leader, "Abattoir.create", new Dictionary<string, string> { ["fightVal"] = "0", ["passwd"] = "4321" })["data"]["teamId"];
            AbattoirView view = OpenAbattoir();
            Game.Click(view.Btn_CreateTeam);
            SenceCopyTeamItem row = null;
            Assert.True(Game.WaitFor(() => (row = view.TeamListGrid.GetComponentsInChildren<SenceCopyTeamItem>().FirstOrDefault(r => r.SenceCopyTeamVO.teamId == teamId)) != null));
            Assert.True(row.Img_Lock.activeSelf);
            row.name = "locked";
            // The wrong password comes first. After "1111" the expected value is true: the team
            // panel is still open and no team is held. After "4321" the expected value is false,
            // since the player has joined.
            foreach (string pswd in new[] { "1111", "4321" })
            {
                Player.Wait(0.5f);
                Game.Click(row);
                InputDialog input = null;
                Assert.True(Game.WaitFor(() => (input = DialogSystem.Instance.CurDialog as InputDialog) != null));
                Assert.Equal("组队密码", input.txt_title.text);
                Player.Wait(0.5f);
                input.input.text = pswd;
                Game.Click(input.Ok);
                Player.Wait(1);
                Assert.Equal(pswd == "1111", view.AbattoirTeamGO.activeSelf && AbattoirModel.Instance.AbattoirVO == null);
            }
            Assert.True(Game.WaitFor(() => view.AddMemberGO.activeSelf));
            // memberList order is the leader first, then the player.
            Assert.Equal(new[] { leader, Singleton<UserModel>.Instance.UserName }, AbattoirModel.Instance.AbattoirVO.memberList.Select(m => m.name));
        }

        [Fact]
        public void TheInviteButtonInvitesFriends()
        {
            string friend = GuildApplyTests.Other();
            AbattoirView view = CreateTeam();
            Befriend(friend);
            // The friend's raw chat connection joins a "probe" channel and sends an empty message.
            // One reply line is read first, so the next line read is the push caused by the invite
            // click. Each blocking read gives up after 5000 ms.
            using (var tcp = new TcpClient("127.0.0.1", Game.Server.ChatPort))
            {
                var stream = tcp.GetStream();
                var writer = new StreamWriter(stream) { AutoFlush = true };
                var reader = new StreamReader(stream);
                stream.ReadTimeout = 5000;
                writer.WriteLine(new JObject { ["type"] = "join", ["channel"] = "probe", ["uid"] = GuildApplyTests.Uids[friend] }.ToString(Formatting.None));
                writer.WriteLine(new JObject { ["type"] = "chat", ["channel"] = "probe", ["msg"] = "" }.ToString(Formatting.None));
                reader.ReadLine();
                Game.Click(view.MemberGrid.transform.GetChild(1).GetComponent<AbattoirMemberView>().Btn_InviteFriend);
                // After the click, the first line to arrive must be an abattoirInvite push
                // carrying the player's teamId.
                Assert.True(Game.WaitFor(() => stream.DataAvailable));
                JObject push = JObject.Parse(reader.ReadLine());
                Assert.Equal("abattoirInvite", (string)push["type"]);
                Assert.Equal(AbattoirModel.Instance.AbattoirVO.teamId, (int)push["teamId"]);
            }
        }

        [Fact]
        public void AnInvitationOpensTheInviteDialogAndAcceptingJoins()
        {
            string leader = GuildApplyTests.Other();
            GuildApplyTests.Act(leader, "Abattoir.create", new Dictionary<string, string> { ["fightVal"] = "0", ["passwd"] = "" });
            AbattoirView view = OpenAbattoir();
            Befriend(leader);
            // The friendship is made before teamCall type "1" is sent. The dialog text is the
            // leader's name followed by a fixed phrase.
            GuildApplyTests.Act(leader, "Abattoir.teamCall", new Dictionary<string, string> { ["type"] = "1" });
            AbattoirInviteDialog invite = null;
            Assert.True(Game.WaitFor(() => (invite = Object.FindObjectOfType<AbattoirInviteDialog>()) != null));
            Assert.Equal(leader + "邀请你加入斗兽场队伍", invite.ContentText.text);
            Player.Wait(0.5f);
            Game.Click(invite.Btn_OK);
            Assert.True(Game.WaitFor(() => view.AddMemberGO.activeSelf));
            // After accepting, row 0 shows the leader, and the team holds exactly two members.
            Assert.Equal(leader, view.MemberGrid.transform.GetChild(0).GetComponent<AbattoirMemberView>().NameText.text);
            Assert.Equal(2, AbattoirModel.Instance.AbattoirVO.memberList.Length);
        }
    }
}
