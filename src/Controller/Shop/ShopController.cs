using System;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Controller.Shop
{
    /// <summary>
    /// Shops (normal, arena, guild contribution, smelt) and the shop-related switches from initGame.
    /// </summary>
    public class ShopController : Singleton<ShopController>
    {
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
            throw new NotImplementedException("shop: open the " + type + " shop");
        }
    }
}
