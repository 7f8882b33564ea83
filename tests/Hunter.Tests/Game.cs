// Starts the real game on the engine stand-in against the server stand-in, as a player would.
using System;
using System.Net;
using System.Net.Sockets;
using GameServer;
using Galletor.Hunter;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Platform;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.Login;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.StandIn;

namespace Hunter.Tests
{
    static class Game
    {
        public static readonly StandInServer Server = StandInServer.Start(0);

        /// <summary>A fresh scene with M6Main, whose start resets the game (SppController.InitStart).</summary>
        public static void Start(string passportUrl = null)
        {
            SppRootConfig.SPPURLROOT = passportUrl ?? Server.PassportUrl;
            Player.Reset();
            new GameObject("M6Main").AddComponent<M6Main>();
            Player.Step();
        }

        static int accounts;

        /// <summary>A new account through the login view and character creation, up to the main screen; with channel, signed in through the channel SDK.</summary>
        public static HUDView Login(string name = null, bool channel = false)
        {
            name = name ?? "p" + System.Diagnostics.Process.GetCurrentProcess().Id % 1000 + "_" + ++accounts;
            Start();
            LoginView login = null;
            WaitFor(() => (login = Object.FindObjectOfType<LoginView>()) != null && LoginModel.Instance.CurrentServer != null);
            Player.Wait(0.5f);
            login.nameInput.text = channel ? "" : name;
            login.pwdInput.text = "pw";
            if (channel)
                Click(login.loginBtn);
            Click(login.loginBtn);
            CreateNickView nick = null;
            WaitFor(() => (nick = Object.FindObjectOfType<CreateNickView>()) != null);
            Player.Wait(0.5f);
            nick.input_name.text = name;
            Click(nick.btn_create);
            HUDView hud = null;
            WaitFor(() => (hud = Object.FindObjectOfType<HUDView>()) != null);
            CloseOffLineFight();
            return hud;
        }

        /// <summary>Stops the idle fights that run after login, for tests that count items or let game time run far ahead of the server's clock.</summary>
        public static void StopIdleFights()
        {
            Galletor.Hunter.Controller.CombatUI.CombatUIController.Instance.Clear();
            Player.Wait(0.5f);
        }

        /// <summary>Taps away the off-line fight gains that the start-of-game data opens.</summary>
        public static void CloseOffLineFight()
        {
            OffLineFightDialog gains = null;
            if (WaitFor(() => (gains = Object.FindObjectOfType<OffLineFightDialog>()) != null, 3))
            {
                Player.Wait(0.3f);
                Player.Click(Path(gains.transform.Find("BackMask")));
                Player.Wait(0.3f);
            }
        }

        /// <summary>A pointer click on a component's object through the EventSystem.</summary>
        public static void Click(Component target)
        {
            Player.Click(Path(target.transform));
        }

        public static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        /// <summary>Frames until cond holds, a millisecond apart, so pushes over the chat socket arrive too.</summary>
        public static bool WaitFor(Func<bool> cond, float seconds = 10)
        {
            return Player.WaitUntil(() => { System.Threading.Thread.Sleep(1); return cond(); }, seconds);
        }

        /// <summary>A loopback address where nothing listens.</summary>
        public static string DeadUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/spp/";
        }
    }
}
