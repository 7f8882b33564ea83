/*
 * Drives the team-dungeon screen end to end as a level-30 player. Open logs in, joins the world
 * chat channel for pushes and switches to the dungeon tab. OpenTeams and CreateTeam move through
 * the team and member panels, ContentChildren[1] and [2]. Other players act straight on the server
 * through GuildApplyTests.Other and Act. The tests cover a team filling up and pushing updates to
 * the leader, a password-locked team, a fight's replays through to the end dialog, and a sweep
 * that adds items and uses up the day's runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Adventure.SenceCopy;
using Galletor.Hunter.View.CombatUI;
using Galletor.Hunter.View.Dialog;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class DungeonTests
    {
        /// <summary>A new level-30 character on the adventure screen's team-dungeon tab, joined to its chat channel for the pushes.</summary>
        static SenceCopyView Open()
        {
            // The start level is set only around the login and cleared in finally, so later logins
            // get the default level even if this one throws.
            Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", "30");
            try { Game.Login(); }
            finally { Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", null); }
            ChatManager.Instance.JoinWorldChannel();
            Player.Wait(0.5f);
            Game.Click(Object.FindObjectOfType<Galletor.Hunter.View.HUD.HUDView>().Btn_Adventure);
            AdventureView adventure = null;
            Assert.True(Game.WaitFor(() => (adventure = Object.FindObjectOfType<AdventureView>()) != null));
            Player.Wait(0.5f);
            Game.Click(adventure.SBar.transform.Find("SenceCopy"));
            // The tab counts as loaded once its three dungeon rows exist.
            Assert.True(Game.WaitFor(() => adventure.SenceCopyView.TF_List.childCount == 3));
            Player.Wait(0.5f);
            return adventure.SenceCopyView;
        }

        /// <summary>Clicks the first dungeon's row and waits for its team panel.</summary>
        static void OpenTeams(SenceCopyView view)
        {
            Game.Click(view.TF_List.GetChild(0));
            Assert.True(Game.WaitFor(() => view.ContentChildren[1].activeSelf));
            Assert.Equal("落日峡谷-队伍", view.Txt_TeamTitle.text);
        }

        static SenceCopyMemberItem[] CreateTeam(SenceCopyView view)
        {
            OpenTeams(view);
            Game.Click(view.Btn_CreateTeam);
            SenceCopyTeamCreateDialog dlg = null;
            Assert.True(Game.WaitFor(() => (dlg = Object.FindObjectOfType<SenceCopyTeamCreateDialog>()) != null));
            dlg.Input_Power.text = "1000";
            Game.Click(dlg.Btn_Create);
            // The member panel opens with one row, the creator.
            Assert.True(Game.WaitFor(() => view.ContentChildren[2].activeSelf && view.Tf_MemberList.childCount == 1));
            Player.Wait(0.5f);
            return view.Tf_MemberList.GetComponentsInChildren<SenceCopyMemberItem>();
        }

        /// <summary>
        /// The helper polls until a dialog of type T exists and fails the test's assertion if none
        /// appears within the default wait.
        /// </summary>
        static T Dialog<T>() where T : DialogBase
        {
            T dialog = null;
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<T>()) != null));
            return dialog;
        }

        [Fact]
        public void CreatingATeamShowsItWithYouInIt()
        {
            SenceCopyView view = Open();
            // The others sign in after the game's player, from another client: each client is answered as its own player.
            string other = GuildApplyTests.Other(), third = GuildApplyTests.Other();
            // Single both returns the creator's row and asserts the team starts with exactly one
            // member.
            SenceCopyMemberItem me = CreateTeam(view).Single();
            Assert.Equal("落日峡谷-队伍", view.Txt_MemberTitle.text);
            Assert.Equal(Singleton<UserModel>.Instance.UserName, me.Txt_Name.text);
            Assert.True(me.Img_Captain.activeSelf);
            // A member joining is pushed to the leader, whose panel fetches the team again.
            int teamId = (int)GuildApplyTests.Act(other, "SenceCopy.getTeamList", new Dictionary<string, string> { ["sid"] = "1" })["data"]["teamList"].Last["teamId"];
            // A result code of 0 is a successful join; an open team takes an empty password.
            Assert.Equal(0, (int)GuildApplyTests.Act(other, "SenceCopy.join", new Dictionary<string, string> { ["teamId"] = teamId.ToString(), ["passwd"] = "" })["code"]);
            Assert.True(Game.WaitFor(() => view.Tf_MemberList.childCount == 2));
            Player.Wait(0.5f);
            Assert.Equal(other, view.Tf_MemberList.GetComponentsInChildren<SenceCopyMemberItem>().Last().Txt_Name.text);
            // The third fills the team: the leader is offered to start.
            Assert.Equal(0, (int)GuildApplyTests.Act(third, "SenceCopy.join", new Dictionary<string, string> { ["teamId"] = teamId.ToString(), ["passwd"] = "" })["code"]);
            // With the third join, the team has three members, which triggers the leader's offer
            // to start.
            Assert.Equal("副本空间成员已满，是否前去开始战斗？", Dialog<AffirmDialog>().txt_content.text);
            Assert.True(Game.WaitFor(() => view.Tf_MemberList.childCount == 3));
        }

        [Fact]
        public void ALockedTeamAsksForItsPassword()
        {
            string leader = GuildApplyTests.Other();
            // The locked team exists before the game's player logs in, so it is already listed
            // when the team panel first opens.
            var form = new Dictionary<string, string> { ["senceId"] = "1", ["fightVal"] = "0", ["passwd"] = "4321" };
            Assert.Equal(0, (int)GuildApplyTests.Act(leader, "SenceCopy.create", form)["code"]);
            SenceCopyView view = Open();
            OpenTeams(view);
            SenceCopyTeamItem row = null;
            Assert.True(Game.WaitFor(() => (row = view.TF_TeamList.GetComponentsInChildren<SenceCopyTeamItem>().FirstOrDefault(r => r.Txt_Leader.text == leader)) != null));
            Assert.True(row.Img_Lock.activeSelf);
            // Clicks go by a path of object names, and team rows can share a name, so renaming
            // this row gives its path a single target.
            row.name = "locked";
            // A wrong password comes first and then the right one; each click on the row opens a
            // new input dialog.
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
                // Only the correct password moves on to the member panel.
                Assert.Equal(pswd == "4321", view.ContentChildren[2].activeSelf);
                if (pswd == "1111")
                    Assert.Equal("密码错误", Object.FindObjectOfType<TipsDialog>().TipsText.text);
            }
            // The member list shows the leader first, then the joining player.
            Assert.Equal(new[] { leader, Singleton<UserModel>.Instance.UserName },
                view.Tf_MemberList.GetComponentsInChildren<SenceCopyMemberItem>().Select(m => m.Txt_Name.text));
        }

        [Fact]
        public void AFightsReplaysPlayInOrderAndTheEndDialogShows()
        {
            SenceCopyView view = Open();
            CreateTeam(view);
            Game.Click(view.Btn_Fight);
            Game.Click(Dialog<ConfirmDialog>().Ok);
            CombatUIView combat = null;
            Assert.True(Game.WaitFor(() => (combat = Object.FindObjectOfType<CombatUIView>()) != null));
            var enemies = new List<string>();
            SenceCopyEndDialog end = null;
            Assert.True(Game.WaitFor(() =>
            {
                // Only the latest log is sampled, and an enemy name is appended only when it
                // changes, so the list records the order of distinct fights.
                string enemy = CombatUIController.Instance.LastLog?.playerList.Select(u => u.name).FirstOrDefault(n => n == "妖狼" || n == "幻境守卫");
                if (enemy != null && enemies.LastOrDefault() != enemy)
                    enemies.Add(enemy);
                return (end = Object.FindObjectOfType<SenceCopyEndDialog>()) != null;
            }, 30));
            Assert.Equal(new[] { "妖狼", "幻境守卫" }, enemies);
            // The progress panel moved on once the first fight ended.
            Assert.StartsWith("<color=#57F10B>妖狼（1/1）</color>", combat.InfoText.text);
            Assert.Equal("落日峡谷", end.Txt_Name.text);
            // The award text must carry both amounts, 500 and 1000, as tagged values.
            Assert.Contains(">500<", end.Txt_Award.text);
            Assert.Contains(">1000<", end.Txt_Award.text);
        }

        [Fact]
        public void ASweepAddsItsAward()
        {
            SenceCopyView view = Open();
            var bag = Singleton<PackageModel>.Instance;
            // The bag is fetched and its data awaited, so the stone count taken as a baseline is
            // real.
            bag.GetBag();
            Assert.True(Game.WaitFor(() => bag.PackageVO != null));
            int held = bag.GetItemNumById(30001);
            Game.Click(view.Btn_MopUp);
            AffirmDialog ask = Dialog<AffirmDialog>();
            Assert.Equal("是否花费30钻石扫荡今日剩余的副本次数？", ask.txt_content.text);
            Player.Wait(0.5f);
            Game.Click(ask.Ok);
            GetItemDialog got = Dialog<GetItemDialog>();
            Assert.Contains(got.List.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "强化石 ×3");
            // The sweep's three stones are added on top of the baseline.
            Assert.Equal(held + 3, bag.GetItemNumById(30001));
            // The runs are used up, so the dungeon says so.
            Assert.True(Game.WaitFor(() => view.TF_List.GetChild(0).GetComponent<SenceCopyItem>().LastTime == 0));
            Player.Wait(0.5f);
            Game.Click(view.TF_List.GetChild(0));
            // Clicking a dungeon with no runs left shows a confirm dialog instead of opening
            // teams.
            Assert.Equal("今日次数已用完", Dialog<ConfirmDialog>().txt_content.text);
        }
    }
}
