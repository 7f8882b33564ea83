using Galletor.Hunter.View.Shop;

namespace Galletor.Hunter.Controller.Shop
{
    /// <summary>
    /// Shops (normal, arena, guild contribution, smelt) and the shop-related switches from initGame.
    /// </summary>
    public class ShopController : BasicSceneController<ShopView>
    {
        private static readonly ShopController mInstance = new ShopController();

        public static ShopController Instance { get { return mInstance; } }

        public enum ShopType
        {
            Shop,
            Arena,
            Contribute,
            Smelt
        }

        public enum SubNormalShopType
        {
            Normal
        }

        /// <summary>initGame buyGoldNum: gold purchases made today.</summary>
        public int BuyGoldNum { get; private set; }

        /// <summary>Whether the growth fund (成长基金) activity is open.</summary>
        public bool GrowthActivity { get; private set; }

        /// <summary>Whether the monthly accumulated recharge (累充 充值送礼) activity is open.</summary>
        public bool RechargeMonthActivity { get; private set; }

        public void InitConfigData(int buyGoldNum, bool growthActivity, bool rechargeMonthActivity)
        {
            BuyGoldNum = buyGoldNum;
            GrowthActivity = growthActivity;
            RechargeMonthActivity = rechargeMonthActivity;
        }

        public void InitShop(ShopType type, SubNormalShopType subType)
        {
            Show();
        }
    }
}
