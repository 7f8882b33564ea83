/*
 * Buys a material the player lacks. Init shows the item and the count and wires the buttons. Buy
 * posts the id and number to the mall buy url. On a success code it applies the package change
 * when one came back, then the returned user, closes the dialog and runs the callback. Any other
 * code leaves the dialog open.
 */
using System;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Offers to buy the materials an advance is short of (Mall.doBuyItem); the bought change and the player's diamonds are applied, then the callback runs.
	/// </summary>
	[RequirePrefab ("GUI/Attribute/AttrBuyItemDialog")]
	public class AttrBuyItemDialog : DialogBase
	{
		public Text Txt_Content;

		public Image Img_Icon;

		public Button Btn_Buy;

		public Button Btn_Close;

		private int _itemId;

		private int _num;

		private Action _callback;

		public void Init (int itemId, int num, Action callback)
		{
			_itemId = itemId;
			_num = num;
			_callback = callback;
			var item = StaticHttpData.Instance.GetItem (itemId);
			Txt_Content.text = LanguageSystem.Instance.getReplaceTxt ("attribute", "buy item", item.name, num);
			// An icon value of "0" falls back to the item_1 sprite.
			Img_Icon.overrideSprite = Resources.Load<Sprite> ("icon/" + (item.icon == "0" ? "item_1" : item.icon));
			Btn_Close.onClick.AddListener (close);
			Btn_Buy.onClick.AddListener (Buy);
		}

		private void Buy ()
		{
			WWWForm wf = new WWWForm ();
			wf.AddField ("itemId", _itemId);
			wf.AddField ("num", _num);
			HTTP.JsonAct (UrlConfig.MALL_BUYITEM, wf, ret => {
				if (ret.code != RetCode.Success)
					return;
				// The package change is optional in the answer and is applied only when present.
				if (ret.data ["packageChange"] != null)
					PackageModel.Instance.ModifyPackage (ret.data ["packageChange"].GetType<PackageChangeVO> ());
				UserModel.Instance.SetUserVO (ret.data ["user"].GetType<UserVO> ());
				close ();
				// The callback runs after the bag and user are updated, so a retried advance sees
				// the bought items and the new diamonds.
				if (_callback != null)
					_callback ();
			}, true, true);
		}
	}
}
