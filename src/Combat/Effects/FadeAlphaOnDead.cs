/*
 * Fades a unit out after death by raising UnitEffect.Fade from 0 to 1 over Duration seconds, after
 * a wait of Delay seconds. Init makes the unit opaque again for reuse.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects {
	public class FadeAlphaOnDead : MonoBehaviour {
		private UnitEffect mEffect;
		public float Delay = 1.0f;
		public float Duration = 1.0f;

		public void Init() {
			// Stops a fade still running from an earlier death before resetting.
			StopAllCoroutines();
			mEffect = GetComponent<UnitEffect>();
			if (mEffect == null) {
				return;
			}
			mEffect.Fade = 0.0f;
		}

		protected void OnUnitDead() {
			mEffect = GetComponent<UnitEffect>();
			if (mEffect == null) {
				return;
			}
			StartCoroutine(play());
		}

		private IEnumerator play() {
			yield return new WaitForSeconds(Delay);
			var beginTime = Time.time;
			while (true) {
				if (Duration == 0f) {
					break;
				}
				// With Duration 1, half a second in gives Fade 0.5, so the materials get alpha
				// 0.5.
				var percentage = Mathf.Clamp01((Time.time - beginTime) / Duration);
				mEffect.Fade = percentage;
				if (percentage >= 1f) {
					break;
				}
				yield return null;
			}
		}
	}
}
