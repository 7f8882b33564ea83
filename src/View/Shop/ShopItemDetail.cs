using System;
using UnityEngine;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// One exchange item row (prefab "GUI/Shop/SpecialItem").
    /// </summary>
    public class ShopItemDetail : MonoBehaviour
    {
        public void SetExcItemInfo(ExcShopVO vo, ShopController.ShopType type, int remainNum)
        {
            throw new NotImplementedException("guild welfare: exchange item row");
        }
    }
}
