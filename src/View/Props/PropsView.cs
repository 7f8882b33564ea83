/*
 * Shows one item's icon, quality frame, name with its plus level, level, count and description. It
 * then shows only those children of Buttons whose names are in the chosen set. Every child, shown
 * or hidden, gets a handler that closes the tips and passes the clicked button to onClick, so the
 * caller tells buttons apart by name.
 */
using System;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Package;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Props
{
	/// <summary>
	/// The item-tips dialog; its buttons are named as PropsController's button-name constants.
	/// </summary>
	[RequirePrefab ("GUI/Props/PropsView")]
	public class PropsView : DialogBase
	{
		public Image Icon;

		public ItemQualityFrame Frame;

		public Text Name;

		public Text Level;

		public Text Num;

		public Text Desc;

		public GameObject Buttons;

		/// <summary> The buttons each PropsButton set shows. </summary>
		private static string[] ButtonsOf (PropsController.PropsButton set)
		{
			// Matching is by GameObject name, so each constant must equal a child's name under
			// Buttons; a set not listed here shows no buttons.
			switch (set) {
			case PropsController.PropsButton.Package: return new[] { PropsController.PackageBtnName.Equip_Btn, PropsController.PackageBtnName.Sell_Btn };
			case PropsController.PropsButton.EquipBuy: return new[] { PropsController.EquipBuyBtnName.Buy_Btn };
			case PropsController.PropsButton.AttrUser: return new[] { PropsController.AttrUserBtnName.Forge_Btn, PropsController.AttrUserBtnName.Disboard_Btn, PropsController.AttrUserBtnName.Change_Btn };
			case PropsController.PropsButton.material: return new[] { PropsController.MaterialBtnName.Sell_Btn, PropsController.MaterialBtnName.Close_Btn };
			case PropsController.PropsButton.useItem: return new[] { PropsController.UseItemBtnName.Sell_Btn, PropsController.UseItemBtnName.Use_Btn };
			case PropsController.PropsButton.ItemBuy: return new[] { PropsController.ItemBuyBtnName.Buy_Btn };
			default: return new string[0];
			}
		}

		/// <summary> Shows the item; a button click closes the tips and hands the button to onClick. </summary>
		public void Init (PackageInfoVO item, Action<GameObject> onClick, PropsController.PropsButton set, int num)
		{
			isClickMaskClose = true;
			var vo = item.ItemVO;
			Icon.overrideSprite = Resources.Load<Sprite> (vo == null || vo.icon == "0" ? "icon/item_1" : "icon/" + vo.icon);
			Frame.Quality = vo == null ? 0 : vo.quality;
			// An item named "Sword" at level 3 reads "Sword +3"; at level 0 no suffix is added.
			Name.text = vo == null ? string.Empty : vo.name + (item.level > 0 ? " +" + item.level : string.Empty);
			Level.text = vo == null ? string.Empty : "LV." + vo.level;
			// A positive num overrides the stack count: num 5 on a stack of 20 shows ×5, while 0
			// or less shows ×20.
			Num.text = "×" + (num > 0 ? num : item.num);
			Desc.text = vo == null ? string.Empty : vo.desc;
			var shown = ButtonsOf (set);
			foreach (Transform button in Buttons.transform) {
				button.gameObject.SetActive (Array.IndexOf (shown, button.name) >= 0);
				// Assignment replaces the previous handler, so calling Init again does not stack
				// handlers.
				EventTriggerListener.Get (button.gameObject).onClick = go => {
					close ();
					if (onClick != null)
						onClick (go);
				};
			}
		}
	}
}
