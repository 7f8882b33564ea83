/*
 * Tests the client's framework services after start-up: server time and alarms, background-music
 * fades, text templates and sensitive-word masking, the development log window, and the cached
 * sign-in. Most tests use the local Start, which waits only for the server list. Tests that need
 * an account use Game.Login instead. The log test forces development mode on and restores it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Framework.Log;
using Galletor.Hunter;
using Galletor.Hunter.Framework.Audio;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Hunter.Tests
{
    public class TimeAudioTextTests
    {
        /// <summary>Game.Start up to the server list, so no request or overlay is left open for the next test's reset.</summary>
        static void Start()
        {
            Game.Start();
            Assert.True(Game.WaitFor(() => LoginModel.Instance.CurrentServer != null));
        }

        [Fact]
        public void ServerTimeFollowsSyncsPastDrift()
        {
            Game.Login();
            // Right after login, server time is within three seconds of the local clock.
            Assert.InRange(TimeManager.NowServer - TimeUtil.DateTimeToTimestamp(DateTime.Now), -3, 3);
            int server = TimeManager.NowServer;
            // A 2-second difference is ignored while a 600-second one is adopted, so
            // SyncServerTime moves the clock only when the drift is larger than some amount
            // between those two values.
            TimeManager.SyncServerTime(server + 2);
            Assert.Equal(server, TimeManager.NowServer);
            TimeManager.SyncServerTime(server + 600);
            Assert.Equal(server + 600, TimeManager.NowServer);
        }

        [Fact]
        public void AlarmsFireInTimeOrder()
        {
            Start();
            var fired = new List<string>();
            long now = TimeManager.NowServerMs;
            // Alarms are registered out of order. After 0.4 s, only the two 200 ms alarms have
            // fired, in registration order, and the 600 ms alarm fires by 0.8 s.
            TimeManager.Instance.RegisterAlarm(new Alarm(now + 600, () => fired.Add("late")));
            TimeManager.Instance.RegisterAlarm(new Alarm(now + 200, () => fired.Add("early")));
            TimeManager.Instance.RegisterAlarm(new Alarm(now + 200, () => fired.Add("early2")));
            Player.Wait(0.4f);
            Assert.Equal(new[] { "early", "early2" }, fired);
            Player.Wait(0.4f);
            Assert.Equal(new[] { "early", "early2", "late" }, fired);
        }

        [Fact]
        public void BgmChangeFadesAndSameClipIsIgnored()
        {
            Start();
            var audio = AudioSystem.Instance;
            AudioClip first = Resources.Load<AudioClip>("Sounds/BGM/first"), second = Resources.Load<AudioClip>("Sounds/BGM/second");
            audio.PlayBGM(first);
            // Volume starts at 0 and reaches 1 by 200/30 s, about 6.7 s.
            Assert.Equal(0f, audio.BGMVolume);
            Player.Wait(200 / 30f);
            Assert.Equal(1f, audio.BGMVolume, 3);
            // Switching clips fades down and then up. At 50/30 s the volume is about 0.5, at
            // 100/30 s it is near 0, and after another 100/30 s it is back at 1.
            audio.PlayBGM(second);
            Player.Wait(50 / 30f);
            Assert.InRange(audio.BGMVolume, 0.4f, 0.6f);
            Player.Wait(50 / 30f + 0.01f);
            Assert.InRange(audio.BGMVolume, 0f, 0.01f);
            Player.Wait(100 / 30f);
            Assert.Equal(1f, audio.BGMVolume, 3);
            // Asking for the clip that is already playing leaves the volume at 1.
            audio.PlayBGM(second);
            Player.Wait(0.5f);
            Assert.Equal(1f, audio.BGMVolume, 3);
            // Switching back to the second clip 125/30 s after asking for the first still ends at
            // full volume.
            audio.PlayBGM(first);
            Player.Wait(125 / 30f);
            audio.PlayBGM(second);
            Player.Wait(300 / 30f);
            Assert.Equal(1f, audio.BGMVolume, 3);
        }

        [Fact]
        public void ReplaceTextFillsArguments()
        {
            Start();
            // The LoginController "name" template is filled with the two arguments, the number 3
            // and the name.
            Assert.Equal("3区 Beacon", LanguageSystem.Instance.getReplaceTxt("LoginController", "name", 3, "Beacon"));
        }

        [Fact]
        public void SensitiveWordIsFoundAndMasked()
        {
            Start();
            // GetSensitiveString returns the word it matched, and FilterSensitive replaces each of
            // that word's characters with *, so GM becomes two stars.
            Assert.Equal("GM", LanguageSystem.Instance.GetSensitiveString("我是GM大人"));
            Assert.Equal("我是**大人", LanguageSystem.Instance.FilterSensitive("我是GM大人"));
        }

        [Fact]
        public void LoggedErrorShowsInLogWindowAndXRemovesIt()
        {
            bool development = UpgradeConfig.IsDevelopment;
            UpgradeConfig.IsDevelopment = true;
            try
            {
                Start();
                MLogger.LogError("boom");
                Player.Step();
                string gui = Player.Tree("GUI");
                Assert.Contains("UnityWindowLog", gui);
                // The window shows the message in red, followed by a stack trace that starts in
                // this test assembly.
                Assert.Contains("  <color=red>boom\n     at Hunter.Tests.", gui);
                // Clicking the x removes the window after two steps and also drops the entry from
                // MLogger.Logs.
                Assert.True(Player.Click("GUI/x"));
                Player.Step();
                Player.Step();
                Assert.DoesNotContain("UnityWindowLog", Player.Tree("GUI"));
                Assert.DoesNotContain(MLogger.Logs, log => log is UnityWindowLog);
            }
            finally
            {
                UpgradeConfig.IsDevelopment = development;
            }
        }

        [Fact]
        public void SavedSignInReadsBack()
        {
            Game.Login();
            // The cached sign-in must hold the current puid, ptime, server id and server address.
            var cache = UserCacheUtil.getSPPResult();
            Assert.Equal(LoginModel.Instance.Puinfo.puid, cache.puinfo.puid);
            Assert.Equal(LoginModel.Instance.Puinfo.ptime, cache.puinfo.ptime);
            Assert.Equal(LoginModel.Instance.CurrentServer.serverId, cache.ServerId);
            Assert.Equal(LoginModel.Instance.CurrentServer.serverUrl, cache.ServerUrl);
            // Once the root points at a dead address, ValidatePPURL leaves no cached sign-in.
            SppRootConfig.SPPURLROOT = Game.DeadUrl();
            UserCacheUtil.ValidatePPURL();
            Assert.Null(UserCacheUtil.getSPPResult());
        }
    }
}
