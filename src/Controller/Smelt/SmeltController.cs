/*
 * Runs the smelting screen, where low-quality equipment from the bag is melted down for smelting
 * points. On Show it reads the player's points, builds a sorted list of type-2 bag items, rebuilds
 * six slot widgets, and fills them with the lowest-quality items up to BLUE. The slot widgets
 * report picks back through AddItemToList and RemoveFromChooseList, which keep ChooseItemList and
 * the rare-item flag current. The smelt button posts the chosen user item ids to the server,
 * applies the returned package change, adds the awarded points, and refills the slots from the
 * updated bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Controller;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Cfg;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Smelt;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.Controller.Smelt
{
    public class SmeltController : BasicSceneController<SmeltView>
    {

        #region 属性

        private static readonly SmeltController mInstance = new SmeltController();
        /// <summary>
        /// Stays null until GetBagList runs, so GetBagList must be called before ChooseLSix or
        /// getChooseList.
        /// </summary>
        private List<PackageInfoVO> BagItemList    = null;
        private List<PackageInfoVO> ChooseItemList = new List<PackageInfoVO>();

        /// <summary>
        /// 熔炼点数
        /// </summary>
        private int SmeltPoint = 0;

        /// <summary>
        /// Set by AddItemToList when a chosen item is above BLUE quality, and makes the smelt
        /// button ask for confirmation; it is cleared on Show, when GetBagList finds an empty slot,
        /// and after a smelt.
        /// </summary>
        private bool hasRareItem;
        #endregion

        #region  创建方法
        public override void Show()
        {
            base.Show();
            ChooseItemList.Clear();
            hasRareItem = false;
            ChooseItemList.Clear();
            // Points are read from the user model once here; after that, smelts add to this local
            // copy.
            SmeltPoint = Singleton<UserModel>.Instance.Smelting;
            RefreshSmelting();//刷新主界面熔炼点数
            // The order matters: the bag list must exist before ChooseLSix reads it, and
            // SetEquipIcon must create the six slots before ChooseLSix indexes children 0 to 5.
            GetBagList();
            SetEquipIcon();
            ChooseLSix();
        }

        /// <summary>
        /// 创建熔炼装备格子
        /// </summary>
        private void SetEquipIcon()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            // Clearing first keeps the panel at exactly six children, so child indices 0 to 5 are
            // always the new slots.
            RemoveAllChild(View.SmeltMartialPanel);
            for (int i = 0; i < 6; i++)
            {
                GameObject itemDetail = CreateUi("GUI/Smelt/SmeltMartialDetail", View.SmeltMartialPanel);
                itemDetail.GetComponent<SmeltItemDetail>().SetButton();

            }
        }
        /// <summary>
        /// Rebuilds BagItemList from the current bag and clears any slot that holds no item; on the
        /// first Show this runs before SetEquipIcon, so it only checks whatever children the panel
        /// already has.
        /// </summary>
        public void GetBagList()
        {
            //从低到高排好序的背包内装备
            GetLToHList(Singleton<PackageModel>.Instance.BagItems);
            for (int i = 0; i < View.SmeltMartialPanel.transform.childCount; i++)
            {
                bool hasItemInBag = View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().hasItem();
                if (!hasItemInBag)
                {
                    View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().DestoryItem();
                     hasRareItem = false;
                }
            }
        }

        void RefreshSmelting()
        {
            View.SmeltNumText.text = SmeltPoint.ToString();
        }



        /// <summary>
        /// 选取品质最低的前六个物品
        /// </summary>
        void ChooseLSix()
        {

            // An empty bag shows a notice and leaves every slot untouched.
            if (BagItemList.Count == 0)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog("主宰背包已空，请改日再来！", null, null);
                return;
            }
            ChooseItemList.Clear();

            // Since the list is sorted by quality first, skipping items above BLUE leaves those
            // slots unset. For example, qualities [1, 2, 5, 5] fill slots 0 and 1, skip 2 and 3,
            // and stop at 4 because the list runs out.
            for (int i = 0; i < 6; i++)
            {
                if (i >= BagItemList.Count)
                {
                    break;
                }

                if (BagItemList[i].ItemVO.quality > (int)QualityType.BLUE)
                {
                    continue;
           
                }
                View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().SetItem(BagItemList[i]);
            }
        }



        /// <summary>
        /// Keeps only items whose config type is 2 and sorts them ascending by config quality, then
        /// config level, then the item's own level, then itemId, so the cheapest items come first.
        /// </summary>
        void GetLToHList(IEnumerable<PackageInfoVO> list)
        {
      
            //表示能被分解的道具
          
            List<PackageInfoVO> itemList =list .Where (info=> info.ItemVO .type==2). ToList ();

            //进行排序
            itemList.Sort((vo, itemVo) =>
            {
                if (vo.ItemVO.quality - itemVo.ItemVO.quality != 0)
                    return vo.ItemVO.quality - itemVo.ItemVO.quality;
            

                if (vo.ItemVO.level - itemVo.ItemVO.level != 0)
                    return vo.ItemVO.level - itemVo.ItemVO.level;
            

                if (vo.level - itemVo.level != 0)
                    return vo.level - itemVo.level;
                if (vo.itemId - itemVo.itemId != 0)
                    return vo.itemId - itemVo.itemId;

                return 0;
             });

            BagItemList = itemList;
        }
        #endregion

        #region 其他方法
        /// <summary>
        /// Used when a slot swaps its item: the old pick is dropped first and then the new one is
        /// added. A null ItemToRemove just adds, and an item that is already chosen is not added
        /// twice.
        /// </summary>
        public void AddItemToList(PackageInfoVO ItemToAdd, PackageInfoVO ItemToRemove)
        {
          
                if (ItemToRemove != null)
                    ChooseItemList.Remove(ItemToRemove);
         

            if (!ChooseItemList.Contains(ItemToAdd) )
            {
                if (ItemToAdd.ItemVO.quality > (int)QualityType.BLUE)
                {
                    hasRareItem = true;
                }

                ChooseItemList.Add(ItemToAdd);
            }
       
        }
        /// <summary>
        /// Removing does not clear hasRareItem, even when the removed item was the rare one.
        /// </summary>
        public void RemoveFromChooseList(PackageInfoVO ItemToRemove)
        {

            if (ChooseItemList.Contains(ItemToRemove))
            {
                ChooseItemList.Remove(ItemToRemove);
            }

        }

        /// <summary>
        /// Returns the bag items not currently chosen, in the same low-to-high order as
        /// BagItemList.
        /// </summary>
        public List<PackageInfoVO> getChooseList() {
             List<PackageInfoVO> chooseList = new List<PackageInfoVO>();
             foreach (PackageInfoVO bagItem in BagItemList)
             {
                 if(ChooseItemList.Contains(bagItem)){
                     continue;
                     }
                 chooseList.Add(bagItem);
             }
            
            return  chooseList;
            }


        #endregion
        #region 事件处理
        /// <summary>
        /// Eagerly created singleton shared by the view callbacks and the slot widgets.
        /// </summary>
        public  static SmeltController Instance
        {
            get {return mInstance;}
        }

        void SmeltBtn()
        {


            // With nothing chosen, only an error sound plays and no request is sent.
            if (ChooseItemList.Count == 0)
            {
                AudioManager.Instance.PlayError();
                return;
            }
            string userItemIds = string.Empty;


            for (int i = 0; i < ChooseItemList.Count; i++)
            {
                // Joins the ids with underscores and then drops the trailing one, so ids 11 and 12
                // become "11_12_" and then "11_12".
                userItemIds = userItemIds + ChooseItemList[i].userItemId + "_";
            }
            userItemIds = userItemIds.Substring(0, userItemIds.Length - 1);
  
            WWWForm form = new WWWForm();
            form.AddField("userItemIds", userItemIds);

            HTTP.JsonAct("?act=Equip.smelting", form, (ret)=>
            {
                PackageChangeVO change = ret.Data["packageChange"].GetType<PackageChangeVO>();
                // The bag model is updated before GetBagList below, so the rebuilt list no longer
                // contains the smelted items.
                Singleton<PackageModel>.Instance.ModifyPackage(change);

                int point = ret.data["add_smelting"].GetType<int>();
                // Adds the server-reported gain to the local total rather than re-reading the user
                // model.
                SmeltPoint += point;
                RefreshSmelting();

                ShowSmeltingResult(point, change.addItems);
                BagItemList.Clear();
                ChooseItemList.Clear();
                GetBagList();
                // Empties all six slots so ChooseLSix refills them from the new lowest-quality
                // items.
                for (int i = 0; i < 6; i++)
                {
                    View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().DestoryItem();
                    hasRareItem = false;
                }
                  ChooseLSix();
           



            }, true, false);
        }

        /// <summary>
        /// 显示熔炼结果
        /// </summary>
        /// <param name="point"></param>
        /// <param name="info"></param>
        void ShowSmeltingResult(int point, PackageInfoVO[] info)
        {
            View.SmeltResult.GetComponent<SmeltResultDialog>().Init(point, info);
        }
        #endregion

        #region Message

        public void OnChangeBtnClick(GameObject o)
        {
            //打开熔炼商店
            ShopController.Instance.InitShop(ShopController.ShopType.Smelt, ShopController.SubNormalShopType.Normal);
        }

        public void OnFillAllBtnClick(GameObject o)
        {
            ChooseLSix();
        }

        public void OnSmeltBtnClick(GameObject o)
        {
            if (hasRareItem)
            {
                // Asks for confirmation before smelting when a chosen item is above BLUE quality;
                // otherwise it smelts straight away.
                DialogSystem.Instance.ShowAffirmDialog("主宰选取的装备中含有紫色以上的物品，是否继续？", "确认",()=>{SmeltBtn();}, null, false);
            }
            else
            {
            SmeltBtn();
            }
        }

        #endregion



        #region override

        /// <summary>
        /// Connects the shop, auto-fill and smelt buttons to their handlers through
        /// EventTriggerListener click callbacks.
        /// </summary>
        protected override void OnBind(SmeltView view)
        {
            base.OnBind(view);
            EventTriggerListener.Get(view.ChangeViewButton.gameObject).onClick = OnChangeBtnClick;
            EventTriggerListener.Get(view.FillButton.gameObject).onClick = OnFillAllBtnClick;
            EventTriggerListener.Get(view.SmeltButton.gameObject).onClick = OnSmeltBtnClick;
        }

          /// <summary>
    /// 创建预设UI
    /// </summary>
    /// <param name="prefabPath"></param>
    /// <returns></returns>
    public GameObject CreateUi(string prefabPath, GameObject parent)
    {
        // Loads a prefab from Resources, parents it if a parent is given, and resets the local
        // transform. A zero sizeDelta makes the RectTransform's size equal the area its anchors
        // span.
        UnityEngine.Object prefab = Resources.Load(prefabPath);
        var newUi = GameObject.Instantiate(prefab) as GameObject;
        if (parent != null)
            newUi.transform.SetParent(parent.transform);
        newUi.transform.localScale = Vector3.one;
        newUi.transform.localPosition = Vector3.zero;
        newUi.transform.localEulerAngles = Vector3.zero;
        newUi.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        return newUi;
    }

/// <summary>
/// 清除已创建的item的子物体
/// </summary>
/// <param name="parentGameObject"></param>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                // Detaching before Destroy is needed because Unity defers destruction to the end
                // of the frame. Without it childCount would never drop and the loop would not end,
                // and new slots would sit behind stale children.
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
        }
        #endregion
    }
}
