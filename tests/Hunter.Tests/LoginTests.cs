/*
 * Covers the login flow end to end: picking a server, signing in, refused passwords, creating a
 * character with good and bad names, paging the server list, and logging out. StartLogin starts
 * the client and waits until the login view and a current server exist; SignIn fills the form and
 * clicks. OpenCreateNick combines them with a fresh name, which leads to the character-creation
 * screen. Names come from NewName, which combines the process id and a counter, so that tests and
 * repeated runs against the same server get new accounts.
 */
using System.Linq;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.Login;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class LoginTests
    {
        static int names;

        /// <summary>
        /// For process 12345 the first call gives "L345_1" and the next "L345_2"; the counter is
        /// static, so it keeps rising across tests in one process.
        /// </summary>
        static string NewName() { return "L" + System.Diagnostics.Process.GetCurrentProcess().Id % 1000 + "_" + ++names; }

        static LoginView StartLogin()
        {
            Game.Start();
            LoginView login = null;
            // Both conditions are needed: signing in before a server is chosen would have no
            // server to go to.
            Assert.True(Game.WaitFor(() => (login = Object.FindObjectOfType<LoginView>()) != null && LoginModel.Instance.CurrentServer != null));
            Player.Wait(0.5f);
            return login;
        }

        static void SignIn(LoginView login, string name, string pwd)
        {
            login.nameInput.text = name;
            login.pwdInput.text = pwd;
            Game.Click(login.loginBtn);
        }

        static CreateNickView OpenCreateNick()
        {
            // A name never used before has no character yet, so signing in leads to CreateNickView
            // rather than the main screen.
            SignIn(StartLogin(), NewName(), "pw");
            CreateNickView nick = null;
            Assert.True(Game.WaitFor(() => (nick = Object.FindObjectOfType<CreateNickView>()) != null));
            Player.Wait(0.5f);
            return nick;
        }

        [Fact]
        public void SignInReachesMainScreenWithServerValues()
        {
            string name = NewName();
            HUDView hud = Game.Login(name);
            Assert.True(Game.WaitFor(() => hud.Txt_Name.text == name));
            Assert.Equal("LV.1", hud.Txt_Level.text);
            Assert.Equal("1000", hud.Txt_Gold.text);
            Assert.Equal("100", hud.Txt_Diamond.text);
            Assert.Null(Object.FindObjectOfType<LoginLoadingView>());
            // No wait follows: setting the user record updates the HUD texts at once.
            UserModel.Instance.SetUserVO(new UserVO { uid = UserModel.Instance.Uid, name = name, lv = 1, gold = 1234, diamond = 5 });
            Assert.Equal("1234", hud.Txt_Gold.text);
            Assert.Equal("5", hud.Txt_Diamond.text);
        }

        [Fact]
        public void RefusedPasswordShowsMessage()
        {
            string name = NewName();
            // The first sign-in creates the account with the password "right"; the second, with
            // "wrong", must show the server's message and leave no loading or nick screen behind.
            SignIn(StartLogin(), name, "right");
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<CreateNickView>() != null));
            SignIn(StartLogin(), name, "wrong");
            TipsDialog tip = null;
            Assert.True(Game.WaitFor(() => (tip = Object.FindObjectOfType<TipsDialog>()) != null));
            Assert.Equal("wrong password", tip.TipsText.text);
            Assert.Null(Object.FindObjectOfType<LoadingView>());
            Assert.Null(Object.FindObjectOfType<CreateNickView>());
        }

        [Fact]
        public void ServerPagesHoldTenServersEach()
        {
            // The server count is shared with other tests, so it is saved here and restored in the
            // finally.
            int count = Game.Server.ServerCount;
            try
            {
                foreach (int servers in new[] { 20, 25 })
                {
                    Game.Server.ServerCount = servers;
                    LoginView login = StartLogin();
                    Game.Click(login.ServerListBtn);
                    Player.Wait(0.5f);
                    // Pages round up: 20 servers give 2 page buttons and 25 give 3.
                    Assert.Equal((servers + 9) / 10, login.AllServerList.transform.childCount);
                    Game.Click(login.AllServerList.transform.GetChild(1));
                    Player.Wait(0.5f);
                    // The second page is full in both cases.
                    Assert.Equal(10, login.SingleServerList.transform.childCount);
                    Game.Click(login.AllServerList.transform.GetChild(login.AllServerList.transform.childCount - 1));
                    Player.Wait(0.5f);
                    // For 25 servers this gives 20, so the last page holds 5 servers and its first
                    // one has id 21; for 20 servers it gives 10, with 10 servers starting at id
                    // 11.
                    int lastPage = (servers - 1) / 10 * 10;
                    Assert.Equal(servers - lastPage, login.SingleServerList.transform.childCount);
                    Game.Click(login.SingleServerList.transform.GetChild(0));
                    Player.Wait(0.5f);
                    Assert.Equal(lastPage + 1, LoginModel.Instance.CurrentServer.serverId);
                    Assert.Contains(LoginModel.Instance.CurrentServer.serverName, login.serverText.text);
                    // Choosing a server closes the server panel.
                    Assert.False(login.transform.Find("ChooseSeverPanel").gameObject.activeSelf);
                }
            }
            finally
            {
                Game.Server.ServerCount = count;
            }
        }

        [Fact]
        public void LogOutReturnsToLoginScreen()
        {
            Game.Login();
            // Logging out removes the HUD and the user info but keeps the "userlogin" player pref,
            // and the login view shows a server name again.
            SppController.Instance.LoginOut();
            LoginView login = null;
            Assert.True(Game.WaitFor(() => (login = Object.FindObjectOfType<LoginView>()) != null && Object.FindObjectOfType<LoadingView>() == null));
            Assert.NotEqual("", login.serverText.text);
            Assert.Null(Object.FindObjectOfType<HUDView>());
            Assert.False(UserModel.Instance.HasUserInfo);
            Assert.True(PlayerPrefs.HasKey("userlogin"));
        }

        [Fact]
        public void CreatingCharacterReachesMainScreenWithItsName()
        {
            CreateNickView nick = OpenCreateNick();
            // The creation screen fills in a name on its own, so the test uses that name rather
            // than typing one.
            string name = nick.input_name.text;
            Assert.NotEqual("", name);
            Game.Click(nick.sex_barbarian);
            Game.Click(nick.btn_create);
            HUDView hud = null;
            Assert.True(Game.WaitFor(() => (hud = Object.FindObjectOfType<HUDView>()) != null && hud.Txt_Name.text == name));
            // The barbarian choice is checked as career 3.
            Assert.Equal(3, UserModel.Instance.Career);
            Assert.Null(Object.FindObjectOfType<CreateNickView>());
        }

        static void AssertCreateRefused(string name, string message)
        {
            CreateNickView nick = OpenCreateNick();
            nick.input_name.text = name;
            Game.Click(nick.btn_create);
            ConfirmDialog dialog = null;
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<ConfirmDialog>()) != null));
            Assert.Equal(message, dialog.txt_content.text);
            // The one-second pause checks that nothing arrives after the dialog: there is still no
            // user info and the nick screen stays open.
            Player.Wait(1);
            Assert.False(UserModel.Instance.HasUserInfo);
            Assert.NotNull(Object.FindObjectOfType<CreateNickView>());
        }

        [Fact]
        public void EmptyNameShowsDialogAndSendsNothing()
        {
            // A name made only of spaces counts as empty.
            AssertCreateRefused("  ", "名字不能为空");
        }

        [Fact]
        public void SensitiveNameShowsDialogAndSendsNothing()
        {
            AssertCreateRefused("大GM", "名字内包含非法字符: GM");
        }
    }
}
