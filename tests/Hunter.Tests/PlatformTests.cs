/*
 * Checks two platform paths: signing in through a channel and building a Huawei pay request. The
 * channel test swaps the platform name and sets the SDK user and passport URL in the environment,
 * then restores all three in a finally so the next test starts on the default platform. The pay
 * test needs a signed-in user, because the pay fields carry the current server id and uid.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Galletor.Hunter;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.Branch;
using Galletor.Hunter.View.Login;
using LitJson;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class PlatformTests
    {
        /// <summary>OPPO sends the channel's fields; Qianbao signs in on the passport session that the server list's cookie opened.</summary>
        [Theory]
        [InlineData("ANDROID_OPPO")]
        [InlineData("ANDROID_QIANBAO")]
        public void ChannelSignInReachesPassportWithChannelFields(string channel)
        {
            // The user name takes the tick count modulo 100000, so repeated runs usually get a new
            // account.
            string platForm = UpgradeConfig.PlatForm, user = "ch" + Environment.TickCount % 100000;
            UpgradeConfig.PlatForm = channel;
            Environment.SetEnvironmentVariable("HUNTER_SDK_USER", user);
            Environment.SetEnvironmentVariable("HUNTER_SPP_URL", Game.Server.PassportUrl);
            try
            {
                Game.Start();
                LoginView login = null;
                Assert.True(Game.WaitFor(() => (login = Object.FindObjectOfType<LoginView>()) != null && LoginModel.Instance.CurrentServer != null));
                Player.Wait(0.5f);
                // With an empty name, the first click fills in the SDK user instead of signing in;
                // the second click signs in with it.
                login.nameInput.text = "";
                Game.Click(login.loginBtn);
                Assert.Equal(user, login.nameInput.text);
                Game.Click(login.loginBtn);
                Assert.True(Game.WaitFor(() => Object.FindObjectOfType<CreateNickView>() != null));
                // The passport info records the SDK user as the platform uid.
                Assert.Equal(user, LoginModel.Instance.Puinfo.platUid);
            }
            finally
            {
                UpgradeConfig.PlatForm = platForm;
                Environment.SetEnvironmentVariable("HUNTER_SDK_USER", null);
                Environment.SetEnvironmentVariable("HUNTER_SPP_URL", null);
            }
        }

        [Fact]
        public void PayFormAndRequestCarryAmountProductAndOrder()
        {
            Game.Login();
            var plat = new Plat_ANDROID_HUAWEI();
            var goods = new RechargeVO { id = 1, rmb = 6, diamond = 60 };
            var form = new WWWForm();
            plat.PayPlat(form, goods);
            // The form body is split into name=value pairs on '&' and '=' and each value is
            // URL-decoded, so fields can be read by name.
            var fields = Encoding.UTF8.GetString(form.data).Split('&').Select(f => f.Split('=')).ToDictionary(f => f[0], f => WebUtility.UrlDecode(f[1]));
            // An rmb of 6 is sent with two decimals as "6.00", and the product name is built from
            // the diamond count, 60.
            Assert.Equal("6.00", fields["amount"]);
            Assert.Equal("60钻石", fields["productName"]);

            var pay = plat.GetRechargeVO(goods, JsonMapper.ToObject("{\"orderId\":\"o42\",\"sign\":\"s1\"}")).payParameter;
            Assert.Equal("6.00", pay["amount"]);
            Assert.Equal("60钻石", pay["productName"]);
            Assert.Equal("o42", pay["outOrderNo"]);
            // The order id comes from the server reply, and extendInfo joins the server id, uid
            // and game name with commas.
            Assert.Equal(LoginModel.Instance.CurrentServer.serverId + "," + UserModel.Instance.Uid + "," + UpgradeConfig.GameName, pay["extendInfo"]);
        }
    }
}
