// Issue 15: applying to a guild from a row of the guild screen (the confirm-and-apply flow that chat shares).
using System.Collections.Generic;
using System.Net.Http;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.Society;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class GuildApplyTests
    {
        static readonly HttpClient http = new HttpClient();
        static int others;

        static JObject Post(string url, Dictionary<string, string> form)
        {
            var reply = http.PostAsync(url, new FormUrlEncodedContent(form)).GetAwaiter().GetResult();
            return JObject.Parse(reply.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }

        /// <summary>A game act sent as the named player by another client.</summary>
        internal static JObject Act(string name, string act, Dictionary<string, string> form = null)
        {
            var puinfo = (JObject)Post(Game.Server.PassportUrl + "?act=User.login", new Dictionary<string, string> { ["name"] = name, ["pwd"] = "pw" })["data"];
            form = form ?? new Dictionary<string, string>();
            form["puid"] = (string)puinfo["puid"];
            form["sign"] = (string)puinfo["sign"];
            return Post(Game.Server.GameUrl + "?act=" + act, form);
        }

        /// <summary>The uids of the players made by Other, by name.</summary>
        internal static readonly Dictionary<string, string> Uids = new Dictionary<string, string>();

        /// <summary>
        /// Another player on the server with its character at level 30, VIP 1, rich; returns its name. Its acts go in this
        /// client's own session (its cookie), signed in as that player.
        /// </summary>
        internal static string Other()
        {
            string name = "F" + System.Diagnostics.Process.GetCurrentProcess().Id % 1000 + "_" + ++others;
            Act(name, "Index.main");
            Uids[name] = (string)Act(name, "User.main", new Dictionary<string, string> { ["name"] = name, ["sex"] = "1" })["data"]["user"]["uid"];
            Game.Server.SetUser(name, JObject.FromObject(new { lv = 30, viplv = 1, gold = 3000000, diamond = 500 }));
            return name;
        }

        /// <summary>Another player founds a guild; returns its name.</summary>
        static string FoundGuild()
        {
            string founder = Other(), guild = "A" + others; // a guild name has at most 7 characters
            Assert.Equal(0, (int)Act(founder, "Sociaty.create", new Dictionary<string, string> { ["name"] = guild })["code"]);
            return guild;
        }

        /// <summary>Signs in at that level, searches the guild on the guild screen and clicks its row's apply button.</summary>
        static void ClickApply(string guild, int level)
        {
            HUDView hud = Game.Login();
            if (level > 1)
            {
                Game.Server.SetUserField(UserModel.Instance.Uid, "lv", level);
                UserModel.Instance.RequestUserInfo();
                Assert.True(Game.WaitFor(() => UserModel.Instance.Level == level));
            }
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Society);
            SocietyView view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<SocietyView>()) != null));
            Player.Wait(0.5f);
            Game.Click(view.Btn_SearchSociety);
            view.SearchInput.text = guild;
            Game.Click(view.Btn_Search);
            Assert.True(Game.WaitFor(() => view.SearchGridList.transform.childCount == 1));
            Player.Wait(0.3f);
            Game.Click(view.SearchGridList.transform.GetChild(0).GetComponent<SocietyListDetail>().ApplyBtn);
            Player.Wait(0.3f);
        }

        [Fact]
        public void ARowsApplyButtonAsksThenAppliesAndSaysSo()
        {
            string guild = FoundGuild();
            ClickApply(guild, 30);
            var ask = Assert.IsType<AffirmDialog>(DialogSystem.Instance.CurDialog);
            Assert.Contains("[" + guild + "]", ask.txt_content.text);
            Assert.Empty(Game.Server.GuildApplies(guild));
            Game.Click(ask.Ok);
            Assert.True(Game.WaitFor(() => DialogSystem.Instance.CurDialog is ConfirmDialog c && c.txt_content.text == "申请成功"));
            Assert.Equal(new[] { UserModel.Instance.Uid }, Game.Server.GuildApplies(guild));
        }

        [Fact]
        public void ApplyingBelowLevel30IsRefused()
        {
            string guild = FoundGuild();
            ClickApply(guild, 29);
            var dialog = Assert.IsType<ConfirmDialog>(DialogSystem.Instance.CurDialog);
            Assert.Equal("该功能未开启", dialog.txt_content.text);
            Assert.Empty(Game.Server.GuildApplies(guild));
        }
    }
}
