/*
 * Checks start-up and login: the login view shows the current server, a dead server-list address
 * shows a tip and is then retried once the root is pointed back, and a full login reaches the main
 * screen.
 */
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Login;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsLoginViewWithCurrentServer()
        {
            Game.Start();
            LoginView view = null;
            // A non-empty server label marks the server list as loaded.
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<LoginView>()) != null && view.serverText.text != ""));
            Assert.Contains(LoginModel.Instance.CurrentServer.serverName, view.serverText.text);
            // The client must hold every server that the test server lists.
            Assert.Equal(Game.Server.ServerCount, LoginModel.Instance.ServerIndex.serverList.Length);
        }

        [Fact]
        public void ServerListFailureShowsMessageThenRetries()
        {
            Game.Start(Game.DeadUrl());
            TipsDialog tip = null;
            Assert.True(Game.WaitFor(() => (tip = Object.FindObjectOfType<TipsDialog>()) != null));
            Assert.NotEqual("", tip.TipsText.text);
            // Clearing CurrentServer and restoring the root address lets the test see the client's
            // retry fill the server in again within five seconds.
            LoginModel.Instance.CurrentServer = null;
            Galletor.Hunter.Platform.SppRootConfig.SPPURLROOT = Game.Server.PassportUrl;
            Assert.True(Game.WaitFor(() => LoginModel.Instance.CurrentServer != null, 5));
        }

        [Fact]
        public void LoginReachesMainScreen()
        {
            Assert.NotNull(Game.Login());
        }
    }
}
