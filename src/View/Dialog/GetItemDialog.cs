/*
 * Builds a reward list from a JSON award. For a non-package award object, gold, diamond and exp
 * each become a text row when present, and its "items" array then replaces the award. An array
 * award, or a package, is read as PackageInfoVO entries with one row each. Rows are bare Text
 * objects under List. OK closes the dialog before the callback runs.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Package;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
	/// <summary>
	/// Lists what was gained (gold, diamonds, exp, items); OK closes it and runs the callback.
	/// </summary>
	[RequirePrefab ("GUI/Dialog/GetItemDialog")]
	public class GetItemDialog : DialogBase
	{
		public Text Title;

		public Text SubTitle;

		public GameObject List;

		public Button Ok;

		public void Init (JsonData award, string title, string subTitle, Action callback, bool isPackage)
		{
			Title.text = title;
			SubTitle.text = subTitle;
			if (award != null && !isPackage && award.IsObject) {
				string[] keys = { "gold", "diamond", "exp" }, names = { "金币", "钻石", "经验" };
				for (int i = 0; i < keys.Length; i++)
					if (award.ContainsKey (keys [i]) && award [keys [i]] != null)
						AddLine (keys [i], names [i] + " ×" + award [keys [i]]);
				// An award object without "items" becomes null here, so the item step below is
				// skipped.
				award = award.ContainsKey ("items") ? award ["items"] : null;
			}
			if (award != null && award.IsArray) {
				foreach (var item in award.GetType<PackageInfoVO[]> ())
					AddLine ("item_" + item.itemId, (item.ItemVO == null ? item.itemId.ToString () : item.ItemVO.name) + " ×" + item.num);
			}
			// Assignment replaces any earlier handler, so a second Init keeps only the newest
			// callback.
			EventTriggerListener.Get (Ok.gameObject).onClick = go => {
				close ();
				if (callback != null)
					callback ();
			};
		}

		private void AddLine (string name, string text)
		{
			var line = new GameObject (name);
			line.AddComponent<RectTransform> ();
			line.transform.SetParent (List.transform, false);
			line.AddComponent<Text> ().text = text;
		}
	}
}
