/*
 * Shows a login reward dialog built from a login award record. Init stores the record and a
 * callback, rebuilds the reward icons through ShowItem, and wires the OK button to CloseView,
 * which runs the callback and then closes the dialog. Gold, diamond and experience each get one
 * icon when non-zero. The item string is parsed into PackageInfoVO entries, and each entry gets an
 * icon plus a quality frame and effect. Awake fills in the localized title, tips and button label
 * sprites, so it runs before Init sets any content.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Busines;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Package;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// 领取奖励
    /// </summary>
    [RequirePrefab("GUI/Dialog/LoginAddDialog")]
    public class LoginAddDialog : DialogBase
    {
        /// <summary>
        /// Five tint colors; the last is the point halfway between red and yellow.
        /// </summary>
        public static Color[] QualityColor = new Color[5]
            {Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f),};

        public Text PriceText;
        public Button OKBtn;
        public Button CancelBtn;

        public GameObject ItemListPanel;

        private LoginAwardVO info;
        private List<PackageInfoVO> ItemList;

        private Action CallBack;

        /// <summary>
        /// ShowItem reads info straight away, so LoginInfo must not be null. Calling Init again
        /// rebuilds the list and replaces the callback.
        /// </summary>
        public void Init(LoginAwardVO LoginInfo, Action callback)
        {
            info = LoginInfo;
            CallBack = callback;
            ShowItem();

            // Clearing listeners first means a second Init does not leave two CloseView handlers,
            // which would run the callback twice.
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }

        private void ShowItem()
        {
            // Clears the panel so that a repeated ShowItem starts from an empty list instead of
            // adding more icons.
            RemoveAllChild(ItemListPanel);

            // A currency icon is skipped only when its amount is exactly zero.
            if (info.gold != 0)
            {
                GameObject gold = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                gold.transform.FindChild("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_gold_60x60", typeof(Sprite)) as Sprite;

                gold.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", info.gold);
            }

            if (info.diamond != 0)
            {
                GameObject diamond = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                diamond.transform.FindChild("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_diamond_60x60", typeof(Sprite)) as Sprite;

                diamond.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", info.diamond);
            }

            if (info.exp != 0)
            {
                GameObject exp = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                exp.transform.FindChild("Image").GetComponent<Image>().overrideSprite =
                    Resources.Load("icon/common/icon_EXP_60x60", typeof(Sprite)) as Sprite;

                exp.transform.FindChild("Text").GetComponent<Text>().text = string.Format("×{0}", info.exp);
            }


            // Only an exactly empty string skips item parsing.
            if (info.item != string.Empty)
            {
                ItemList = new List<PackageInfoVO>();

                // Entries are separated by ';' and fields by '_'. For example, "1001_2;1002_1_3"
                // gives id 1001 with count 2, then id 1002 with count 1 and level 3.
                // RemoveEmptyEntries drops the blank piece left by a trailing ';'.
                string[] items = info.item.Split(new string[] {";"}, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < items.Length; i++)
                {
                    string[] parts = items[i].Split(new string[] {"_"}, StringSplitOptions.RemoveEmptyEntries);

                    PackageInfoVO itemInfo = new PackageInfoVO();

                    // Every entry needs at least an id and a count. int.Parse throws on a missing
                    // or non-numeric field, and that stops the whole list.
                    itemInfo.itemId = int.Parse(parts[0]);
                    itemInfo.num = int.Parse(parts[1]);

                    // The third field, the level, is optional.
                    if (parts.Length > 2)
                    {
                        itemInfo.level = int.Parse(parts[2]);
                    }

                    ItemList.Add(itemInfo);
                }

                for (int i = 0; i < ItemList.Count; i++)
                {
                    // The cap of 10 counts the gold, diamond and experience icons made above. With
                    // all three present, at most seven items are shown. The count is accurate
                    // because RemoveAllChild detached the old children.
                    if (ItemListPanel.transform.childCount >= 10)
                    {
                        break;
                    }

                    GameObject item = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    Image iconImage = item.transform.FindChild("Image").GetComponent<Image>();

                    // An icon name of "0" falls back to the icon/item_1 sprite.
                    if (ItemList[i].ItemVO.icon == "0")
                    {
                        iconImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        iconImage.overrideSprite =
                            Resources.Load("icon/" + ItemList[i].ItemVO.icon, typeof(Sprite)) as Sprite;
                    }

                    item.transform.FindChild("Text").GetComponent<Text>().text = string.Format("X{0}", ItemList[i].num);

                    // The effect is looked up now, but it is cleared and reconfigured only after
                    // the background has been reset.
                    UIUVEffectItem mEffectItem = item.GetComponent<UIUVEffectItem>();

                    // Resets the frame to icon/0 first. A quality with no case below keeps this
                    // plain frame and gets no effect.
                    item.GetComponent<Image>().overrideSprite =
                        Resources.Load("icon/0", typeof(Sprite)) as Sprite;

                    // The old effect is removed so a pooled or reused icon does not keep an
                    // animation from an earlier quality.
                    if (mEffectItem != null)
                    {
                        mEffectItem.DestoryEffect();
                    }

                    switch (ItemList[i].ItemVO.quality)
                    {
                        case (int)QualityType.GREEN:
                            item.GetComponent<Image>().overrideSprite =
                                Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                            break;
                        case (int)QualityType.BLUE:
                            item.GetComponent<Image>().overrideSprite =
                                Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                            break;
                        case (int)QualityType.PURPLE:
                            item.GetComponent<Image>().overrideSprite =
                                Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                            // Only purple and gold frames get an animated effect. They differ only
                            // in the texture used.
                            if (mEffectItem != null)
                                mEffectItem.SetConfig(
                                    Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4,
                                    4, new Vector3(0.77f, 0.77f, 0.77f), 16, 14, true, false);
                            break;
                        case (int)QualityType.GOLD:
                            item.GetComponent<Image>().overrideSprite =
                                Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                            if (mEffectItem != null)
                                mEffectItem.SetConfig(
                                    Resources.Load<Texture2D>("VFX/Textures/csfix"), 4,
                                    4, new Vector3(0.77f, 0.77f, 0.77f), 16, 14, true, false);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The callback runs before close, so it sees the dialog still open.
        /// </summary>
        private void CloseView()
        {
            if (CallBack != null)
            {
                CallBack();
            }
            close();
        }


        /// <summary>
        /// Loads the prefab from Resources, instantiates it and attaches it to parent when one is
        /// given. It then resets local scale, position and rotation. A zero sizeDelta leaves the
        /// size to the anchors or to the parent's layout.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object original = Resources.Load(prefabPath);
            GameObject go = GameObject.Instantiate(original) as GameObject;

            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }

            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            return go;
        }

        /// <summary>
        /// Each child is detached before Destroy because Destroy only takes effect at the end of
        /// the frame. Without SetParent(null), childCount would never drop and this loop would not
        /// end.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);

                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }


        /// <summary>
        /// Sets the fixed localized texts and the OK and cancel label sprites once, when the dialog
        /// object wakes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            CachedTransform.FindChild("ItemTips/TopName/name").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("dialog", "loginAddTitle");
            CachedTransform.FindChild("ItemTips/backGround/Text").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("dialog", "loginAddTips");
            CachedTransform.FindChild("ItemTips/BattlePrice/TipsText").GetComponent<Text>().text =
                Singleton<LanguageSystem>.Instance.getText("dialog", "loginAddTips2");

            // ResourceManager.GetPath resolves the sprite path for the label artwork, which
            // Resources.Load then loads.
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-blue");
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>().sprite
                = Resources.Load<Sprite>(path);
        }
    }
}
