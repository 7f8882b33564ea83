using UnityEngine;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Common
{
	/// <summary>
	/// Full-screen overlay that blocks input while a request runs; its root stretches over its parent.
	/// </summary>
	[RequirePrefab("GUI/Common/LoadingView")]
	public class LoadingView : MonoView
	{
		protected override void Awake ()
		{
			base.Awake ();
			RectTransform rect = (RectTransform)CachedTransform;
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
		}
	}
}
