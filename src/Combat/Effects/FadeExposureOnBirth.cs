/*
 * When a unit starts, ramps UnitEffect.Exposure from 1 down to 0 over Duration seconds.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects {
	public class FadeExposureOnBirth : MonoBehaviour {
		private UnitEffect mEffect;

		public float Duration = 0.5f;

		protected void Start() {
			mEffect = GetComponent<UnitEffect>();
			if (mEffect == null) {
				return;
			}
			StartCoroutine(play());
		}

		private IEnumerator play() {
			var beginTime = Time.time;
			while (true) {
				// A zero Duration leaves Exposure as it was.
				if (Duration == 0f) {
					break;
				}
				var percentage = Mathf.Clamp01((Time.time - beginTime) / Duration);
				// With Duration 0.5, a time of 0.25 seconds in gives Exposure 0.5.
				mEffect.Exposure = 1f - percentage;
				if (percentage >= 1f) {
					break;
				}
				yield return null;
			}
		}
	}
}
