using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Shop;
using LitJson;
using UnityEngine.UI;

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

        private ShopType mType;

        /// <summary>
        /// Shows the goods of the type: the shop's from Mall.doGetMall (gold goods in mallInfo.store, diamond goods in
        /// mallInfo.mystore), an exchange shop's from ExcShop.main, keeping the rows of its ExcShopVO.type.
        /// </summary>
        public void InitShop(ShopType type, SubNormalShopType subType)
        {
            mType = type;
            Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            View.Btn_Refresh.gameObject.SetActive(type == ShopType.Shop);
            View.Btn_DiamondRefresh.gameObject.SetActive(type == ShopType.Shop);
            ShowCurrency();
            if (type == ShopType.Shop)
                HTTP.JsonAct(UrlConfig.MALL_GETMALL, null, ShowMall, true, true);
            else
                HTTP.JsonAct(UrlConfig.EXCSHOP_MAIN, null, ShowExcShop, true, true);
        }

        /// <summary>The currency an exchange shop takes, as the player holds it now.</summary>
        public void ShowCurrency()
        {
            UserModel user = UserModel.Instance;
            View.Txt_Currency.text = mType == ShopType.Arena ? "声望：" + user.Credit : mType == ShopType.Smelt ? "炼化值：" + user.Smelting : mType == ShopType.Contribute ? "贡献：" + user.contribution : "";
        }

        protected override void OnBind(ShopView view)
        {
            base.OnBind(view);
            view.Btn_Refresh.onClick.AddListener(() => HTTP.JsonAct(UrlConfig.MALL_REFRESH, null, ShowMall, true, true));
            view.Btn_DiamondRefresh.onClick.AddListener(() => HTTP.JsonAct(UrlConfig.MALL_DIAMOND, null, ShowMall, true, true));
        }

        private void ShowMall(GameResponse ret)
        {
            if (ret.IsError)
                return;
            UserModel.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
            ShopVo vo = ret.data.GetType<ShopVo>();
            View.Btn_Refresh.transform.Find("Text").GetComponent<Text>().text = vo.cd > 0 ? string.Format("免费刷新({0:D2}:{1:D2})", vo.cd / 3600, vo.cd / 60 % 60) : "免费刷新";
            View.Btn_DiamondRefresh.transform.Find("Text").GetComponent<Text>().text = string.Format("钻石刷新({0}/{1})", vo.limitTimes - vo.usedTimes, vo.limitTimes);
            DisplayUtils.DestoryAllChildren(View.Grid);
            foreach (string store in new[] { "store", "mystore" })
                foreach (ShopItemVo item in vo.mallInfo[store].GetType<ShopItemVo[]>())
                    DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", View.Grid).GetComponent<ShopItemDetail>().SetMallItemInfo(item, store == "mystore");
        }

        private void ShowExcShop(GameResponse ret)
        {
            if (ret.IsError)
                return;
            // ExcShopVO.type: 1 the arena's (prestige), 2 the smelt's (smelt points), 4 the guild's (contribution).
            int excType = mType == ShopType.Arena ? 1 : mType == ShopType.Smelt ? 2 : 4;
            DisplayUtils.DestoryAllChildren(View.Grid);
            foreach (JsonData row in ret.data["goodsList"].asList())
            {
                ExcShopVO vo = StaticHttpData.Instance.GetExcShopBySid((int)row["id"]);
                if (vo != null && vo.type == excType)
                    DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", View.Grid).GetComponent<ShopItemDetail>().SetExcItemInfo(vo, mType, (int)row["remainNum"]);
            }
        }
    }
}
