using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// VIP privileges (VIP特权): opened from the HUD head button and from the VIP level-up dialog. Shows the player's
    /// VIP level and recharge, and each level's row: the recharge it needs and what it gives. Tapping the mask closes it.
    /// </summary>
    [RequirePrefab("GUI/Dialog/VipDialog")]
    public class VipDialog : DialogBase
    {
        public Text VipLvText;
        public GameObject List;

        protected override void Awake()
        {
            base.Awake();
            isClickMaskClose = true;
        }

        public void Init()
        {
            VipLvText.text = string.Format("VIP{0}  累计充值{1}钻石", UserModel.Instance.Viplv, UserModel.Instance.VipPoint);
            foreach (VIPVo vo in Singleton<StaticHttpData>.Instance.GetVipList())
            {
                var row = new GameObject("Vip" + vo.vip);
                row.AddComponent<RectTransform>();
                row.transform.SetParent(List.transform, false);
                row.AddComponent<Text>().text = string.Format(
                    "VIP{0}：累计充值{1}钻石(￥{2})  快速挑战{3}次  经验+{4}%  补签{5}次  喇叭{6}个  VIP副本{7}次  礼包：{8}",
                    vo.vip, vo.recharge, vo.RMB, vo.quick_fight_num, vo.exp_add, vo.resign_num, vo.horn_num, vo.vip_dungeon, vo.itemName);
            }
        }
    }
}
