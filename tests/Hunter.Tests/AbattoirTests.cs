using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Dialog;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class AbattoirTests
    {
        /// <summary>Logs in and opens the abattoir tab while it is open (initGame's window and chat join stop earlier in this branch; the tab's level gate is the adventure screen's).</summary>
        static AbattoirView OpenAbattoir()
        {
            Game.Login();
            AbattoirModel.Instance.InitAbattoir((int)TimeManager.NowServer - 60, (int)TimeManager.NowServer + 3600);
            ChatManager.Instance.JoinWorldChannel();
            AdventureController.Instance.Show(ModuleEnum.Abattoir);
            AbattoirView view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<AbattoirView>()) != null));
            Player.Wait(0.5f);
            return view;
        }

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
            AbattoirMemberView me = view.MemberGrid.transform.GetChild(0).GetComponent<AbattoirMemberView>();
            Assert.Equal(Singleton<UserModel>.Instance.Uid, AbattoirModel.Instance.GetLeaderId().ToString());
            Assert.True(view.Btn_StartBattle.gameObject.activeSelf);
            Assert.Contains(me.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == Singleton<UserModel>.Instance.UserName);
        }
    
        [Fact]
        public void NonLeaderSeesNoStart()
        {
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
            Assert.Equal(1, lineUp.TopGrid.transform.childCount);
            Assert.Equal(1, lineUp.BottomGrid.transform.childCount);
            AbattoirEndDialog end = null;
            Assert.True(Game.WaitFor(() => (end = Object.FindObjectOfType<AbattoirEndDialog>()) != null));
            Assert.Equal("胜利", end.Title.text);
            Assert.Equal(30, AbattoirModel.Instance.currentScore);
        }

        [Fact]
        public void RankingShowsTopRowsAndYours()
        {
            AbattoirView view = CreateTeam();
            Player.Wait(0.5f);
            Game.Click(view.Btn_ScoreRank);
            AbattoirRankDlg rank = null;
            Assert.True(Game.WaitFor(() => (rank = Object.FindObjectOfType<AbattoirRankDlg>()) != null && rank.Grid.transform.childCount > 0));
            Assert.InRange(rank.Grid.transform.childCount, 1, 20);
            Assert.Contains(rank.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.Contains(">" + Singleton<UserModel>.Instance.UserName + "<"));
        }
    }
}
