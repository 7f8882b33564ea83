/*
 * Drives the seven-day login reward panel. Init asks the server for each day's claim state, merges
 * it into the static award definitions held in LoginAward, and picks DateNow as the day to open
 * on. refreshButton enables the buttons and schedule marks for days whose state is not 0, and
 * wires every day button to SetDateGift. SetDateGift draws that day's first reward large, all its
 * rewards plus gold and diamonds in the slot list, and the claim button through SetGetButton.
 * GetItem claims DateNow and, on success, marks it claimed locally and in ActivityController; the
 * methods that read LoginAward are reached only from Init's reply or from handlers installed after
 * it.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Controller.Activity;

namespace Galletor.Hunter.View.Activity
{
    public class SevenLoginView : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Indexed directly by an item's quality value in SetGiftList, so qualities must lie in
        /// 0..4. The last entry is halfway between red (1,0,0) and yellow (1,1,0), which gives
        /// orange (1,0.5,0).
        /// </summary>
        public static UnityEngine.Color[] QualityColor = new UnityEngine.Color[] {
            UnityEngine.Color.white,
            UnityEngine.Color.green,
            UnityEngine.Color.blue,
            UnityEngine.Color.magenta,
            UnityEngine.Color.Lerp(UnityEngine.Color.red, UnityEngine.Color.yellow, 0.5f)
        };

        /// <summary>
        /// Children are the day buttons in order: child i is day i+1. Each child's name must be its
        /// day number in digits, because the click handler parses the name.
        /// </summary>
        public UnityEngine.GameObject BtnList;
        /// <summary>
        /// Child day-1 holds an "Image" mark that is shown once that day's status is non-zero. It
        /// may have fewer children than there are days; refreshButton checks the count first.
        /// </summary>
        public UnityEngine.GameObject ScheduleList;
        public UnityEngine.UI.Text DateTitle;
        public UnityEngine.GameObject ItemIcon;
        public UnityEngine.UI.Text ItemIntro;
        /// <summary>
        /// Slot i shows reward entry i of the selected day. Slot 2 is overwritten by gold when gold
        /// is positive, and slot 3 by diamonds when diamonds are positive, so at least four slots
        /// are needed for those cases.
        /// </summary>
        public UnityEngine.GameObject GetItemList;
        public UnityEngine.UI.Button GetItemBtn;

        /// <summary>
        /// Award definition per day number, with status taken from the server reply. It stays null
        /// until Init's reply succeeds.
        /// </summary>
        private Dictionary<int, LoginAwardVO> LoginAward;
        /// <summary>
        /// Highest day whose status is non-zero. It is the day shown first and the day GetItem
        /// claims.
        /// </summary>
        private int DateNow;
        private static UnityEngine.Events.UnityAction ack;

        /// <summary>
        /// All drawing happens inside the reply callback, so the panel changes only after the reply
        /// arrives. A failed reply only logs its message and leaves LoginAward as it was.
        /// </summary>
        public void Init()
        {
            DateNow = 1;

            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            form.AddField("type", 1);

            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.showGift", form, (ret) =>
            {
                if (ret.code != RetCode.Success)
                {
                    Galletor.Framework.Log.MLogger.Log(ret.msg);
                    return;
                }

                // Rebuilt on every successful reply. Add throws if the list contains the same date
                // twice.
                LoginAward = new Dictionary<int, LoginAwardVO>();
                List<LitJson.JsonData> dataList = ret.data["list"].asList();
                foreach (LitJson.JsonData data in dataList)
                {
                    LoginAwardVO info = Singleton<StaticHttpData>.Instance.GetSevenLoginAward((int)data["date"]);
                    info.status = (int)data["status"]; //0=>不可领取; 1=>可领取; 2=>已领取; 3=>过期
                    // Example: day1=2, day2=2, day3=1 and days 4-7 all 0 leave DateNow at 3.
                    // Status 0 never raises it, so if every day is 0, DateNow stays 1.
                    if (info.status != 0 && info.date > DateNow)
                    {
                        DateNow = info.date;
                    }
                    LoginAward.Add((int)data["date"], info);
                }
                // When day 7 is the latest day and has expired (status 3), the panel opens on day
                // 1 instead. The DateNow == 7 test runs first, so the dictionary lookup happens
                // only when day 7 was in the reply.
                if (DateNow == 7 && LoginAward[DateNow].status == 3)
                {
                    DateNow = 1;
                }
                refreshButton();
                SetDateGift(DateNow);
            });
        }

        /// <summary>
        /// Enables the button and schedule mark for each day whose status is non-zero, and gives
        /// every day a click handler whatever its status. An exception while enabling is logged as
        /// a warning and the loop goes on to the next day.
        /// </summary>
        private void refreshButton()
        {
            foreach (KeyValuePair<int, LoginAwardVO> pair in LoginAward)
            {
                if (pair.Value.status != 0)
                {
                    try
                    {
                        (BtnList.transform.GetChild(pair.Key - 1).GetComponent<UnityEngine.UI.Button>()).interactable = true;
                        // Keeps GetChild in range when ScheduleList has fewer children than the
                        // day number.
                        if (ScheduleList.transform.childCount >= pair.Key)
                        {
                            ScheduleList.transform.GetChild(pair.Key - 1).FindChild("Image").gameObject.SetActive(true);
                        }
                    }
                    catch (Exception)
                    {
                        Galletor.Framework.Log.MLogger.LogWarning("TODO: SevenLoginView, refreshButton, 多次调用");
                    }
                }
                // This call is outside the try, so BtnList needs at least as many children as the
                // highest day key.
                SetDateButton(BtnList.transform.GetChild(pair.Key - 1).gameObject);
            }
        }

        private void SetDateButton(UnityEngine.GameObject button)
        {
            // onClick is assigned rather than added, so wiring the same button again replaces its
            // handler instead of stacking a second one.
            EventTriggerListener.Get(button).onClick = delegate (UnityEngine.GameObject go)
            {
                // A non-numeric name throws FormatException. A numeric day that is not in
                // LoginAward throws KeyNotFoundException inside SetDateGift.
                int date = int.Parse(go.name);
                SetDateGift(date);
            };
        }

        /// <summary>
        /// Redraws the right panel for one day: the title, the large icon for the first reward
        /// entry, the description, the slot list and the claim button. date must be a key of
        /// LoginAward.
        /// </summary>
        private void SetDateGift(int date)
        {
            LoginAwardVO info = LoginAward[date];

            DateTitle.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "sevenData", Singleton<LanguageSystem>.Instance.getText("common", "num" + date));

            // info.item holds ';'-separated entries, each written "id_num" or "id_num_level".
            // Example: "1001_3_5;1002_1" gives two entries.
            string[] allId = info.item.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (allId.Length > 2)
            {
                UnityEngine.Debug.Log("itemId length:" + allId.Length);
            }
            // For "1001_3_5", args is [1001, 3, 5]: level 5 shows "+5" and count 3 shows "×3".
            // Every entry needs at least id and count, because args[1] is read below.
            string[] args = allId[0].Split('_');
            ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(args[0]));
            UnityEngine.UI.Image icon = ItemIcon.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
            if (item.icon == "0")
            {
                icon.overrideSprite = (UnityEngine.Resources.Load("icon/item_1", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
            }
            else
            {
                icon.overrideSprite = (UnityEngine.Resources.Load("icon/" + item.icon, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
            }

            ItemIcon.transform.FindChild("LevelText").gameObject.SetActive(false);
            ItemIcon.transform.FindChild("Diamond").gameObject.SetActive(false);
            // Level 1-9 shows "+level", and level 10 or more shows the Diamond marker instead.
            // Level 0, or no third field, shows neither, since both were hidden just above.
            if (args.Length > 2 && int.Parse(args[2]) > 0)
            {
                if (int.Parse(args[2]) < 10)
                {
                    ItemIcon.transform.FindChild("LevelText").gameObject.SetActive(true);
                    ItemIcon.transform.FindChild("LevelText").GetComponent<UnityEngine.UI.Text>().text = string.Format("+{0}", int.Parse(args[2]));
                }
                else
                {
                    ItemIcon.transform.FindChild("Diamond").gameObject.SetActive(true);
                }
            }
            // A count of 1 shows the item's own level as "Lv.n" in place of a count. NumText is
            // switched on in both branches.
            if (int.Parse(args[1]) > 1)
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<UnityEngine.UI.Text>().text = string.Format("×{0}", int.Parse(args[1]));
            }
            else
            {
                ItemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                ItemIcon.transform.FindChild("NumText").GetComponent<UnityEngine.UI.Text>().text = string.Format("Lv.{0}", item.level);
            }
            UIUVEffectItem effect = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is reset to the base sprite and any running effect destroyed before the
            // quality switch. A quality outside the four cases therefore keeps the base frame and
            // has no effect.
            ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/0", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
            if (effect != null)
            {
                effect.DestoryEffect();
            }
            switch (item.quality)
            {
                case (int)QualityType.GREEN:
                    ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Green", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                    break;
                case (int)QualityType.BLUE:
                    ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Blue", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                    break;
                case (int)QualityType.PURPLE:
                    ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Purple", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                    // Purple and gold also restart the animated effect with their own texture.
                    // Green and blue get only the frame.
                    if (effect != null)
                        effect.SetConfig(UnityEngine.Resources.Load<UnityEngine.Texture2D>("VFX/Textures/zsfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case (int)QualityType.GOLD:
                    ItemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Yellow", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                    if (effect != null)
                        effect.SetConfig(UnityEngine.Resources.Load<UnityEngine.Texture2D>("VFX/Textures/csfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
            }
            // Turns the literal text backslash, backslash, n in the description into real line
            // breaks.
            ItemIntro.text = info.desc.Replace("\\\\n", "\n");

            // Receives every entry, including the first one already drawn large, so that entry
            // also appears in slot 0.
            SetGiftList(info, allId);
            SetGetButton(info);
        }

        /// <summary>
        /// Fills GetItemList slot i from entry i, in the same way as the large icon. If there are
        /// more entries than slots, GetChild throws.
        /// </summary>
        private void SetGiftList(LoginAwardVO info, string[] ItemList)
        {
            for (int i = 0; i < ItemList.Length; i++)
            {
                // Unlike SetDateGift, empty fields are dropped here, so "1002__1" parses as id
                // 1002 and count 1.
                string[] args = ItemList[i].Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                PackageInfoVO Item = new PackageInfoVO();
                Item.itemId = int.Parse(args[0]);
                Item.num = int.Parse(args[1]);
                // Without a third field, level keeps whatever value a new PackageInfoVO starts
                // with.
                if (args.Length > 2)
                {
                    Item.level = int.Parse(args[2]);
                }
                UnityEngine.GameObject itemIcon = GetItemList.transform.GetChild(i).gameObject;
                UnityEngine.UI.Image icon = itemIcon.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
                if (Item.ItemVO.icon == "0")
                {
                    icon.overrideSprite = (UnityEngine.Resources.Load("icon/item_1", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                }
                else
                {
                    icon.overrideSprite = (UnityEngine.Resources.Load("icon/" + Item.ItemVO.icon, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                }
                icon.SetNativeSize();
                itemIcon.transform.FindChild("NumText").GetComponent<UnityEngine.UI.Text>().color = QualityColor[Item.ItemVO.quality];
                itemIcon.transform.FindChild("LevelText").gameObject.SetActive(false);
                itemIcon.transform.FindChild("Diamond").gameObject.SetActive(false);
                if (Item.level > 0)
                {
                    if (Item.level < 10)
                    {
                        itemIcon.transform.FindChild("LevelText").gameObject.SetActive(true);
                        itemIcon.transform.FindChild("LevelText").GetComponent<UnityEngine.UI.Text>().text = string.Format("+{0}", Item.level);
                    }
                    else
                    {
                        itemIcon.transform.FindChild("Diamond").gameObject.SetActive(true);
                    }
                }
                if (Item.num > 1)
                {
                    itemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                    itemIcon.transform.FindChild("NumText").GetComponent<UnityEngine.UI.Text>().text = string.Format("×{0}", Item.num);
                }
                else
                {
                    itemIcon.transform.FindChild("NumText").gameObject.SetActive(true);
                    itemIcon.transform.FindChild("NumText").GetComponent<UnityEngine.UI.Text>().text = string.Format("Lv.{0}", Item.ItemVO.level);
                }
                UIUVEffectItem effect = itemIcon.GetComponent<UIUVEffectItem>();
                itemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/0", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                if (effect != null)
                {
                    effect.DestoryEffect();
                }
                switch (Item.ItemVO.quality)
                {
                    case (int)QualityType.GREEN:
                        itemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Green", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                        break;
                    case (int)QualityType.BLUE:
                        itemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Blue", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                        break;
                    case (int)QualityType.PURPLE:
                        itemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Purple", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                        if (effect != null)
                            effect.SetConfig(UnityEngine.Resources.Load<UnityEngine.Texture2D>("VFX/Textures/zsfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                        break;
                    case (int)QualityType.GOLD:
                        itemIcon.GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/Yellow", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                        if (effect != null)
                            effect.SetConfig(UnityEngine.Resources.Load<UnityEngine.Texture2D>("VFX/Textures/csfix"), 4, 4, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                        break;
                }
                // Clearing the listeners first keeps one tip handler per slot across redraws. Item
                // is declared inside the loop, so each handler shows its own entry.
                itemIcon.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                itemIcon.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    Singleton<DialogSystem>.Instance.ShowItemTipsDialog(Item, null, PropsController.PropsButton.NullBtn, null, 0, null);
                });
            }
            // Gold and diamonds use fixed slots 2 and 3 whatever the number of item entries. Only
            // the count, the level marks and the image are redrawn; the frame and effect stay as
            // they were.
            if (info.gold > 0)
            {
                UnityEngine.GameObject itemIcon = GetItemList.transform.GetChild(2).gameObject;
                itemIcon.transform.FindChild("Diamond").gameObject.SetActive(false);
                itemIcon.transform.FindChild("LevelText").gameObject.SetActive(false);
                itemIcon.transform.FindChild("NumText").GetComponent<UnityEngine.UI.Text>().text = string.Format("×{0}", info.gold);
                itemIcon.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/icon-gold", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                itemIcon.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            }
            if (info.diamond > 0)
            {
                UnityEngine.GameObject itemIcon = GetItemList.transform.GetChild(3).gameObject;
                itemIcon.transform.FindChild("Diamond").gameObject.SetActive(false);
                itemIcon.transform.FindChild("LevelText").gameObject.SetActive(false);
                GetItemList.transform.GetChild(3).FindChild("NumText").GetComponent<UnityEngine.UI.Text>().text = string.Format("×{0}", info.diamond);
                itemIcon.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = (UnityEngine.Resources.Load("icon/icon-diamond", typeof(UnityEngine.Sprite)) as UnityEngine.Sprite);
                itemIcon.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            }
        }

        /// <summary>
        /// Clearing the listeners first leaves at most one claim handler after each redraw. Status
        /// 0 keeps the button clickable but it only shows a notice; status 1 claims through
        /// GetItem; statuses 2 and 3 disable it. Any other status leaves the image and interactable
        /// state unchanged.
        /// </summary>
        private void SetGetButton(LoginAwardVO info)
        {
            GetItemBtn.onClick.RemoveAllListeners();
            if (info.status == 0)
            {
                GetItemBtn.interactable = true;

                string notaward = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Activity/NotAward");
                GetItemBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(notaward);
                GetItemBtn.onClick.AddListener(() =>
                {
                    // A fixed Chinese notice telling the player the reward is not yet available.
                    Singleton<DialogSystem>.Instance.ShowConfirmDialog("主宰别着急，来日方长~~");
                });
            }
            else if (info.status == 1)
            {
                string getaward = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Activity/GetAward");
                GetItemBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(getaward);
                GetItemBtn.interactable = true;
                GetItemBtn.onClick.AddListener(GetItem);
            }
            else if (info.status == 2)
            {
                string hasaward = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Activity/HasAward");
                GetItemBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(hasaward);
                GetItemBtn.interactable = false;
            }
            else if (info.status == 3)
            {
                string outdate = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Activity/OutDate");
                GetItemBtn.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().overrideSprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(outdate);
                GetItemBtn.interactable = false;
            }
        }

        /// <summary>
        /// Claims DateNow, the day chosen in Init, not the day currently drawn. The request sends
        /// the same type value as Init.
        /// </summary>
        private void GetItem()
        {
            // While UserModel.NewHand is between 1 and 22 inclusive, the click is also passed to
            // NewHandsController before the request is sent.
            if (UserModel.Instance.NewHand > 0 && UserModel.Instance.NewHand < 23)
            {
                Singleton<NewHandsController>.Instance.ClickBG(string.Empty);
            }

            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            form.AddField("type", 1);
            form.AddField("date", DateNow);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=User.getGiftAward", form, (ret) =>
            {
                // On error nothing changes locally, so the button keeps its claim handler and can
                // be pressed again.
                if (ret.IsError) return;
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], "领取成功", "七日奖励:" + LanguageSystem.Instance.getReplaceTxt("activity", "sevenData", LanguageSystem.Instance.getText("common", "num" + DateNow)));
                }
                // Setting status 2 and redrawing switches the button to its disabled, claimed
                // state. This runs even when the reply has no award.
                LoginAward[DateNow].status = 2;
                SetGetButton(LoginAward[DateNow]);
                // Tells ActivityController that this week's login reward is claimed and has it
                // refresh its icon.
                ActivityController.Instance.login_week_status = 2;
                ActivityController.Instance.Refreshicon();
            });

        }

        /// <summary>
        /// Needs no server data. It sets the claim button's base sprite, which overrideSprite later
        /// draws over, and labels day button i with the language text "num" + (i+1).
        /// </summary>
        private void Awake()
        {
            string path = Galletor.Hunter.Manager.ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqujiangli");
            base.transform.Find("RightPanel/GetItemBtn/Image").GetComponent<UnityEngine.UI.Image>().sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(path);
            for (int i = 0; i < BtnList.transform.childCount; i++)
            {
                BtnList.transform.GetChild(i).FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getText("common", "num" + (i + 1));
            }
        }
    }

}
