/*
 * Drives the bag screen. Show asks the model for bag data and subscribes InitPackage to
 * PackageDataChanged. InitPackage unsubscribes itself, reads the model's sorted items and slot
 * count, updates the labels and build button, then calls SetPackageGrid to build one 30-cell page,
 * including locked cells and a countdown on the first locked one. The left and right buttons page
 * through the bag. OpenLockGrid and OpenGird buy and unlock cells, and useItem posts an item use
 * and applies the returned change. The Validate methods decide badge notices, which Init refreshes
 * on every package data change.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.View.Package;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Model.Package.Element;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Common;
using System;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Controller.Package
{
		/// <summary>
		/// Single instance reached through Instance; the view is supplied through OnBind by the
		/// base scene controller.
		/// </summary>
		public class PackageController : BasicSceneController<PackageView>
		{
		private static readonly PackageController mInstance = new PackageController ();

		public static PackageController Instance {
				get {
						return mInstance;
				}
		}
		
		/// 当前的页数
		private int _currentPage;
		
		/// 背包物品
		private PackageModel _model = Singleton<PackageModel>.Instance;
		
		/// 背包信息
		private PackageVO PackageInfo;
		private List<PackageInfoVO> _sortList;
		public bool equip_levelup_guide = false;
		public bool inlay_guide = false;

		/// <summary>
		/// Registers three validators with ShowIconTipsController, keyed by button name, so the tip
		/// system can query badge state on demand.
		/// </summary>
		public PackageController ()
		{
		
				/// 注册提示功能
				ShowIconTipsController.Instance.RegisterValidate (ShowIconTipsController.ButtonName.HUD_PackageBtn.ToString (), ValidateHudPackage);

				ShowIconTipsController.Instance.RegisterValidate (ShowIconTipsController.ButtonName.Pack_String.ToString (), ValidateShowBuild);

				ShowIconTipsController.Instance.RegisterValidate (ShowIconTipsController.ButtonName.Pack_Smelt.ToString (), ValidateShowSmelt);
		
		}

		public override void Show ()
		{
				base.Show ();

				// The bag request is made before subscribing; InitPackage removes its own
				// subscription, so each Show gets one refresh.
				Singleton<PackageModel>.Instance.GetBag ();

				Singleton<PackageModel>.Instance.PackageDataChanged += Instance.InitPackage;

				HUDController.Instance.SetHudState (HUDViewState.PlayerBar | HUDViewState.Bottom);
		
				this._currentPage = 1;

				// The guide runs only when NewHand is 0. The strengthening guide wins over the
				// inlay guide, and if neither applies, any pointer and tips are removed.
				if (Singleton<UserModel>.Instance.NewHand == 0) {
						if (equip_levelup_guide && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem (ModuleEnum.Streng).unlock_lv) {
								// The pointer text sits 50 above the Bottom child's local
								// position, and tipPos2 puts the dialog 120 higher, so 170 above
								// Bottom.
								Vector3 tipPos = new Vector3 (View.transform.FindChild ("Bottom").transform.localPosition.x, View.transform.FindChild ("Bottom").transform.localPosition.y + 50, 0);
								Vector3 tipPos2 = new Vector3 (tipPos.x, tipPos.y + 120);
								NewHandsController.Instance.SetPointByGO (View.buildBtn.transform.FindChild ("Bg").gameObject, true, View.transform);
								NewHandsController.Instance.SetTipsDialog (View.transform, Singleton<LanguageSystem>.Instance.getText ("new hand", "string step1"), tipPos2);
						} else if (inlay_guide && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem (ModuleEnum.Mosaic).unlock_lv) {
								Vector3 tipPos = new Vector3 (View.transform.FindChild ("Bottom").transform.localPosition.x, View.transform.FindChild ("Bottom").transform.localPosition.y + 50, 0);
								Vector3 tipPos2 = new Vector3 (tipPos.x, tipPos.y + 120);
								NewHandsController.Instance.SetPointByGO (View.buildBtn.transform.FindChild ("Bg").gameObject, true, View.transform);
								NewHandsController.Instance.SetTipsDialog (View.transform, Singleton<LanguageSystem>.Instance.getText ("new hand", "inlay step1"), tipPos2);
						} else {
								NewHandsController.Instance.DestoryPoint ();
								NewHandsController.Instance.DestoryTips ();
						}
				}



		}


		/// <summary> 初始化背包 </summary>
		public void InitPackage ()
		{
				// One-shot handler: it is detached first so that later data changes do not redraw
				// the grid unless Show subscribes again.
				Singleton<PackageModel>.Instance.PackageDataChanged -= Instance.InitPackage;

				PackageInfo = Singleton<PackageModel>.Instance.PackageVO;

				_sortList = _model.BagSortedItems;

				// Shows used over total slots, for example "12/40".
				View.text.text = _sortList.Count + "/" + PackageInfo.slot;
		
				View.SRect.verticalNormalizedPosition = 1f;

				// Below level 10 both build button images get the grey material; a null material
				// restores the default look.
				if (Singleton<UserModel>.Instance.Level < 10) {
						Material material = Resources.Load<Material> ("Materials/Grey Material");
						View.buildBtn.transform.FindChild ("Bg").GetComponent<Image> ().material = material;
						View.buildBtn.transform.FindChild ("Text").GetComponent<Image> ().material = material;
				} else {
						View.buildBtn.transform.FindChild ("Bg").GetComponent<Image> ().material = null;
						View.buildBtn.transform.FindChild ("Text").GetComponent<Image> ().material = null;
				}
				/// 设置背包
				SetPackageGrid ();
		
		}

		/// <summary> 设置背包 </summary>
		private void SetPackageGrid ()
		{
				if (!View.IsVisible) {
						return;
				}
				
				RemoveAllChild (View.Grid);
				/// 是否存在上一页
				if (this._currentPage == 1) {
						View.LeftBtn.gameObject.SetActive (false);
				} else {
						View.LeftBtn.gameObject.SetActive (true);
				}
				
				// Below 240 slots the grid rounds up to the next multiple of 5 and always adds at
				// least one locked cell. For example, slot 42 gives 45 and slot 40 gives 45, one
				// full locked row. The page count is slot/30+1, so slot 40 gives 2 pages and slot
				// 58 gives 60 cells on 2 pages. From 240 on, only unlocked cells are drawn and the
				// page count is slot/30.
				int allGrid = this.PackageInfo.slot < 240 ? this.PackageInfo.slot + (5 - this.PackageInfo.slot % 5) : this.PackageInfo.slot;
				int allPage = this.PackageInfo.slot < 240 ? this.PackageInfo.slot / 30 + 1 : (allGrid / 30);

				/// 是否存在下一页
				if (this._currentPage == allPage) {
						this.View.RightBtn.gameObject.SetActive (false);
				} else {
						this.View.RightBtn.gameObject.SetActive (true);
				}


				View.PageText.text = string.Format ("{0}/{1}", this._currentPage, allPage);

				List<PackageInfoVO> package = _sortList;

				/// 起始页
				for (int i = (this._currentPage - 1) * 30; i < this._currentPage * 30; i++) {
						
						if (i >= allGrid) {
								break;
						}
			
						GameObject packageItemPre = CreateUi ("GUI/Package/PackageItem", View.Grid);
			
						// 已有物品
						if (i < package.Count) {
								// Cells below the item count show an item; cells between the item
								// count and slot stay empty but unlocked. Positions passed on are
								// 1-based.
								packageItemPre.GetComponentInChildren<PackageItem> ().SetItem (package [i], i + 1);
						} 

						// 未解锁
						if (i >= this.PackageInfo.slot) {
								// The cell at exactly index slot is the next to unlock and the
								// only one given the countdown.
								packageItemPre.GetComponentInChildren<PackageItem> ().InitLockGrid (i + 1);
								if (i == this.PackageInfo.slot) { // 正在解锁
										packageItemPre.GetComponentInChildren<PackageItem> ().SetCountdownTime (this.PackageInfo.nextOpenTime);
								}
						} 
				}
		}

		/// <summary> 背包是否存在某物品 </summary>
		public int GetIteminBag (int ItemId)
		{
	
				// Loads the sorted list on demand if the bag was never initialised. The result is
				// the position of the first entry with that item id in the sorted list, not a
				// count, or -1 if none.
				if (_sortList == null) {
						_sortList = _model.BagSortedItems;
				}
	
				for (int i = 0; i < _sortList.Count; i++) {
						if (_sortList [i].itemId == ItemId) {
								return i;
						}
				}
	
				return -1;
		}
		
		/// <summary> 扩充背包对话框 </summary>
		public void OpenLockGrid (int LockNum, bool isBuy)
		{
				if (isBuy) {    // 是否扩充
						WWWForm openLockForm = new WWWForm ();

						// The number of cells to buy is the target minus current slots; for
						// example, slot 40 and LockNum 45 give 5, shown as "×5" and priced by
						// GetAllBagsPrice(40, 45).
						int openNum = LockNum - PackageInfo.slot;

						openLockForm.AddField ("orderNum", openNum);

						// 扩充价格
						int price = Singleton<StaticHttpData>.Instance.GetAllBagsPrice (PackageInfo.slot, LockNum); 

						// 弹出开启格子对话框
						DialogSystem.Instance.ShowPackageDialog (Singleton<LanguageSystem>.Instance.getReplaceTxt ("dialog", "package open", new object[]{price}), "×" + (LockNum - this.PackageInfo.slot), () => {
								// Sent only after the player confirms; on success the server's
								// nextOpenTime feeds the new countdown.
								HTTP.JsonAct (UrlConfig.PACKAGE_EXPAND, openLockForm, (ret) => {
										if (ret.IsError) return;
										OpenGird (LockNum, (int)ret.data ["nextOpenTime"]);
						
								}, false, true);
						}, null); 

				} else {
			
						// With isBuy false the screen is simply re-shown, which requests the bag
						// again.
						Show ();
			
				}
		}
		
		/// <summary> 开启背包 </summary>
		private void OpenGird (int unlockNum, int nextOpenTime)
		{

				// Cells are addressed by i % 30 inside the page currently drawn, so slot 40
				// growing to 45 unlocks children 10 to 14.
				for (int i = this.PackageInfo.slot; i < unlockNum; i++) {
						int j = i % 30; 
						View.Grid.transform.GetChild (j).GetChild (0).GetComponent<PackageItem> ().UnlockGrid ();
				}
		
				this.PackageInfo.slot = unlockNum;

				this.PackageInfo.nextOpenTime = nextOpenTime;

				// When the new slot count is a multiple of 5, allGrid grows by a row, so the whole
				// page is rebuilt to add the new locked cells.
				if (this.PackageInfo.slot % 5 == 0 && unlockNum < 240) {

						this.SetPackageGrid ();
			
				}

				View.text.text = _sortList.Count + "/" + PackageInfo.slot;

				// The countdown moves to the new first locked cell, at unlockNum % 30; at 0 that cell
				// starts the next page (or none is left at 240), whose build places it.
				if (unlockNum % 30 != 0)
						View.Grid.transform.GetChild (unlockNum % 30).GetChild (0).GetComponent<PackageItem> ().SetCountdownTime (this.PackageInfo.nextOpenTime);

		}
		
		/// <summary> 上一页 </summary>
		private void LeftBtnClick ()
		{

				// Bounds rely on SetPackageGrid hiding the left button on page 1 and the right
				// button on the last page.
				this._currentPage--;

				SetPackageGrid ();

		}
		
		/// <summary> 下一页 </summary>
		private void RightBtnClick ()
		{

				this._currentPage++;

				SetPackageGrid ();

		}

		/// <summary>
		/// 使用物品。
		/// </summary>
		/// <param name="ItemInfo">要使用的物品信息。</param>
		public void useItem (PackageInfoVO ItemInfo)
		{
				WWWForm useItemForm = new WWWForm ();

				useItemForm.AddField ("itemId", ItemInfo.itemId);

				useItemForm.AddField ("userItemId", ItemInfo.userItemId);

				// Posts itemId and userItemId. A returned packageChange is applied to the model;
				// without one, the used item is decremented or removed locally.
				HTTP.JsonAct ("?act=Bag.useItem", useItemForm, (ret) => {
						
						// A non-zero code leaves the bag unchanged; HTTP shows the message, which is also logged.
						if (ret.code != 0) {
								Galletor.Framework.Log.MLogger.Log (ret.msg);
								return;
						}

						if (ret.data ["packageChange"] != null) {

								Singleton<PackageModel>.Instance.ModifyPackage (ret.data ["packageChange"].GetType<PackageChangeVO> ());

								// 刷新背包数据
								InitPackage ();

								// Items with sub_type 5 also open the received-items dialog built
								// from the change.
								if (ItemInfo.ItemVO.sub_type == 5) {
										
										UseGiftDialog (ret.data ["packageChange"]);
										
								}

						} else {
								// The last unit removes the entry; otherwise only the count drops
								// by one.
								if (ItemInfo.num > 1) {
			
										ItemInfo.num--;
										Singleton<PackageModel>.Instance.ModifyPackageItem (ItemInfo, true); 
				
								} else {
				
										Singleton<PackageModel>.Instance.DelPackageItem (ItemInfo, true);
				
								}
								// InitPackage unsubscribed itself, so the grid is redrawn here.
								InitPackage ();
						}
		
				});
				
		}
		
		
		
		
		
		/// <summary> 使用礼包对话框 </summary>
		private void UseGiftDialog (JsonData change)
		{
		
				// Passes the change's addItems array straight to the get-item dialog.
				JsonData packageArr = change ["addItems"];
				
				// 使用成功，弹出获取物品对话框
				DialogSystem.Instance.ShowGetItemDialog (packageArr, Singleton<LanguageSystem>.Instance.getText ("dialog", "use gift title"), Singleton<LanguageSystem>.Instance.getText ("common", "get item2"), null, true);
		
		}
		
		
		protected override void OnBind (PackageView view)
		{
				base.OnBind (view);
				
				// Wires the four view buttons each time a view is bound.
				view.buildBtn.onClick.AddListener (OnBuildBtn);
				
				view.smeltingBtn.onClick.AddListener (OnSmeltingBtn);
				
				view.LeftBtn.onClick.AddListener (LeftBtnClick);
				
				view.RightBtn.onClick.AddListener (RightBtnClick);
		}
		
		
		public void OnBuildBtn ()
		{
				// Below the strengthening unlock level, a dialog names the system and its required
				// level instead of opening the forge.
				if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem (ModuleEnum.Streng).unlock_lv) {
						UnlockSystemVO systemInfo = Singleton<StaticHttpData>.Instance.GetUnlockSystem (ModuleEnum.Streng);
			
						DialogSystem.Instance.ShowConfirmDialog (Singleton<LanguageSystem>.Instance.getReplaceTxt ("common", "lock system tips", new object[]{systemInfo.system, systemInfo.unlock_lv}), null, null);
			
						return;
				}
				ForgeController.Instance.InitForgeWithOutWeapon ();
				// With the inlay guide active and Mosaic unlocked, the forge switches to its
				// mosaic section right away.
				if (inlay_guide && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem (ModuleEnum.Mosaic).unlock_lv) {     
						ForgeController.Instance.MosaicBtn ();
				}

		}
		
		public void OnSmeltingBtn ()
		{

				SmeltController.Instance.Show ();

		}

		public bool ValidateShowBuildStreng (JsonData jd)
		{
				// Checks equipment parts 0 to 9 and returns true at the first part that can be
				// strengthened.
				for (int i = 0; i < 10; i++) {
	
						EquipmentPart type = (EquipmentPart)i;
	
						EquipmentVO equipment = Singleton<EquipmentModel>.Instance.EquipmentByPart (type);
	
						// Needs purple or better quality, the player at the Streng unlock level,
						// equipment level under 10, and more than (level+1)*3 strengthening gems;
						// for example, a level 2 piece needs at least 10 gems.
						if (equipment != null && equipment.Quality >= (int)QualityType.PURPLE && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetUnlockSystem (ModuleEnum.Streng).unlock_lv)
								if (Singleton<PackageModel>.Instance.GetItemNumById (ItemIdEnum.StrengGem, true) > (equipment.Level + 1) * 3 && equipment.Level < 10)
										return true;
			
				}
				return false;
		}

		public bool ValidateShowBuildAdvance (JsonData jd)
		{
				for (int i = 0; i < 10; i++) {
						EquipmentPart type = (EquipmentPart)i;
						
						EquipmentVO equipment = Singleton<EquipmentModel>.Instance.EquipmentByPart (type);
						
						if (equipment != null) {
								if (equipment.Level >= 10) {
										AdvanceVO advance = Singleton<StaticHttpData>.Instance.GetAdvance (equipment.ItemId);
										// Advancement needs equipment level 10 or higher, a
										// non-zero next_id, a player level at least the item's
										// level plus 10, and at least item_num of the advance
										// material.
										if (advance.next_id != 0 && Singleton<UserModel>.Instance.Level >= Singleton<StaticHttpData>.Instance.GetItem (equipment.ItemId).level + 10 && Singleton<PackageModel>.Instance.GetItemNumById (advance.item_id, true) >= advance.item_num) {
												return true;
										}
								}
						}
					
				}
				return false;
		}



		public bool ValidateShowBuild (JsonData jd)
		{
				return ValidateShowBuildStreng (jd) || ValidateShowBuildAdvance (jd);
		}

		public bool ValidateShowSmelt (JsonData jd)
		{
				// The smelt badge shows only when the bag model reports it is full.
				return _model.IsFull;
		}

		/// <summary>
		/// The HUD bag badge combines the build and smelt conditions.
		/// </summary>
		public bool ValidateHudPackage (JsonData jd)
		{
				return ValidateShowBuild (jd) || ValidateShowSmelt (jd);
		}

		public void Init ()
		{
				// The anonymous handler cannot be removed, and each call to Init adds another one
				// that recomputes all three badges on every data change.
				Singleton<PackageModel>.Instance.PackageDataChanged += delegate {
						ShowIconTipsController.Instance.CallNotice (ShowIconTipsController.ButtonName.HUD_PackageBtn.ToString (), ValidateHudPackage (null));
						ShowIconTipsController.Instance.CallNotice (ShowIconTipsController.ButtonName.Pack_String.ToString (), ValidateShowBuild (null));
						ShowIconTipsController.Instance.CallNotice (ShowIconTipsController.ButtonName.Pack_Smelt.ToString (), ValidateShowSmelt (null));
				};
				// Requests bag data after subscribing, so the handler can catch the resulting
				// change.
				_model.GetBag ();
		}
		
		/// <summary>
		/// 创建UI，UI必须是在Resource的路径下
		/// </summary>		
		public GameObject CreateUi (string prefabPath, GameObject parent)
		{
				var obj = Resources.Load (prefabPath);
						
				var go = UnityEngine.Object.Instantiate (obj) as GameObject;
						
				if (parent != null) {
						go.transform.SetParent (parent.transform);
				}
						
				go.transform.localScale = Vector3.one;
						
				go.transform.localPosition = Vector3.zero;
						
				go.transform.localEulerAngles = Vector3.zero;
						
				// Zero sizeDelta makes the size follow the anchors set in the prefab.
				go.GetComponent<RectTransform> ().sizeDelta = Vector2.zero;
						
				return go;
		}
		
		/// <summary>
		/// 删除所有子对象
		/// </summary>
		/// <param name="parentGameObject">Parent game object.</param>
		public void RemoveAllChild (GameObject parentGameObject)
		{
				while (parentGameObject.transform.childCount > 0) {
			
						Transform child = parentGameObject.transform.GetChild (0);
			
						// Destroy is deferred to the end of the frame, so detaching first is what
						// lowers childCount; without it this loop would never end.
						child.SetParent (null);
			
						GameObject.Destroy (child.gameObject);
			
				}
		}
	}
}
