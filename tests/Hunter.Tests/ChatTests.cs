/*
 * Checks that chat traffic reaches the game's UI after a normal login. One test opens a second raw
 * TCP client to the server's chat port, joins the world channel and posts a message. It then
 * checks that the message appears on the HUD's announcement line. The other test has the server
 * push a dungeon-fight message to the logged-in player. It then reads the dungeon model's private
 * flag by reflection to confirm the replay picked the message up.
 */
using System.IO;
using System.Net.Sockets;
using System.Text;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.HUD;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Hunter.Tests
{
    public class ChatTests
    {
        /// <summary>Logs in; the start-of-game data joins the world channel.</summary>
        static HUDView LoginToChat()
        {
            HUDView hud = Game.Login();
            // The real-time sleep gives the chat socket's channel join time to finish before game
            // frames run.
            System.Threading.Thread.Sleep(300);
            Player.Wait(0.5f);
            return hud;
        }

        [Fact]
        public void WorldMessageReachesAnnouncementLine()
        {
            HUDView hud = LoginToChat();
            // The raw text is wrapped by MsgJsonData before it becomes the chat payload's msg
            // field.
            string message = MsgJsonData.GetJsonString("大家好");
            using (var other = new TcpClient("127.0.0.1", Game.Server.ChatPort))
            {
                // UTF-8 without a byte-order mark keeps stray bytes off the first JSON line, and
                // AutoFlush sends each line as soon as it is written.
                var writer = new StreamWriter(other.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                // Messages go one per line, unindented, so that no message spans a line; the join
                // is sent first so the chat comes from a channel member.
                writer.WriteLine(new JObject { ["type"] = "join", ["channel"] = "world", ["uid"] = "1" }.ToString(Newtonsoft.Json.Formatting.None));
                writer.WriteLine(new JObject { ["type"] = "chat", ["channel"] = "world", ["msg"] = message }.ToString(Newtonsoft.Json.Formatting.None));
                // The wait stays inside the using block so the socket is still open while the HUD
                // polls for the text.
                Assert.True(Game.WaitFor(() => hud.NoticeText.text.Contains("大家好")));
            }
            Assert.StartsWith(Singleton<UserModel>.Instance.UserName, hud.NoticeText.text);
        }

        [Fact]
        public void DungeonFightPushStartsReplay()
        {
            LoginToChat();
            var model = Singleton<SenceCopyModel>.Instance;
            // The flag is private, so it is read through reflection on each poll.
            var isContinue = typeof(SenceCopyModel).GetField("_isContinue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The push targets the logged-in player's own uid, with isContinue set to true.
            Game.Server.Push(Singleton<UserModel>.Instance.Uid, new JObject { ["type"] = "senceCopyFight", ["fightId"] = "f1", ["isContinue"] = true });
            // The fight is taken off the queue for its replay (Fight.replay), which keeps its isContinue.
            Assert.True(Game.WaitFor(() => (bool)isContinue.GetValue(model)));
            Assert.False(model.ShowFight());
        }
    }
}
