using DG.Tweening;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Holds the artifact model shown by UI3DCamera.
	/// </summary>
	public class ArtifactParent : MonoBehaviour
	{
		private const string ModelPath = "Models/Artifact/{0}";

		/// <summary>
		/// Replaces the shown model by the one named wname, placed at position and turned by rotation; a non-zero
		/// moveTo then slides it that far along x in half a second.
		/// </summary>
		public void ShowArtifact (string wname, Vector3 position, Quaternion rotation, int moveTo)
		{
			DisplayUtils.DestoryAllChildren (transform);
			var model = DisplayUtils.CreateUiToParent (string.Format (ModelPath, wname), transform);
			model.transform.localPosition = position;
			model.transform.localRotation = rotation;
			if (moveTo != 0)
				model.transform.DOLocalMoveX (position.x + moveTo, 0.5f);
		}
	}
}
