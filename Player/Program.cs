// The start: the host's part only. Starts the server stand-in (unless one already answers), points the game
// at it, creates the game's start component M6Main on a GameObject and runs frames with the tester's console.
using System;
using GameServer;
using Galletor.Hunter;
using UnityEngine;
using Player = UnityEngine.StandIn.Player;

if (Environment.GetEnvironmentVariable("HUNTER_SPP_URL") == null) {
    int port = int.TryParse(Environment.GetEnvironmentVariable("HUNTER_SERVER_PORT"), out var p) ? p : 8787;
    var server = StandInServer.IsRunning(port) ? null : StandInServer.Start(port);
    Environment.SetEnvironmentVariable("HUNTER_SPP_URL", "http://127.0.0.1:" + port + "/spp/");
}
Player.Reset();
new GameObject("M6Main").AddComponent<M6Main>();
Player.RunConsole(Console.In, Console.Out);
