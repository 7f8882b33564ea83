using Galletor.Hunter.Controller.Common;
using UnityEngine;

namespace Galletor.Hunter.View.Common
{
	/// <summary>
	/// A red-dot badge named after its ShowIconTipsController.ButtonName: it registers under its object name and its
	/// child "Tips" shows while that name's rule holds.
	/// </summary>
	public class ShowTipsIconItem : MonoBehaviour
	{
		private void Start ()
		{
			ShowIconTipsController.Instance.RegisterNotice (this, name);
		}

		private void OnDestroy ()
		{
			ShowIconTipsController.Instance.UnRegisterNotice (this);
		}

		public void Notice (bool show)
		{
			transform.Find ("Tips").gameObject.SetActive (show);
		}
	}
}
