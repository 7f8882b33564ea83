/*
 * Tests the adventure screen's world boss and quiz against timings that Login passes through
 * environment variables before Game.Login. Dispose clears those variables after each test. A
 * negative bossStart such as -60 means the boss is already running, while 8 makes it start during
 * the test. Tests that wait for a timed event use RealWait, so the client's clock keeps pace with
 * the server's real one. BossTab and FirstQuestion bring a test to the running boss tab or to the
 * quiz's first open question.
 */
using System;
using System.Linq;
using System.Threading;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class WorldBossTests : IDisposable
    {
        /// <summary>A new level-25 character with the world boss starting bossStart seconds from now and the quiz quizStart seconds after the game starts; the settings hold until the test ends.</summary>
        static HUDView Login(int bossStart, int quizStart = 600)
        {
            Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", "25");
            Environment.SetEnvironmentVariable("HUNTER_BOSS_START", bossStart.ToString());
            Environment.SetEnvironmentVariable("HUNTER_QUIZ_START", quizStart.ToString());
            return Game.Login();
        }

        public void Dispose()
        {
            // Passing null removes each variable from the process environment.
            Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", null);
            Environment.SetEnvironmentVariable("HUNTER_BOSS_START", null);
            Environment.SetEnvironmentVariable("HUNTER_QUIZ_START", null);
        }

        static AdventureView Open(HUDView hud)
        {
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Adventure);
            AdventureView view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<AdventureView>()) != null));
            Player.Wait(0.5f);
            return view;
        }

        static WorldBossView BossTab()
        {
            // The boss started 60 seconds ago, so it is running when the tab opens.
            var view = Open(Login(-60));
            Game.Click(view.SBar.transform.Find("WorldBoss"));
            // The boss name appearing marks the tab's data as loaded.
            Assert.True(Game.WaitFor(() => view.WorldBossView.Txt_Name.text == "混沌魔君"));
            Player.Wait(0.5f);
            return view.WorldBossView;
        }

        /// <summary>Frames at about real speed, so the game's clock keeps with the server's.</summary>
        static bool RealWait(Func<bool> cond, float seconds) => Player.WaitUntil(() => { Thread.Sleep(25); return cond(); }, seconds);

        [Fact]
        public void BossTabShowsServerBossAndFightRefreshesIt()
        {
            var boss = BossTab();
            Assert.Equal("进行中", boss.Txt_State.text);
            Assert.Equal("我的伤害：0", boss.Txt_Damage.text);
            // HP is shown as the current value over a 15000 maximum.
            Assert.Matches(@"^\d+/15000$", boss.Txt_Hp.text);
            Game.Click(boss.Btn_Fight);
            ConfirmDialog go = null;
            Assert.True(Game.WaitFor(() => (go = Object.FindObjectOfType<ConfirmDialog>()) != null));
            // Attack is read before the fight, so the expected damage line can be built from it.
            int attack = UserModel.Instance.Attack;
            Game.Click(go.Ok);
            // The old reference is dropped and the view is found again after the fight, with up to
            // 60 seconds allowed. On failure, the scene tree is printed.
            boss = null;
            Assert.True(Game.WaitFor(() => (boss = Object.FindObjectOfType<WorldBossView>()) != null && boss.Txt_Damage.text == "我的伤害：" + attack, 60), Player.Tree());
            Assert.NotEqual("我的排名：未上榜", boss.Txt_Rank.text);
            // A leaderboard line ends with two spaces and my damage.
            Assert.Contains(boss.Txt_List, t => t.text.EndsWith("  " + attack));
            // The test waits for the loading view to go, so it does not linger into the next test.
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<LoadingView>() == null));
        }

        [Fact]
        public void InspireRaisesThePercentage()
        {
            var boss = BossTab();
            Assert.Equal("鼓舞：0%", boss.Txt_Inspire.text);
            Game.Click(boss.Btn_Inspire);
            // One inspire raises the bonus from 0% to 10%.
            Assert.True(Game.WaitFor(() => boss.Txt_Inspire.text == "鼓舞：10%"));
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<LoadingView>() == null));
        }

        [Fact]
        public void ReminderAtBossStartOpensTheBossTab()
        {
            // The boss starts 8 seconds from now, so after one second of play no reminder is shown
            // yet.
            Login(8);
            Player.Wait(1);
            Assert.Null(Object.FindObjectOfType<AffirmDialog>());
            AffirmDialog dialog = null;
            // Real-speed frames for up to 20 s let the 8-second start pass on the server clock.
            Assert.True(RealWait(() => (dialog = Object.FindObjectOfType<AffirmDialog>()) != null, 20));
            // The reminder must appear at the configured start time, compared as HH:mm:ss on the
            // server clock.
            string start = StaticHttpData.Instance.GetWorldBoss(1).start_time;
            Assert.Equal(start, TimeUtil.TimestampDateTime(TimeManager.NowServer).ToString("HH:mm:ss"));
            Assert.Equal("世界BOSS开启", dialog.txt_title.text);
            Player.Wait(0.5f);
            Game.Click(dialog.Ok);
            AdventureView view = null;
            // Confirming the reminder opens the adventure screen on the boss tab. Its time label
            // starts with the start time and a dash.
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<AdventureView>()) != null && view.WorldBossView.gameObject.activeInHierarchy));
            Assert.True(Game.WaitFor(() => view.WorldBossView.Txt_Name.text == "混沌魔君"));
            Assert.StartsWith(start + "-", view.WorldBossView.Txt_Time.text);
        }

        /// <summary>Signs up before the quiz starts and waits for its first question.</summary>
        static QuestionsView FirstQuestion()
        {
            // The boss is already running, and the quiz starts 8 seconds after the game starts.
            var quiz = Open(Login(-60, 8)).QuestionsView;
            Assert.True(Game.WaitFor(() => quiz.Btn_SignUp.gameObject.activeSelf));
            Player.Wait(0.5f);
            Game.Click(quiz.Btn_SignUp);
            Assert.True(Game.WaitFor(() => quiz.Txt_State.text.EndsWith("已报名")));
            // The test waits in real time for the question to show with its answers enabled. On
            // failure, the quiz's subtree is printed.
            Assert.True(RealWait(() => quiz.GO_Question.activeSelf && quiz.Btn_Answers[0].interactable, 20), Player.Tree(Game.Path(quiz.transform)));
            Assert.StartsWith("第1/5题：", quiz.Txt_Topic.text);
            return quiz;
        }

        [Fact]
        public void RightAnswerAddsItsScore()
        {
            var quiz = FirstQuestion();
            // The test expects the answer labelled 四个 to be the right one for the first question,
            // worth 10 points.
            Game.Click(quiz.Btn_Answers.First(b => b.GetComponentInChildren<Text>().text == "四个"));
            Assert.True(Game.WaitFor(() => quiz.Txt_Result.text == "回答正确，积分+10"));
            Assert.Equal("答题进行中，得分：10", quiz.Txt_State.text);
            // The ranking line ends with ". ", the player's name, two spaces and 10.
            Assert.True(Game.WaitFor(() => quiz.Txt_List.Any(t => t.text.EndsWith(". " + UserModel.Instance.UserName + "  10"))));
        }

        [Fact]
        public void WrongAnswerAddsNothing()
        {
            var quiz = FirstQuestion();
            Game.Click(quiz.Btn_Answers.First(b => b.GetComponentInChildren<Text>().text == "三个"));
            Assert.True(Game.WaitFor(() => quiz.Txt_Result.text == "回答错误"));
            Assert.Equal("答题进行中，得分：0", quiz.Txt_State.text);
            // After a wrong answer the buttons lock, which is checked on the first one.
            Assert.False(quiz.Btn_Answers[0].interactable);
        }
    }
}
