/*
 * Checks two recharge paths on the main screen: a channel payment that the SDK does not complete,
 * and the first-recharge gift taken before any recharge. The channel test swaps in the OPPO
 * platform and an SDK user, restoring them in a finally. Both tests end by waiting for their tip
 * to close.
 */
using System;
using System.Reflection;
using Galletor.Hunter;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Platform;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Recharge;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class RechargeTests
    {
        [Fact]
        public void ChannelPayOfARowIsUnpaidAndAddsNoDiamonds()
        {
            string platForm = UpgradeConfig.PlatForm;
            UpgradeConfig.PlatForm = "ANDROID_OPPO";
            Environment.SetEnvironmentVariable("HUNTER_SDK_USER", "oppo" + Environment.TickCount % 100000);
            try
            {
                // channel: true signs in through the channel, which uses the SDK user set above.
                var hud = Game.Login(channel: true);
                int diamonds = UserModel.Instance.Diamond;
                Game.Click(hud.Btn_Recharge);
                RechargeView view = null;
                Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<RechargeView>()) != null && view.List.transform.childCount > 1));
                // Goods2 is the row that is paid for; its number appears in the order id checked
                // below.
                Game.Click(view.List.transform.Find("Goods2"));
                TipsDialog tip = null;
                Assert.True(Game.WaitFor(() => (tip = Object.FindObjectOfType<TipsDialog>()) != null && tip.TipsText.text.StartsWith("支付未完成")));

                const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
                // The pay parameters are held by the SDK object, reached through two private
                // fields: mPassport on the controller and plat on that passport.
                object passport = typeof(MpassportController).GetField("mPassport", Private).GetValue(MpassportController.Instance());
                var sdk = (allSdk.AndroidOppo)passport.GetType().GetField("plat", Private).GetValue(passport);
                // The order id begins with the uid and the row number 2.
                Assert.StartsWith(UserModel.Instance.Uid + "_2_", (string)sdk.payParameter["outOrderNo"]);
                Assert.Equal(600, sdk.payParameter["amount"]);
                // Since the payment is unfinished, neither the stored diamond count nor the HUD
                // text changes.
                Assert.Equal(diamonds, UserModel.Instance.Diamond);
                Assert.Equal(diamonds.ToString(), hud.Txt_Diamond.text);
                // The tip goes first: a tip left behind stalls the next test's start (TopMsgController.Clear).
                Assert.True(Game.WaitFor(() => Object.FindObjectOfType<TipsDialog>() == null));
            }
            finally
            {
                UpgradeConfig.PlatForm = platForm;
                Environment.SetEnvironmentVariable("HUNTER_SDK_USER", null);
            }
        }

        [Fact]
        public void FirstRechargeGiftIsRefusedBeforeARecharge()
        {
            var hud = Game.Login();
            Game.Click(hud.FirstRechargeBtn);
            FirstRechargeDialog dialog = null;
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<FirstRechargeDialog>()) != null && dialog.List.transform.childCount > 1));
            Game.Click(dialog.GetBtn);
            TipsDialog tip = null;
            Assert.True(Game.WaitFor(() => (tip = Object.FindObjectOfType<TipsDialog>()) != null && tip.TipsText.text == "首充后才能领取"));
            // The refusal leaves the first-recharge button on the main screen.
            Assert.True(hud.FirstRechargeBtn.gameObject.activeSelf);
            // As in the test above, the test ends only once the tip has closed.
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<TipsDialog>() == null));
        }
    }
}
