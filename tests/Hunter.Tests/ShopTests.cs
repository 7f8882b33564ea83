// The shop from the main screen's store button: a purchase and a refusal, as a player goes.
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Shop;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    /// <summary>
    /// Each test opens the store from a fresh login and finds a goods row by its child name, so the
    /// grid's rows must be named after their good numbers, such as "1" and "4".
    /// </summary>
    public class ShopTests
    {
        /// <summary>The store's goods: 强化石 at 100 gold is good 1, 白银头盔 at 3000 gold good 4.</summary>
        static ShopView OpenStore()
        {
            var hud = Game.Login();
            Game.StopIdleFights();
            Game.Click(hud.Btn_Store);
            ShopView shop = null;
            // The check waits for all six rows, not only for the view, so a test never reads a
            // half-built grid. The assignment inside the lambda hands the found view out of the
            // wait.
            Assert.True(Game.WaitFor(() => (shop = Object.FindObjectOfType<ShopView>()) != null && shop.Grid.childCount == 6));
            Player.Wait(0.5f);
            return shop;
        }

        [Fact]
        public void BuyingAGoodSpendsGoldAndPutsItInTheBag()
        {
            var row = OpenStore().Grid.Find("1").GetComponent<ShopItemDetail>();
            // Gold and the count of item 30001 are read before the click, so the asserts compare
            // changes rather than values that depend on the new account.
            long gold = UserModel.Instance.Gold;
            int stones = PackageModel.Instance.GetItemNumById(30001);
            Game.Click(row.Btn_Buy);
            // The row's remaining text reading 9/10 is the sign that the purchase reply has
            // arrived. Only after that are gold and the bag checked: 100 gold less and one more of
            // item 30001.
            Assert.True(Game.WaitFor(() => row.RemainText.text == "9/10"));
            Assert.Equal(gold - 100, UserModel.Instance.Gold);
            Assert.Equal(stones + 1, PackageModel.Instance.GetItemNumById(30001));
        }

        [Fact]
        public void TooLittleGoldShowsTheServersMessage()
        {
            // Good 4 costs 3000 gold, so this test relies on a freshly logged-in account holding
            // less than that.
            var row = OpenStore().Grid.Find("4").GetComponent<ShopItemDetail>();
            long gold = UserModel.Instance.Gold;
            Game.Click(row.Btn_Buy);
            TipsDialog msg = null;
            Assert.True(Game.WaitFor(() => (msg = Object.FindObjectOfType<TipsDialog>()) != null));
            Assert.Equal("金币不足", msg.TipsText.text);
            // A refusal must change nothing: the row still shows 1/1 and gold equals the value
            // read before the click.
            Assert.Equal("1/1", row.RemainText.text);
            Assert.Equal(gold, UserModel.Instance.Gold);
        }
    }
}
