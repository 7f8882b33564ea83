/*
 * Shows one recharge rebate entry. Init looks up the rebate definition by sid and parses its
 * reward string. It then fills the intro text, adds one icon per reward under IconGrid, and sets
 * up the claim button for the given status. Claiming posts the sid to the server, and the award
 * dialog's callback runs the owner's refresh action. Init must be called first, because every
 * other method reads the state it sets.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.View.Activity
{
    public class SingleRebateDetail : MonoBehaviour
    {
        public UnityEngine.UI.Text IntroText;
        public UnityEngine.GameObject IconGrid;
        public UnityEngine.UI.Button RewardBtn;
        public UnityEngine.UI.Text RewardText;

        private RechargeActivityVO _recharge;
        private PackageInfoVO[] _itemInfo;
        /// <summary>
        /// Number of times this rebate has already been received, shown against receive_num.
        /// </summary>
        private int _receive;
        /// <summary>
        /// Owner's refresh action. It runs only from the award dialog's callback.
        /// </summary>
        private Action _refreshCallback;

        /// <summary>
        /// The order matters: GetItem and SetInfo read _recharge, and SetItem reads _itemInfo.
        /// status follows the codes handled by SetButton.
        /// </summary>
        public void Init(int sid, int status, int receive, Action callback)
        {
            _recharge = Singleton<StaticHttpData>.Instance.GetRechargeBySid(sid);
            _receive = receive;
            _itemInfo = GetItem(_recharge.item);
            _refreshCallback = callback;
            SetInfo();
            SetItem();
            SetButton(status);
        }

        private void SetInfo()
        {
            IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "single rebate intro", _recharge.diamond_misc, _recharge.receive_num);
            // Fills _receive and receive_num into the "award time" template. For example, one
            // claim out of three passes 1 and 3.
            transform.FindChild("Back/Single/Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
        }

        /// <summary>
        /// Parses ';'-separated "id_num" or "id_num_level" entries. Entries with fewer than two
        /// fields are skipped, and non-numeric fields throw. Example: "2001_1;x;2002_5_12" gives
        /// two items, the second with level 12.
        /// </summary>
        private PackageInfoVO[] GetItem(string item)
        {
            string[] entries = item.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            List<PackageInfoVO> itemList = new List<PackageInfoVO>();
            for (int i = 0; i < entries.Length; i++)
            {
                string[] args = entries[i].Split('_');
                if (args.Length < 2)
                {
                    continue;
                }
                PackageInfoVO pack = new PackageInfoVO();
                pack.itemId = int.Parse(args[0]);
                pack.num = int.Parse(args[1]);
                if (args.Length > 2)
                {
                    pack.level = int.Parse(args[2]);
                }
                itemList.Add(pack);
            }
            return itemList.ToArray();
        }

        private void SetItem()
        {
            // Each call instantiates fresh icons under IconGrid; icons from earlier calls are not
            // removed here.
            for (int i = 0; i < _itemInfo.Length; i++)
            {
                GameObject icon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", IconGrid.transform);
                SetItemIcon(icon, _itemInfo[i]);
            }
        }

        /// <summary>
        /// LevelText and Diamond are only ever switched on here, never off, so their visibility
        /// otherwise comes from the prefab.
        /// </summary>
        private void SetItemIcon(GameObject ItemIcon, PackageInfoVO itemInfo)
        {
            UnityEngine.UI.Image icon = ItemIcon.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
            if (itemInfo.ItemVO.icon == "0")
            {
                icon.overrideSprite = (UnityEngine.Resources.Load("icon/item_1", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
            }
            else
            {
                icon.overrideSprite = (UnityEngine.Resources.Load("icon/" + itemInfo.ItemVO.icon, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
            }
            icon.SetNativeSize();

            UIUVEffectItem effect = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is reset to the base sprite and any effect destroyed before the quality
            // switch. A quality outside the four cases keeps the base frame and has no effect.
            ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/0", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            switch (itemInfo.ItemVO.quality)
            {
                case (int)QualityType.GREEN:
                    ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Green", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                    break;
                case (int)QualityType.BLUE:
                    ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Blue", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                    break;
                case (int)QualityType.PURPLE:
                    ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Purple", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                    if (effect != null)
                        effect.SetConfig(UnityEngine.Resources.Load<UnityEngine.Texture2D>("VFX/Textures/zsfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case (int)QualityType.GOLD:
                    ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Yellow", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                    if (effect != null)
                        effect.SetConfig(UnityEngine.Resources.Load<UnityEngine.Texture2D>("VFX/Textures/csfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
            }
            // Level 1-9 shows "+level", 10 or more shows the Diamond marker, and 0 shows neither.
            if (itemInfo.level < 10 && itemInfo.level > 0)
            {
                ItemIcon.transform.FindChild("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("LevelText").GetComponent<UnityEngine.UI.Text>().text = string.Format("+{0}", itemInfo.level);
            }
            else if (itemInfo.level > 0)
            {
                ItemIcon.transform.FindChild("Diamond").gameObject.SetActive(true);
            }
            // Count above 1 shows "×count"; otherwise the item's own level is shown as "Lv.n".
            if (itemInfo.num > 1)
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<UnityEngine.UI.Text>().text = string.Format("×{0}", itemInfo.num);
            }
            else
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<UnityEngine.UI.Text>().text = string.Format("Lv.{0}", itemInfo.ItemVO.level);
            }
        }

        private void SetButton(int status)
        {
            //0: 未达成, 1: 已达成, 2: 已领取
            if (1 != status)
            {
                // Any status other than 1 disables the button. A status other than 0 or 2 also
                // leaves its image unchanged.
                RewardBtn.interactable = false;
                if (0 == status)
                {
                    string notaward = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    RewardBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(notaward);
                }
                else if (2 == status)
                {
                    string hasaward = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    RewardBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(hasaward);
                    RewardBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().SetNativeSize();
                }
            }
            else
            {
                RewardBtn.interactable = true;
                string getaward = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                RewardBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(getaward);
                RewardBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().SetNativeSize();
                // AddListener adds to any listeners the button already has. RewardItem is attached
                // only when status is 1.
                RewardBtn.onClick.AddListener(RewardItem);
            }
        }

        /// <summary>
        /// Claims this rebate by sid. The refresh callback is handed to the reward dialog only when
        /// the reply contains an award. Type 2 uses the "all rebate" title, type 1 the "single rebate"
        /// title, any other type the "consume rebate" title.
        /// </summary>
        private void RewardItem()
        {
            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            form.AddField("sid", _recharge.sid);
            // The reply is not checked for an error code here. Only a non-null award leads to any
            // change.
            HTTP.JsonAct("?act=Recharge.award", form, (ret) =>
            {
                if (ret.data["award"] != null)
                {
                    string title = _recharge.type == 2 ? "all rebate title" : _recharge.type == 1 ? "single rebate title" : "consume rebate title";
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("activity", title), Singleton<LanguageSystem>.Instance.getText("common", "get item"), () =>
                    {
                        // _refreshCallback must be non-null by the time the dialog invokes this.
                        _refreshCallback();
                    });
                }
            });
        }
    }
}
