using System;
using DG.Tweening;
using Galletor.Hunter.Util;
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Holds the hero model shown by UI3DCamera (sex 1 man, 2 woman); each model is loaded on first use.
	/// </summary>
	public class RoleParent : MonoBehaviour
	{
		private const string ManPath = "Models/Units/man/man";

		private const string WomanPath = "Models/Units/man/woman";

		private GameObject _man;

		private GameObject _woman;

		public void ShowRole (int sex, int eternal, int likewise, int weaponId, bool inactiveOther, bool tween, bool showEffect)
		{
			if (eternal != -1 || likewise != -1 || weaponId != 0 || showEffect)
				throw new NotImplementedException ("attribute: show the hero with artifacts and weapon");
			var role = sex == 2 ? (_woman ?? (_woman = DisplayUtils.CreateUiToParent (WomanPath, transform))) : (_man ?? (_man = DisplayUtils.CreateUiToParent (ManPath, transform)));
			if (inactiveOther) {
				var other = sex == 2 ? _man : _woman;
				if (other != null)
					other.SetActive (false);
			}
			role.SetActive (true);
			if (tween) {
				role.transform.localScale = Vector3.zero;
				role.transform.DOScale (Vector3.one, 0.5f);
			}
		}

		public void ChangeLightColor (Color color)
		{
			throw new NotImplementedException ("attribute: light the shown hero");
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
		}
	}
}
