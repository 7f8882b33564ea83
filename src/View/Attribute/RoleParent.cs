using System.Collections.Generic;
using DG.Tweening;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Holds the hero model shown by UI3DCamera (sex 1 man, 2 woman), each loaded on first use, and its light.
	/// </summary>
	public class RoleParent : MonoBehaviour
	{
		private const string ManPath = "Models/Units/man/man";

		private const string WomanPath = "Models/Units/man/woman";

		private GameObject _man;

		private GameObject _woman;

		private const string EternalPath = "Models/Eternal/{0}";

		private const string LikewisePath = "Models/Likewise/{0}";

		private const string WeaponPath = "Models/Weapons/{0}";

		private const string EffectPath = "VFX/u_jinjiechenggong";

		private readonly List<GameObject> _extras = new List<GameObject> ();

		/// <summary>
		/// The hero of that sex, or its eternal form in its place; the likewise figure, and the weapon and effect
		/// on the shown one, are loaded anew at each show.
		/// </summary>
		public void ShowRole (int sex, int eternal, int likewise, int weaponId, bool inactiveOther, bool tween, bool showEffect)
		{
			DropExtras ();
			var hero = sex == 2 ? (_woman ?? (_woman = DisplayUtils.CreateUiToParent (WomanPath, transform))) : (_man ?? (_man = DisplayUtils.CreateUiToParent (ManPath, transform)));
			if (inactiveOther) {
				var other = sex == 2 ? _man : _woman;
				if (other != null)
					other.SetActive (false);
			}
			hero.SetActive (eternal == -1);
			var role = eternal == -1 ? hero : Extra (string.Format (EternalPath, eternal), transform);
			if (likewise != -1)
				Extra (string.Format (LikewisePath, likewise), transform);
			if (weaponId != 0)
				Extra (string.Format (WeaponPath, weaponId), role.transform);
			if (showEffect)
				Extra (EffectPath, role.transform);
			if (tween) {
				role.transform.localScale = Vector3.zero;
				role.transform.DOScale (Vector3.one, 0.5f);
			}
		}

		private void DropExtras ()
		{
			foreach (var shown in _extras)
				if (shown != null)
					Destroy (shown);
			_extras.Clear ();
		}

		private GameObject Extra (string path, Transform parent)
		{
			var go = DisplayUtils.CreateUiToParent (path, parent);
			_extras.Add (go);
			return go;
		}

		public void ChangeLightColor (Color color)
		{
			transform.FindChild ("Light").GetComponent<Light> ().color = color;
		}

		/// <summary> The god head is shown as the hero of that sex, placed at pos. </summary>
		public void ShowGodHead (int sex, Vector3 pos)
		{
			ShowRole (sex, -1, -1, 0, true, false, false);
			(sex == 2 ? _woman : _man).transform.localPosition = pos;
		}

		/// <summary> Drops the loaded models, so the next show loads them again. </summary>
		public void DestoryCallback ()
		{
			if (_man != null)
				Destroy (_man);
			if (_woman != null)
				Destroy (_woman);
			_man = _woman = null;
			DropExtras ();
		}
	}
}
