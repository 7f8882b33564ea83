/*
 * Runs the forge screen. A single controller bound to a ForgeView swaps the bottom panel between
 * prefab sub-panels for five tabs, remembers the picked equipment and its slot, and sends level-up
 * or advance requests to the server. Tab buttons call the Init/Btn methods, which move the tab
 * highlight and rebuild the panel. Picking from the weapon list dialog calls back into
 * StrengChooseEndView or AdvanceChooseEndView. A success reply changes the local item and plays a
 * particle effect; while the effect plays, isShowEffect blocks input, and when it ends the panel
 * is drawn again. Two validators, registered in the constructor, say whether the badge hints for
 * level-up and advance should show.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Association.Push;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Building;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Forge;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.Controller.Forge {
	public class ForgeController : BasicSceneController<ForgeView> {
		private const string LV90 = "LV.90";
		private const string LV100 = "LV.100";
		/// <summary>
		/// Tab button whose "Choose" child is active. Each tab switch turns the old one off before
		/// it turns the new one on, so only one tab looks selected.
		/// </summary>
		private Button currentBtn;
		/// <summary>
		/// Item picked last. Success replies change it in place (level or itemId) and then pass it
		/// to UserModel.SetUserEquipment.
		/// </summary>
		private PackageInfoVO ChooseEquip;
		private EquipmentPart ChooseEquipType;
		/// <summary>
		/// Chooses which request OnBtnClick sends. Only Streng and Advance send anything.
		/// </summary>
		public ForgePanelType PanelType;
		/// <summary>
		/// Set on every InitForgeWithOutWeapon call. The choose-end views fill it only when it is
		/// still null.
		/// </summary>
		private AttrUserInfoVO User;
		/// <summary>
		/// True from CreateEffect until the effect's timer fires. InitForgeWithOutWeapon,
		/// InitAdvanceWithOutWeapon and OnBtnClick return early while it is set.
		/// </summary>
		public bool isShowEffect;
		public Timer _Timer;
		/// <summary>
		/// The only pending alarm that hides the power number. registerAlarm replaces it.
		/// </summary>
		private Alarm _lastAlarm;
		/// <summary>
		/// Built once when the type initializes, so the constructor registers the badge validators
		/// once.
		/// </summary>
		private static readonly ForgeController mInstance = new ForgeController();
	    
		public enum ResultType {

			/// <summary>
			/// 强化成功
			/// </summary>
			StrengSuccess = 0,
			StrengFail = 1,
			WeaponAdvance = 2,
			GoldWeaponAdvance = 3
		}

		public enum ForgePanelType {
			Streng = 0,
			Advance = 1,
			Mosaic = 2,
			Sophistication = 3,
			Compose = 4
		}

		/// <summary>
		/// Opens the level-up tab with no item picked yet. It shows the view, sets the HUD bars,
		/// moves the highlight and puts the ChooseEquip prefab in the bottom panel.
		/// </summary>
		public void InitForgeWithOutWeapon() {
			if(isShowEffect)
				return;
			User = Singleton<UserModel>.Instance.AttrUserInfoVO;
			View.Show();
			HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);

			PanelType = ForgePanelType.Streng;
			if(currentBtn != null) {
				currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
			}
			currentBtn = View.Streng_Btn;
			currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
			// Clearing first makes the new prefab child 0, which is the child SetStrengChooseView
			// reads.
			RemoveAllChild(View.ButtomPanel);
			CreateUi("GUI/Forge/ChooseEquip", View.ButtomPanel);
			SetStrengChooseView();
		}

		/// <summary>
		/// Same flow for the advance tab, but User is left as it is.
		/// </summary>
		public void InitAdvanceWithOutWeapon() {
			if(isShowEffect)
				return;
			View.Show();
			HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);

			PanelType = ForgePanelType.Advance;
			if(currentBtn != null) {
				currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
			}
			currentBtn = View.Advance_Btn;
			currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
			RemoveAllChild(View.ButtomPanel);
			CreateUi("GUI/Forge/ChooseEquip", View.ButtomPanel);
			SetAdvanceChooseView();
		}

		/// <summary>
		/// Fills the ChooseEquip prefab with the level-up texts. Both browse items get the LV.90
		/// label, and the first shows the "+9" text in place of its diamond.
		/// </summary>
		private void SetStrengChooseView() {
			var view = View.ButtomPanel.transform.GetChild(0).gameObject;
			if(view == null)
				return;
			view.transform.FindChild("IntroduceTxt").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "streng tips1");
			view.transform.FindChild("Browse/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "streng tips2");
			view.transform.FindChild("Browse/BrowsItem1/Level").GetComponent<Text>().text = LV90;
			view.transform.FindChild("Browse/BrowsItem2/Level").GetComponent<Text>().text = LV90;
			view.transform.FindChild("Browse/BrowsItem1/Diamond").gameObject.SetActive(false);
			view.transform.FindChild("Browse/BrowsItem1/Text").gameObject.SetActive(true);
			view.transform.FindChild("Browse/BrowsItem1/Text").GetComponent<Text>().text = "+9";
			view.transform.FindChild("Browse/BrowsItem2/icon").gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/equip_10");
			// Tapping TopItem opens the weapon list. The picked item comes back through
			// StrengChooseEndView.
			EventTriggerListener.Get(view.transform.FindChild("TopItem").gameObject).onClick = go => {
				AudioManager.Instance.PlayClick();
				DialogSystem.Instance.ShowAllWeaponList(User, StrengChooseEndView);
			};
		    
			// Points the guide at TopItem only while the level-up guide flag is set and the
			// level-up tab is current. Otherwise any pointer is removed.
			if(PackageController.Instance.equip_levelup_guide && currentBtn == View.Streng_Btn) {
				NewHandsController.Instance.SetPointByGO(view.transform.FindChild("TopItem").gameObject, false, View.transform);
			}
			else {
				NewHandsController.Instance.DestoryPoint();
			}
		}

		/// <summary>
		/// Advance variant of the same prefab: the browse labels read LV.90 and LV.100, and the
		/// first item shows its diamond.
		/// </summary>
		private void SetAdvanceChooseView() {
			var view = View.ButtomPanel.transform.GetChild(0).gameObject;
			if(view == null)
				return;
			view.transform.FindChild("IntroduceTxt").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "advance tips1");
			view.transform.FindChild("Browse/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "advance tips2");
			view.transform.FindChild("Browse/BrowsItem1/Level").GetComponent<Text>().text = LV90;
			view.transform.FindChild("Browse/BrowsItem2/Level").GetComponent<Text>().text = LV100;
			view.transform.FindChild("Browse/BrowsItem1/Diamond").gameObject.SetActive(true);
			view.transform.FindChild("Browse/BrowsItem1/Text").gameObject.SetActive(false);
			view.transform.FindChild("Browse/BrowsItem2/icon").gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/equip_11");
			EventTriggerListener.Get(view.transform.FindChild("TopItem").gameObject).onClick = go => {
				AudioManager.Instance.PlayClick();
				DialogSystem.Instance.ShowAllWeaponList(User, AdvanceChooseEndView);
			};
			// While the level-up guide is active, the pointer is removed on this tab.
			if(PackageController.Instance.equip_levelup_guide) {
				NewHandsController.Instance.DestoryPoint();
			}
		}

		/// <summary>
		/// Draws the level-up panel for a picked item. It is also called again after a successful
		/// level-up and from the advance max panel, so it makes sure the view is visible and the
		/// level-up tab is marked before it draws.
		/// </summary>
		public void StrengChooseEndView( EquipmentPart type, PackageInfoVO choose) {
			//强化(星级)
			ChooseEquip = choose;
			ChooseEquipType = type;
			
		    EquipmentVO currentEquip = new EquipmentVO(choose);
		    // Power comes from a new EquipmentVO built from the picked package item.
		    View.PowerNum.SetPowerNum(currentEquip.Power, 1, true,true);
			if(User == null)
				User = Singleton<UserModel>.Instance.AttrUserInfoVO;
			if(!View.IsVisible) {
				View.Show();
				HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
			}
			PanelType = ForgePanelType.Streng;
			// The highlight moves only when another tab is marked, so drawing the same tab again
			// leaves it as it is.
			if(currentBtn != View.Streng_Btn) {
				if(currentBtn != null) {
					currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
				}
				currentBtn = View.Streng_Btn;
				currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
			}
			// Level 10 is the cap. A +9 item gets the ShowEquip panel and a +10 item gets
			// StrengMaxView. SetItemIcon and ValidateShowBuildStreng use the same <10 limit.
			if(ChooseEquip.level >= 10) {
				StrengMaxView();
				return;
			}
			RemoveAllChild(View.ButtomPanel);
			var go = CreateUi("GUI/Forge/ShowEquip", View.ButtomPanel);
			go.GetComponent<ShowEquipView>().SetStrengInfo(ChooseEquip);
			EventTriggerListener.Get(go.transform.FindChild("TopView/TopItem").gameObject).onClick = go2 => {
				AudioManager.Instance.PlayClick();
				DialogSystem.Instance.ShowAllWeaponList(User, StrengChooseEndView);
			};
		}

		/// <summary>
		/// Draws the advance panel. The steps match StrengChooseEndView, but power is read from the
		/// item's own EquipmentVO.
		/// </summary>
		public void AdvanceChooseEndView( EquipmentPart type, PackageInfoVO choose) {
			ChooseEquip = choose;
			ChooseEquipType = type;
			View.PowerNum.SetPowerNum(ChooseEquip.EquipmentVO.Power, 1, true, true);
			if(User == null)
				User = Singleton<UserModel>.Instance.AttrUserInfoVO;
			if(!View.IsVisible) {
				View.Show();
				HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
			}
			PanelType = ForgePanelType.Advance;
			if(currentBtn != View.Advance_Btn) {
				if(currentBtn != null) {
					currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
				}
				currentBtn = View.Advance_Btn;
				currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
			}
			// Looks up the advance entry by itemId. A missing entry or a next_id of 0 means there
			// is no next tier, and the AdvanceNoMaxView panel is shown.
			var advanceWeapon = Singleton<StaticHttpData>.Instance.GetAdvance(ChooseEquip.itemId);
			if(advanceWeapon == null || advanceWeapon.next_id == 0) {
				AdvanceNoMaxView();
				return;
			}
			RemoveAllChild(View.ButtomPanel);
			var go = CreateUi("GUI/Forge/ShowEquip", View.ButtomPanel);
			go.GetComponent<ShowEquipView>().SetAdvanceInfo(ChooseEquip);
			EventTriggerListener.Get(go.transform.FindChild("TopView/AdvanceItem/TopItemBefore").gameObject).onClick = go2 => {
				AudioManager.Instance.PlayClick();
				DialogSystem.Instance.ShowAllWeaponList(User, AdvanceChooseEndView);
			};
		}

		/// <summary>
		/// Panel for an item at the level-up cap. UseBtn sends the same item and slot straight to
		/// the advance panel.
		/// </summary>
		private void StrengMaxView() {
			RemoveAllChild(View.ButtomPanel);
			var go = CreateUi("GUI/Forge/EquipMax", View.ButtomPanel);
			SetItemIcon(go.transform.FindChild("TopItem").gameObject);
			EventTriggerListener.Get(go.transform.FindChild("TopItem").gameObject).onClick = go2 => {
				AudioManager.Instance.PlayClick();
				DialogSystem.Instance.ShowAllWeaponList(User, StrengChooseEndView);
			};
			// Passes the item's base level plus 10 into the text. For example, base level 90
			// passes 100.
			go.transform.FindChild("Info/IntroText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("forge", "streng max", ChooseEquip.ItemVO.level + 10);
			go.transform.FindChild("UseBtn/advance").gameObject.SetActive(true);
			EventTriggerListener.Get(go.transform.FindChild("UseBtn").gameObject).onClick = go2 => {
				AudioManager.Instance.PlayClick();
				AdvanceChooseEndView(ChooseEquipType, ChooseEquip);
			};
		}

		/// <summary>
		/// Panel shown when no advance tier follows. The star list is hidden, and UseBtn goes back
		/// to the level-up panel for the same item.
		/// </summary>
		private void AdvanceNoMaxView() {
			RemoveAllChild(View.ButtomPanel);
			var go = CreateUi("GUI/Forge/EquipMax", View.ButtomPanel);
			SetItemIcon(go.transform.FindChild("TopItem").gameObject);
			EventTriggerListener.Get(go.transform.FindChild("TopItem").gameObject).onClick = go2 => {
				AudioManager.Instance.PlayClick();
				DialogSystem.Instance.ShowAllWeaponList(User, AdvanceChooseEndView);
			};
			go.transform.FindChild("Info/starList").gameObject.SetActive(false);
			go.transform.FindChild("Info/IntroText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", "advance max");
			go.transform.FindChild("UseBtn/streng").gameObject.SetActive(true);
			EventTriggerListener.Get(go.transform.FindChild("UseBtn").gameObject).onClick = go2 => {
				AudioManager.Instance.PlayClick();
				StrengChooseEndView(ChooseEquipType, ChooseEquip);
			};
		}

		/// <summary>
		/// Decorates an item tile with its icon, level, name, a +level label or a diamond, and a
		/// quality frame. An icon of "0" falls back to icon/item_1.
		/// </summary>
		private void SetItemIcon(GameObject o) {
			var icon = o.transform.FindChild("Image").GetComponent<Image>();
			if(ChooseEquip.ItemVO.icon == "0")
				icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
			else
				icon.overrideSprite = Resources.Load("icon/" + ChooseEquip.ItemVO.icon, typeof(Sprite)) as Sprite;
			o.transform.FindChild("Level").GetComponent<Text>().text = string.Format("LV.{0}", ChooseEquip.ItemVO.level);
			o.transform.FindChild("Name").GetComponent<Text>().text = ChooseEquip.ItemVO.name;
			// Below 10 the tile shows "+level". For example, level 4 shows "+4". At 10 it shows
			// the diamond.
			if(ChooseEquip.level < 10) {
				o.transform.FindChild("Plus").gameObject.SetActive(true);
				o.transform.FindChild("Diamond").gameObject.SetActive(false);
				o.transform.FindChild("Plus").GetComponent<Text>().text = string.Format("+{0}", ChooseEquip.level);
			}
			else {
				o.transform.FindChild("Plus").gameObject.SetActive(false);
				o.transform.FindChild("Diamond").gameObject.SetActive(true);
			}

			// Reuses an existing UIUVEffectItem after clearing its effect, so calling this again
			// neither stacks components nor leaves an old effect.
			var ef = o.GetComponent<UIUVEffectItem>();
			if(ef != null) {
				ef.DestoryEffect();
			}
			else {
				ef = o.AddComponent<UIUVEffectItem>();
			}
			// A quality with no case keeps the frame it had. Only purple and gold set up the UV
			// effect again after the clear above.
			switch(ChooseEquip.ItemVO.quality) {
			case 0:
				o.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
				break;
			case (int)QualityType.GREEN:
				o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
				break;
			case (int)QualityType.BLUE:
					o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
					break;
			case (int)QualityType.PURPLE:
					o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
				ef.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
				break;
			case (int)QualityType.GOLD:
					o.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
				ef.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
				break;
			}
		}

		/// <summary>
		/// Action button. Ignored while an effect plays, and the mosaic, sophistication and compose
		/// tabs send nothing from here.
		/// </summary>
		public void OnBtnClick() {
			if(isShowEffect)
				return;
			if(PanelType == ForgePanelType.Advance) {
				AdvanceEquip();
			}
			else if(PanelType == ForgePanelType.Streng) {
				StrengEquip();
			}
		}

		/// <summary>
		/// Sends Equip.levelUp with the slot's enum name. A reply with flag 1 is handled as a win
		/// (level +1, win effect) and flag 2 as a loss; any other flag only refreshes hints and the
		/// package.
		/// </summary>
		private void StrengEquip() {
			WWWForm form = new WWWForm();
			form.AddField("type", ChooseEquipType.ToString());
			HTTP.JsonAct("?act=Equip.levelUp", form, ret => {
				if(ret.IsError) return;
				var code = ret.data["flag"].GetType<int>();
				if(code == 1) {
					// Changes the shared item in place. The panel drawn after the effect reads
					// this new level.
					ChooseEquip.level += 1;
					//显示特效
					AudioManager.Instance.PlayStWin();
					// Runs once the effect's duration has passed, after isShowEffect is cleared,
					// and draws the level-up panel again from the updated item.
					CreateEffect("VFX/u_qjc", View.ButtomPanel, () => {
						StrengChooseEndView(ChooseEquipType, ChooseEquip);
					});

				    EquipmentVO currentEquip = new EquipmentVO(ChooseEquip);
				    View.PowerNum.gameObject.SetActive(true);
                    View.PowerNum.SetPowerNum(currentEquip.Power, 1.5f, true, true);
				    // Hides the power number after 1.5 s, the same duration passed to SetPowerNum.
				    M6Main.Instance.DelayExecute(1.5f, delegate { View.PowerNum.gameObject.SetActive(false); }); 
                    Singleton<UserModel>.Instance.SetUserEquipment(ChooseEquipType, ChooseEquip);
				}
				else if(code == 2) {
					AudioManager.Instance.PlayStLose();
					CreateEffect("VFX/u_qjs", View.ButtomPanel, () => { });
				}
				// Runs the advance and level-up validators on every non-error reply and passes
				// their results to the icon tips controller.
				ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), 
                    ValidateShowBuildAdvance(null));
				ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), 
                    ValidateShowBuildStreng(null));
				//更改背包中的数据
				if(ret.Data.Contains("packageChange")) {
					Singleton<PackageModel>.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
				}
				// While the level-up guide is active, reports the guide step to the server. Its
				// reply clears the flag and removes the pointer and tips.
				if(PackageController.Instance.equip_levelup_guide) {
					var previewForm = new WWWForm();
					previewForm.AddField("type", "equip_levelup");
					HTTP.JsonAct("?act=User.updateGuide", previewForm, retdate => {
						PackageController.Instance.equip_levelup_guide = false;
						NewHandsController.Instance.DestoryPoint();
						NewHandsController.Instance.DestoryTips();
					});
				}
			});
		}

		/// <summary>
		/// Sends Equip.advance for the slot. On flag 1 the item's id moves to next_id from the
		/// advance table, so the panel drawn after the effect shows the next tier.
		/// </summary>
		private void AdvanceEquip() {
			WWWForm form = new WWWForm();
			form.AddField("type", ChooseEquipType.ToString());
			HTTP.JsonAct("?act=Equip.advance", form, ret => {
				var code = ret.data["flag"].GetType<int>();
				if(code == 1) {
						ChooseEquip.itemId = Singleton<StaticHttpData>.Instance.GetAdvance(ChooseEquip.itemId).next_id;
						AudioManager.Instance.PlayStWin();
						CreateEffect("VFX/u_jinjiechenggong", View.ButtomPanel, () => { AdvanceChooseEndView(ChooseEquipType, ChooseEquip); });

					    EquipmentVO currentEquip = new EquipmentVO(ChooseEquip);
                        View.PowerNum.gameObject.SetActive(true);
                        View.PowerNum.SetPowerNum(currentEquip.Power, 1.5f, true, true);

					    // Hides the power number 1500 ms later on server time, through an alarm
					    // rather than DelayExecute.
					    registerAlarm(TimeManager.NowServerMs + 1500L);
				        Singleton<UserModel>.Instance.SetUserEquipment(ChooseEquipType, ChooseEquip);
				    }
				else  if(code == 2) {
					AudioManager.Instance.PlayStLose();
					CreateEffect("VFX/u_sjs", View.ButtomPanel, null);
				}
				ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), 
                    ValidateShowBuildAdvance(null));
				ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), 
                    ValidateShowBuildStreng(null));
				//更改背包中的数据
				if(ret.Data.Contains("packageChange")) {
					Singleton<PackageModel>.Instance.ModifyPackage(ret.Data["packageChange"].GetType<PackageChangeVO>());
				}
			});
		}

		/// <summary>
		/// Keeps one alarm at most: a pending one is unregistered first, so only the newest success
		/// hides the power number.
		/// </summary>
		private void registerAlarm(long time) {
			if(_lastAlarm != null) {
				TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
			}
			_lastAlarm = new Alarm(time, () => {
				View.PowerNum.gameObject.SetActive(false);
			});
			TimeManager.Instance.RegisterAlarm(_lastAlarm);
		}

		/// <summary>
		/// Opens the sophistication tab, gated by the Reforge unlock level. Below that level, a
		/// dialog shows the system name and level, and the current tab stays as it is.
		/// </summary>
		private void ChangeBtn() {
			var systemConfig = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Reforge);
			if(Singleton<UserModel>.Instance.Level < systemConfig.unlock_lv) {
				//弹提示
				DialogSystem.Instance.ShowConfirmDialog(string.Format("{0}功能Lv{1}开启！",systemConfig.system,systemConfig.unlock_lv));
				return;
			}
			PanelType = ForgePanelType.Sophistication;
			if(currentBtn != null) {
				currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
			}
			currentBtn = View.Change_Btn;
			currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
			RemoveAllChild(View.ButtomPanel);
			var go = CreateUi("GUI/Forge/Sophistication", View.ButtomPanel);
			go.GetComponent<SophisticationView>().Init();
		}

		/// <summary>
		/// Opens the mosaic tab, gated the same way by the Mosaic unlock level.
		/// </summary>
		public void MosaicBtn() {
			var systemConfig = Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Mosaic);
			if(Singleton<UserModel>.Instance.Level < systemConfig.unlock_lv) {
				//弹提示
				DialogSystem.Instance.ShowConfirmDialog(string.Format("{0}功能Lv{1}开启！", systemConfig.system, systemConfig.unlock_lv));
				return;
			}
			PanelType = ForgePanelType.Mosaic;
			if(currentBtn != null) {
				currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
			}
			currentBtn = View.Mosaic_Btn;
			currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
			RemoveAllChild(View.ButtomPanel);
			var go = CreateUi("GUI/Forge/MosaicView", View.ButtomPanel);
			go.GetComponent<MosaicView>().Init();
		}

		/// <summary>
		/// Opens the compose tab with no level gate.
		/// </summary>
		public void ComposeBtn() {
			PanelType = ForgePanelType.Compose;
			if(currentBtn != null) {
				currentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
			}
			currentBtn = View.Compose_Btn;
			currentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
			RemoveAllChild(View.ButtomPanel);
			var go = CreateUi("GUI/Forge/CompoundView", View.ButtomPanel);
			go.GetComponent<ComposeView>().InitChooseView();
		}

		/// <summary>
		/// Connects the five tab buttons to their handlers when the view is bound.
		/// </summary>
		protected override void OnBind(ForgeView view) {
			base.OnBind(view);

			view.Streng_Btn.onClick.AddListener(InitForgeWithOutWeapon);
			view.Advance_Btn.onClick.AddListener(InitAdvanceWithOutWeapon);
			view.Mosaic_Btn.onClick.AddListener(MosaicBtn);
			view.Change_Btn.onClick.AddListener(ChangeBtn);
			view.Compose_Btn.onClick.AddListener(ComposeBtn);
		}

		/// <summary>
		/// Creates a VFX prefab under the parent, then after the particle system's duration
		/// destroys it, clears isShowEffect and runs the callback if there is one. A null callback
		/// is allowed.
		/// </summary>
		private void CreateEffect(string VFXPath, GameObject parent, Action CallBack = null) {
			isShowEffect = true;
			Object originalUI = Resources.Load(VFXPath);
			var ui = Object.Instantiate(originalUI) as GameObject;
			if(parent != null)
				ui.transform.SetParent(parent.transform);
			ui.transform.localScale = Vector3.one;
			ui.transform.localPosition = Vector3.zero;
			ui.transform.localEulerAngles = Vector3.zero;
			// The effect prefab must carry a ParticleSystem, because its duration sets the timer
			// length.
			var duration = ui.GetComponent<ParticleSystem>().duration;
			_Timer = new Timer(duration, v => {
				v.Stop();
				Object.Destroy(ui);
				isShowEffect = false;
				if(CallBack != null)
					CallBack();
			}
			, 1);
			_Timer.Start();
		}
		#region 构建按钮显示逻辑

		/// <summary>
		/// 判断强化按钮是否显示
		/// </summary>
		/// <returns></returns>
		public bool ValidateShowBuildStreng(JsonData jd)
		{
			// Checks equipment slots 0 to 9. It returns false as soon as an equipped slot is found
			// while the user is below the Streng unlock level. Below purple, items are skipped. An
			// item qualifies with fewer than 10 levels and more than (level+1)*3 gems; for
			// example, level 2 needs at least 10 gems.
			for (int i = 0; i < 10; i++) 
			{
				var part = (EquipmentPart)i;
				var equipment = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
				if(equipment == null) continue;
				if(Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetUnlockSystem(ModuleEnum.Streng).unlock_lv) return false;
				if(equipment.Quality < (int)QualityType.PURPLE)
				{
					continue;
				}
				if(Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.StrengGem) > (equipment.Level + 1) * 3 && equipment.Level < 10)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 判断进阶按钮是否显示
		/// </summary>
		/// <returns></returns>
		public bool ValidateShowBuildAdvance(JsonData jd)
		{
			// Checks equipment slots 0 to 9 for an item at level 10 whose next_id is not zero. The
			// user level must be at least the item's level plus 10 (item level 90 needs user level
			// 100), and the package must hold at least item_num of the advance material.
			for (int i = 0; i < 10; i++) 
			{
				EquipmentPart part = (EquipmentPart)i;
				EquipmentVO equipment = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
				if (equipment != null) {
					if (equipment.Level < 10) {
						continue;
					}
					AdvanceVO advance = Singleton<StaticHttpData>.Instance.GetAdvance (equipment.ItemId);
					if (advance.next_id == 0) {
						continue;
					}
					if (Singleton<UserModel>.Instance.Level < Singleton<StaticHttpData>.Instance.GetItem(equipment.ItemId).level + 10) continue;
					if (Singleton<PackageModel>.Instance.GetItemNumById (advance.item_id) >= advance.item_num) {
						return true;
					}
				}
			}
			return false;
		}

		#endregion
		/// <summary>
		/// 新生成一个UI（如：UIsprite等）并返回它的实例
		/// </summary>
		/// <param name="prefabPath">要生成的预设体。格式： "UGUI/UIButton01"</param>
		/// <param name="parent">父物体。（新生成的UI会在父物体下）</param>
		/// <returns>新生成的UI的实例</returns>
		public GameObject CreateUi(string prefabPath, GameObject parent) {
			// The prefab must have a RectTransform. Setting its sizeDelta to zero makes it match
			// its parent's size.
			Object ui = Resources.Load(prefabPath);
			var ui_go = Object.Instantiate(ui) as GameObject;
			if(parent != null)
				ui_go.transform.SetParent(parent.transform);
			ui_go.transform.localScale = Vector3.one;
			ui_go.transform.localPosition = Vector3.zero;
			ui_go.transform.localEulerAngles = Vector3.zero;
			//适应父物体尺寸。
			ui_go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			return ui_go;
		}

		/// <summary>
		/// 删除父物体下的所有子物体（只删除下一级）
		/// </summary>
		/// <param name="parentGameObject">父物体（要删除他的孩子）</param>
		public void RemoveAllChild(GameObject parentGameObject) {
			// Destroy only takes effect at frame end, so each child is detached first. Without
			// that, childCount would not drop, the loop would never end, and GetChild(0) would
			// keep returning the same child.
			while(parentGameObject.transform.childCount > 0) {
				var child = parentGameObject.transform.GetChild(0);
				child.SetParent(null);
				Object.Destroy(child.gameObject);
			}
		}

		public static ForgeController Instance {
			get {
				return mInstance;
			}
		}
		/// <summary>
		/// Registers both validators with ShowIconTipsController under their button names so the
		/// badge hints can be refreshed elsewhere too.
		/// </summary>
		public ForgeController() {
			ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_String_Advence.ToString(), ValidateShowBuildAdvance);
			ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Pack_String_String.ToString(), ValidateShowBuildStreng); 
		}
	}
}
