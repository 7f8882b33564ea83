using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// The shop screen under the SceneLayer (ShopController.InitShop): Grid holds one ShopItemDetail row per good; the
    /// two refresh buttons belong to the shop (ShopType.Shop) only; Txt_Currency shows what an exchange shop takes.
    /// </summary>
    [RequirePrefab("GUI/Shop/ShopView")]
    public class ShopView : SceneBase
    {
        public Transform Grid;
        public Button Btn_Refresh;
        public Button Btn_DiamondRefresh;
        public Text Txt_Currency;
    }
}
