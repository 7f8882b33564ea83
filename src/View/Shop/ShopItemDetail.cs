using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// One exchange item row (prefab "GUI/Shop/SpecialItem"): the item, its price and how many are left.
    /// </summary>
    public class ShopItemDetail : MonoBehaviour
    {
        public Image Icon;
        public Text NameText;
        public Text PriceText;
        public Text RemainText;

        public void SetExcItemInfo(ExcShopVO vo, ShopController.ShopType type, int remainNum)
        {
            ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(vo.item_id);
            Icon.overrideSprite = Resources.Load<Sprite>("icon/" + item.icon);
            NameText.text = item.name;
            PriceText.text = string.Format("{0}{1}", vo.price, type == ShopController.ShopType.Contribute ? "贡献" : "");
            RemainText.text = string.Format("{0}/{1}", remainNum, vo.limit_num);
        }
    }
}
