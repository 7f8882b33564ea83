using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Package
{
	/// <summary>
	/// Item frame coloured by quality 0-4 (white, green, blue, purple, gold); white has no frame sprite.
	/// </summary>
	public class ItemQualityFrame : MonoBehaviour
	{
		private static readonly string[] Frames = { null, "icon/Green", "icon/Blue", "icon/Purple", "icon/Yellow" };

		private int _quality;

		public int Quality {
			get { return _quality; }
			set {
				_quality = value;
				var path = value > 0 && value < Frames.Length ? Frames [value] : null;
				var image = GetComponent<Image> ();
				image.enabled = path != null;
				if (path != null)
					image.overrideSprite = Resources.Load<Sprite> (path);
			}
		}
	}
}
