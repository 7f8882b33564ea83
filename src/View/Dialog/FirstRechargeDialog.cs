/*
 * Shows and collects the first recharge gift. Init asks the server for the gift, adds one text
 * line per entry to List and wires GetBtn to the collect request. A successful collect marks the
 * gift taken in HUDController, updates the HUD button, closes the dialog and shows the awarded
 * items. A failed request adds nothing and leaves the dialog as it is.
 */
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// First recharge gift (首充礼包): opened from the HUD first-recharge button. Lists the gift (User.showFristRechargeGift);
    /// GetBtn collects it (User.getFristRechargeGift), which the server allows once a recharge has been made.
    /// Tapping the mask closes it.
    /// </summary>
    [RequirePrefab("GUI/Dialog/FirstRechargeDialog")]
    public class FirstRechargeDialog : DialogBase
    {
        public GameObject List;
        public Button GetBtn;

        protected override void Awake()
        {
            base.Awake();
            isClickMaskClose = true;
        }

        public void Init()
        {
            HTTP.JsonAct(UrlConfig.USER_SHOWFIRSTRECHARGE, null, ret =>
            {
                // The answer can arrive after the dialog is gone; IsDisposed stops lines being
                // added to it then.
                if (ret.IsError || IsDisposed) return;
                JsonData gift = ret.data["award"];
                AddLine("gold", "金币 ×" + gift["gold"]);
                // An item whose config isn't found is listed by its numeric id instead of its
                // name.
                foreach (var item in gift["items"].GetType<PackageInfoVO[]>())
                    AddLine("item_" + item.itemId, (item.ItemVO == null ? item.itemId.ToString() : item.ItemVO.name) + " ×" + item.num);
            }, true, true);
            // Clearing first keeps a second Init from stacking collect requests on one click.
            GetBtn.onClick.RemoveAllListeners();
            GetBtn.onClick.AddListener(() => HTTP.JsonAct(UrlConfig.USER_GETFIRSTRECHARGE, null, ret =>
            {
                if (ret.IsError) return;
                HUDController.Instance.FirstGiftStatue = 1;
                HUDController.Instance.CheckToFirstRechargeBtn(false);
                // The dialog closes before the award dialog opens, so the two don't overlap.
                close();
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], "首充礼包", "恭喜你获得了");
            }, true, true));
        }

        private void AddLine(string name, string text)
        {
            var line = new GameObject(name);
            // The RectTransform is added before parenting so the line lays out under the UI List,
            // and SetParent with false keeps its local values instead of its world position.
            line.AddComponent<RectTransform>();
            line.transform.SetParent(List.transform, false);
            line.AddComponent<Text>().text = text;
        }
    }
}
