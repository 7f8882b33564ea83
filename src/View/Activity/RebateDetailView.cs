/*
 * Builds one rebate row and wires its claim button. Init looks up the recharge record by sid and
 * parses its reward string. SetInfo then chooses the all-server or single layout, which also
 * decides which child button _rewardBtn points to. SetItemIcon draws the reward and SetButton
 * styles that button, so SetInfo must run before SetButton. A click posts the sid to the award
 * action, and after the reward dialog the row either greys itself or hands the refresh to the
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.VO.Common;
using LitJson;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util.Descriptions;

namespace Galletor.Hunter.View.Activity
{
    ///<summary>
    /// 返利明细子项
    ///</summary>
    public class RebateDetailView : MonoBehaviour
    {
        public GameObject ItemIcon;
        public Text IntroText;
        Button _rewardBtn;
        RechargeActivityVO _recharge;
        PackageInfoVO _itemInfo;
        int _receive;
        Action _refreshCallback;

        /// <summary>
        /// status drives SetButton: 1 makes the button claimable, while 0 and 2 disable it with the
        /// not-reached or already-claimed art. receive is only shown, next to the record's
        /// receive_num, in the single layout's claim counter.
        /// </summary>
        public void Init(int sid, int status, int receive = 0, Action callback = null)
        {
            _recharge = Singleton<StaticHttpData>.Instance.GetRechargeBySid(sid);
            _receive = receive;
            // Can be null when the first reward entry has no underscore; SetItemIcon then leaves
            // the icon untouched.
            _itemInfo = GetItem(_recharge.item);
            _refreshCallback = callback;
            SetInfo();
            SetItemIcon();
            SetButton(status);
        }

        void SetInfo()
        {
            // Type 2 is the all-server rebate, and every other type uses the single layout with
            // its counter. Both branches assign _rewardBtn, which SetButton and RewardItem depend
            // on.
            if(_recharge.type == 2)
            {
                transform.FindChild("AllServer").gameObject.SetActive(true);
                _rewardBtn = transform.FindChild("AllServer/Button").GetComponent<Button>();
                IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "all rebate intro", _recharge.diamond_misc);
            }
            else
            {
                transform.FindChild("Single").gameObject.SetActive(true);
                _rewardBtn = transform.FindChild("Single/Button").GetComponent<Button>();
                IntroText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "consume rebate intro", _recharge.diamond_misc, _recharge.receive_num);
                // With _receive 1 and receive_num 3, the counter text is filled with 1 and 3.
                transform.FindChild("Single/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "award time", _receive, _recharge.receive_num);
            }
        }

        /// <summary>
        /// 获取物品
        /// </summary>
        /// <returns>The item.</returns>
        PackageInfoVO GetItem(string item)
        {
            // Only the first ';' entry is used. For "101_5_3;202_1" the entry "101_5_3" gives id
            // 101, count 5 and level 3, and "202_1" is ignored. The string needs at least one
            // non-empty entry, and each part must parse as an int.
            string[] itemList = item.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] itemInfo = itemList[0].Split('_');
            // A bare "101" has no count, so no item is built.
            if (itemInfo.Length < 2)
            {
                return null;
            }
            PackageInfoVO itemObj = new PackageInfoVO();
            itemObj.itemId = int.Parse(itemInfo[0]);      //id
            itemObj.num = int.Parse(itemInfo[1]);         //数量
            if (itemInfo.Length > 2)
            {
                itemObj.level = int.Parse(itemInfo[2]);   //等级
            }
            return itemObj;
        }

        /// <summary>
        /// 设置物品图片
        /// </summary>
        void SetItemIcon()
        {
            if (_itemInfo == null)
                return;
            Image icon = ItemIcon.transform.FindChild("Image").GetComponent<Image>();

            // An icon name of "0" falls back to the item_1 sprite.
            if (_itemInfo.ItemVO.icon == "0")
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                icon.overrideSprite = Resources.Load("icon/" + _itemInfo.ItemVO.icon, typeof(Sprite)) as Sprite;
            icon.SetNativeSize();

            UIUVEffectItem effectItem = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is first reset to icon/0 and any running effect is destroyed. A reused row
            // therefore keeps no earlier quality's frame, and qualities outside the four cases
            // keep this neutral frame.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (effectItem != null)
            {
                effectItem.DestoryEffect();
            }
            switch (_itemInfo.ItemVO.quality)
            {
                case (int)QualityType.GREEN:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case (int)QualityType.BLUE:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case (int)QualityType.PURPLE:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Purple and gold also get an animated effect, but only if the frame object
                    // carries the effect component.
                    if (effectItem != null)
                        effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case (int)QualityType.GOLD:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    if (effectItem != null)
                        effectItem.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
            }
            // Levels 1 to 9 show "+level", while 10 and above show the Diamond marker instead. For
            // example, level 12 shows only the marker, and level 0 shows neither.
            if (_itemInfo.level < 10 && _itemInfo.level > 0)
            {
                ItemIcon.transform.FindChild("LevelText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("LevelText").GetComponent<Text>().text = String.Format("+{0}", _itemInfo.level);
            }
            else if (_itemInfo.level > 0)
            {
                ItemIcon.transform.FindChild("Diamond").gameObject.SetActive(true);
            } 
            // NumText is shown in both branches. A count above 1 reads "×count", and otherwise it
            // shows "Lv." with the item definition's level, not the level parsed from the reward
            // string.
            if (_itemInfo.num > 1)
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<Text>().text = String.Format("×{0}", _itemInfo.num);
            }
            else
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<Text>().text = String.Format("Lv.{0}", _itemInfo.ItemVO.level);
            }
        }

        void SetButton(int status)
        {
            // Any status other than 1 disables the button, but only 0 and 2 swap its image. Any
            // other value keeps the current art.
            if (status != 1)
            {
                _rewardBtn.interactable = false;
                if (status == 0)
                {
                    var path = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    _rewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                }
                else if (status == 2)
                {
                    var path = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    _rewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                    _rewardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                }
            }
            else
            {
                _rewardBtn.interactable = true;
                var path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                _rewardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
                _rewardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                _rewardBtn.onClick.AddListener(RewardItem);
            }
        }
        //领取
        void RewardItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", _recharge.sid);
            // Only a response that carries "award" opens the reward dialog, and any other response
            // leaves the row unchanged.
            HTTP.JsonAct("?act=Recharge.award", form, delegate (GameResponse ret)
            {
                if (ret.data["award"] != null)
                {
                    string dialogKey = _recharge.type == 2 ? "all rebate title" : "consume rebate title";
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("activity", dialogKey), Singleton<LanguageSystem>.Instance.getText("common", "get item"), 
                     () => {
                        // Type 2 rows mark themselves as claimed at once. Single rows rely on the
                        // Init callback, if given, to rebuild with new counts.
                        if (_recharge.type == 2)
                        {
                            SetButton(2);
                        }
                        else if (_refreshCallback != null)
                        {
                            _refreshCallback();
                        }
                     }, false);
                }
            }, true, false);
        }
    }
}
