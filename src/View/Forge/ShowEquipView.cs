/*
 * Fills the forge's strengthen or advance panel for one bag piece. Each setter hides the other
 * mode's top view and shows the piece; the advance setter also shows the piece it becomes. The
 * cost line reads owned/needed, and ForgeBtn is bound to ForgeController. Icons, names and levels
 * come from StaticHttpData.
 */
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Forge
{
	/// <summary>
	/// The strengthen/advance panel of the forge for one chosen piece; ForgeBtn sends the forge request.
	/// </summary>
	public class ShowEquipView : MonoBehaviour
	{
		/// <summary> Strengthening stones a try costs: (level + 1) * 3, the amount the bag's red dot asks for. </summary>
		public static int StrengCost (PackageInfoVO item)
		{
			// Level 0 costs 3 stones; level 4 costs 15.
			return (item.level + 1) * 3;
		}

		public void SetStrengInfo (PackageInfoVO item)
		{
			transform.Find ("TopView/AdvanceItem").gameObject.SetActive (false);
			SetItem (transform.Find ("TopView/TopItem"), item.itemId, item.level);
			SetCost (ItemIdEnum.StrengGem, StrengCost (item));
			Wire ();
		}

		public void SetAdvanceInfo (PackageInfoVO item)
		{
			transform.Find ("TopView/TopItem").gameObject.SetActive (false);
			var advance = Singleton<StaticHttpData>.Instance.GetAdvance (item.itemId);
			SetItem (transform.Find ("TopView/AdvanceItem/TopItemBefore"), item.itemId, item.level);
			// Without advance data the after-slot gets id 0, which SetItem hides when no item has
			// that id; the cost line then keeps its earlier text.
			SetItem (transform.Find ("TopView/AdvanceItem/TopItemAfter"), advance == null ? 0 : advance.next_id, item.level);
			if (advance != null)
				SetCost (advance.item_id, advance.item_num);
			Wire ();
		}

		private void SetItem (Transform t, int itemId, int level)
		{
			var vo = Singleton<StaticHttpData>.Instance.GetItem (itemId);
			t.gameObject.SetActive (vo != null);
			if (vo == null)
				return;
			t.Find ("Image").GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> (vo.icon == "0" ? "icon/item_1" : "icon/" + vo.icon);
			t.Find ("Name").GetComponent<Text> ().text = vo.name;
			t.Find ("Level").GetComponent<Text> ().text = "LV." + vo.level;
			t.Find ("Plus").GetComponent<Text> ().text = "+" + level;
		}

		private void SetCost (int itemId, int num)
		{
			var vo = Singleton<StaticHttpData>.Instance.GetItem (itemId);
			// With 7 owned and 12 needed this reads "<name> 7/12"; an unknown item leaves the name
			// empty.
			transform.Find ("Cost").GetComponent<Text> ().text = string.Format ("{0} {1}/{2}", vo == null ? string.Empty : vo.name, Singleton<PackageModel>.Instance.GetItemNumById (itemId), num);
		}

		private void Wire ()
		{
			EventTriggerListener.Get (transform.Find ("ForgeBtn").gameObject).onClick = go => ForgeController.Instance.OnBtnClick ();
		}
	}
}
