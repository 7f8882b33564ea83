/*
 * Fills one goods row for an exchange shop (SetExcItemInfo) or the mall (SetMallItemInfo). Both
 * set the icon and name through SetItem, write the price and the remaining count, then give SetBuy
 * the request action, a form holding the good's id, and the shop type. SetBuy rebinds Btn_Buy so
 * each click posts that form. On success it applies the package change and user data from the
 * reply, runs the caller's callback to redraw the row with the new count, and refreshes either the
 * guild contribution or the shop currency.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using LitJson;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// One goods row (prefab "GUI/Shop/SpecialItem"): the item, its price and how many are left; Btn_Buy buys one
    /// (Mall.doBuyItem in the shop, ExcShop.buy in an exchange shop), then the bag, the currency and the count follow.
    /// </summary>
    public class ShopItemDetail : MonoBehaviour
    {
        public Image Icon;
        public Text NameText;
        public Text PriceText;
        public Text RemainText;
        public Button Btn_Buy;

        public void SetExcItemInfo(ExcShopVO vo, ShopController.ShopType type, int remainNum)
        {
            SetItem(vo.id, vo.item_id);
            // The suffix is the currency word: one for Contribute, one for Arena, and the third
            // for any other type passed in.
            PriceText.text = string.Format("{0}{1}", vo.price, type == ShopController.ShopType.Contribute ? "贡献" : type == ShopController.ShopType.Arena ? "声望" : "炼化值");
            // remainNum comes from the caller at first and from the buy reply afterwards, shown
            // against limit_num, e.g. "3/5".
            RemainText.text = string.Format("{0}/{1}", remainNum, vo.limit_num);
            WWWForm form = new WWWForm();
            form.AddField("id", vo.id);
            // The callback redraws this row with the server's data["remainNum"]. That redraw also
            // rebuilds the form and the button listener for the next purchase.
            SetBuy(UrlConfig.EXCSHOP_BUY, form, type, ret => SetExcItemInfo(vo, type, (int)ret.data["remainNum"]));
        }

        public void SetMallItemInfo(ShopItemVo vo, bool diamond)
        {
            SetItem(vo.id, vo.item_id);
            PriceText.text = string.Format("{0}{1}", vo.price, diamond ? "钻石" : "金币");
            // The count left is count minus bought: count 5 with bought 2 shows "3/5".
            RemainText.text = string.Format("{0}/{1}", vo.count - vo.bought, vo.count);
            WWWForm form = new WWWForm();
            form.AddField("id", vo.id);
            SetBuy(UrlConfig.MALL_BUYITEM, form, ShopController.ShopType.Shop, ret =>
            {
                // The mall reply's count is not read; the local vo is bumped instead, so 5 in
                // stock with 2 bought redraws as "2/5".
                vo.bought++;
                SetMallItemInfo(vo, diamond);
            });
        }

        /// <summary>The row is named after its good's id.</summary>
        private void SetItem(int id, int itemId)
        {
            name = id.ToString();
            ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(itemId);
            Icon.overrideSprite = Resources.Load<Sprite>("icon/" + item.icon);
            NameText.text = item.name;
        }

        private void SetBuy(string act, WWWForm form, ShopController.ShopType type, Action<GameResponse> bought)
        {
            // SetBuy runs again after every purchase, so clearing first keeps exactly one listener
            // on the button.
            Btn_Buy.onClick.RemoveAllListeners();
            Btn_Buy.onClick.AddListener(() => HTTP.JsonAct(act, form, ret =>
            {
                // On an error reply nothing changes, and the listener stays so the player can
                // click again.
                if (ret.IsError)
                    return;
                // The bag and user data are updated before the row's callback and the currency or
                // contribution refresh that follow.
                PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                UserModel.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                bought(ret);
                // Only the Contribute shop refreshes the guild contribution; every other type, the
                // mall included, refreshes the shop's currency.
                if (type == ShopController.ShopType.Contribute)
                    SocietyController.Instance.SetWelfareContri();
                else
                    ShopController.Instance.ShowCurrency();
            }, true, true));
        }
    }
}
