// Starts the real game on the engine stand-in against the server stand-in, as a player would.
using System;
using System.Net;
using System.Net.Sockets;
using GameServer;
using Galletor.Hunter;
using Galletor.Hunter.Platform;
using UnityEngine;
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

        public static bool WaitFor(Func<bool> cond, float seconds = 10) { return Player.WaitUntil(cond, seconds); }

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
