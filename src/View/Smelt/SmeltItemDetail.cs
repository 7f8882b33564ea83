using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Package;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Smelt
{
	/// <summary>
	/// One smelt slot; it keeps SmeltController's choose list in step with what it holds. A click on a full
	/// slot takes its piece out; a click on an empty one puts in the lowest piece not yet chosen.
	/// </summary>
	public class SmeltItemDetail : MonoBehaviour
	{
		public Image Icon;

		public ItemQualityFrame Frame;

		public Text Name;

		private PackageInfoVO _item;

		public bool hasItem ()
		{
			return _item != null;
		}

		public void SetButton ()
		{
			name = "Slot" + transform.GetSiblingIndex ();
			DestoryItem ();
			EventTriggerListener.Get (gameObject).onClick = go => {
				if (_item != null) {
					DestoryItem ();
					return;
				}
				var left = SmeltController.Instance.getChooseList ();
				if (left.Count > 0)
					SetItem (left [0]);
			};
		}

		public void SetItem (PackageInfoVO item)
		{
			SmeltController.Instance.AddItemToList (item, _item);
			_item = item;
			var vo = item.ItemVO;
			Icon.gameObject.SetActive (true);
			Icon.overrideSprite = Resources.Load<Sprite> (vo.icon == "0" ? "icon/item_1" : "icon/" + vo.icon);
			Frame.Quality = vo.quality;
			Name.text = vo.name + (item.level > 0 ? " +" + item.level : string.Empty);
		}

		public void DestoryItem ()
		{
			if (_item != null)
				SmeltController.Instance.RemoveFromChooseList (_item);
			_item = null;
			Icon.gameObject.SetActive (false);
			Frame.Quality = 0;
			Name.text = string.Empty;
		}
	}
}
