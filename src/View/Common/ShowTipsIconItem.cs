using Galletor.Hunter.Controller.Common;
using UnityEngine;

namespace Galletor.Hunter.View.Common
{
	/// <summary>
	/// A red-dot badge: registers under its button name with ShowIconTipsController and shows while that rule holds.
	/// </summary>
	public class ShowTipsIconItem : MonoBehaviour
	{
		public string ButtonName;

		private void Start ()
		{
			if (!string.IsNullOrEmpty (ButtonName))
				ShowIconTipsController.Instance.RegisterNotice (this, ButtonName);
		}

		private void OnDestroy ()
		{
			ShowIconTipsController.Instance.UnRegisterNotice (this);
		}

		public void Notice (bool show)
		{
			gameObject.SetActive (show);
		}
	}
}
