/*
 * Rebuilds the goods list by destroying the old rows and then adding one text row for each
 * RechargeVO. Each row shows the category, product name, diamonds and price, and is a button that
 * passes that goods to onPay.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Recharge
{
    /// <summary>
    /// The recharge screen under the SceneLayer (RechargeController.Init): one row a goods, a tap pays for it.
    /// </summary>
    [RequirePrefab("GUI/Recharge/RechargeView")]
    public class RechargeView : SceneBase
    {
        public GameObject List;

        public void SetGoods(RechargeVO[] goods, Action<RechargeVO> onPay)
        {
            // Destroy takes effect at frame end, so the old rows are still children while the new
            // ones are added.
            foreach (Transform row in List.transform)
                Destroy(row.gameObject);
            string diamond = Singleton<LanguageSystem>.Instance.getText("common", "diamond");
            foreach (RechargeVO vo in goods)
            {
                var row = new GameObject("Goods" + vo.id);
                row.AddComponent<RectTransform>();
                row.transform.SetParent(List.transform, false);
                row.AddComponent<Text>().text = string.Format("[{0}] {1}  {2}{3}  ￥{4}", vo.CategoryName, vo.product_name, vo.diamond, diamond, vo.rmb);
                // A per-row copy keeps each handler bound to its own goods, whatever foreach
                // capture rules apply.
                RechargeVO paid = vo;
                row.AddComponent<Button>().onClick.AddListener(() => onPay(paid));
            }
        }
    }
}
