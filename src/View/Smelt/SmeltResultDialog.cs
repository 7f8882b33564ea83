/*
 * Init opens the dialog, shows the point gain with a leading plus, lists one line per item (none
 * for a null array), and rebinds CloseBtn to hide it.
 */
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Package;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Smelt
{
	/// <summary>
	/// Shows the points and items a smelt gave; CloseBtn hides it.
	/// </summary>
	public class SmeltResultDialog : MonoBehaviour
	{
		public Text PointText;

		public Text ItemsText;

		public GameObject CloseBtn;

		public void Init (int point, PackageInfoVO[] items)
		{
			gameObject.SetActive (true);
			PointText.text = "+" + point;
			var text = string.Empty;
			if (items != null)
				foreach (var item in items)
					text += (item.ItemVO == null ? item.itemId.ToString () : item.ItemVO.name) + " ×" + item.num + "\n";
			ItemsText.text = text.TrimEnd ('\n');
			EventTriggerListener.Get (CloseBtn).onClick = go => gameObject.SetActive (false);
		}
	}
}
