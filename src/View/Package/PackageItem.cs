using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.Package;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Package
{
	/// <summary>
	/// One bag cell (its root named Cell&lt;n&gt; once set): an item, an empty cell, or a locked cell (the first locked one counts down to its free opening).
	/// </summary>
	public class PackageItem : MonoBehaviour
	{
		public Image Icon;

		public Text NumText;

		public ItemQualityFrame Frame;

		public GameObject LockIcon;

		public Text TimeText;

		private PackageInfoVO _item;

		private int _cellNo;

		private bool _locked;

		private int _openTime;

		public void SetItem (PackageInfoVO item, int cellNo)
		{
			_item = item;
			_cellNo = cellNo;
			transform.parent.name = "Cell" + cellNo;
			var vo = item.ItemVO;
			Icon.gameObject.SetActive (true);
			Icon.overrideSprite = Resources.Load<Sprite> (vo == null || vo.icon == "0" ? "icon/item_1" : "icon/" + vo.icon);
			NumText.text = item.num > 1 ? item.num.ToString () : string.Empty;
			Frame.Quality = vo == null ? 0 : vo.quality;
			EventTriggerListener.Get (gameObject).onClick = OnClick;
		}

		public void InitLockGrid (int cellNo)
		{
			_cellNo = cellNo;
			transform.parent.name = "Cell" + cellNo;
			_locked = true;
			LockIcon.SetActive (true);
			TimeText.gameObject.SetActive (false);
			EventTriggerListener.Get (gameObject).onClick = OnClick;
		}

		/// <summary> nextOpenTime is the server time (seconds) at which this cell opens for free. </summary>
		public void SetCountdownTime (int nextOpenTime)
		{
			_openTime = nextOpenTime;
			TimeText.gameObject.SetActive (_openTime > 0);
			Update ();
		}

		public void UnlockGrid ()
		{
			_locked = false;
			_openTime = 0;
			LockIcon.SetActive (false);
			TimeText.gameObject.SetActive (false);
		}

		private void Update ()
		{
			if (!_locked || _openTime <= 0)
				return;
			long left = _openTime - TimeManager.NowServer;
			if (left <= 0) {
				_openTime = 0;
				TimeText.gameObject.SetActive (false);
				PackageController.Instance.OpenLockGrid (_cellNo, false);
				return;
			}
			TimeText.text = string.Format ("{0:00}:{1:00}:{2:00}", left / 3600, left / 60 % 60, left % 60);
		}

		private void OnClick (GameObject go)
		{
			if (_locked) {
				PackageController.Instance.OpenLockGrid (_cellNo, true);
			} else if (_item != null) {
				var item = _item;
				// Equipment gets the bag's equip/sell tip; anything else the use/sell tip, as the HUD offers it.
				if (item.ItemVO != null && item.ItemVO.type == (int)PackageType.Equip) {
					DialogSystem.Instance.ShowItemTipsDialog (item, null, PropsController.PropsButton.Package);
				} else {
					DialogSystem.Instance.ShowItemTipsDialog (item, click => {
						if (click.name == PropsController.UseItemBtnName.Use_Btn)
							PackageController.Instance.useItem (item);
					}, PropsController.PropsButton.useItem);
				}
			}
		}
	}
}
